/*
 * Describes one download: its addresses, the local file path, and the delegates for success, error
 * and progress.
 */
using UnityEngine;

namespace NORDEREN
{
	public class DownloadInfo
	{
		public string url = string.Empty;
		public string uri = string.Empty;
		public string filePath = string.Empty;
		public OnDownloadSuccessCallback successCallback = null;
		public OnDownloadErrorCallback errorCallback = null;
		public OnDowningCallback downingCallback = null;
	}
}
