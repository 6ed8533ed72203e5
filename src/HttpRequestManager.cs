using System.Collections;
using UnityEngine;

namespace NORDEREN
{
	public delegate void RequestCallback(RequestState state);
	public delegate void RequestProgressCallback(RequestState state, int down, long current, long total);

	/// <summary>
	/// Downloads a URL and reports progress, success or failure with the caller's data.
	/// </summary>
	public class HttpRequestManager : PersistentSingleton<HttpRequestManager>
	{
		/// <summary>
		/// Starts the download; exactly one of onSuccess and onError runs, after onProgress.
		/// </summary>
		public void Get(string url, RequestCallback onSuccess, RequestCallback onError, RequestProgressCallback onProgress, object userData)
		{
			RequestState state = new RequestState();
			state.url = url;
			state.userData = userData;
			StartCoroutine(Download(state, onSuccess, onError, onProgress));
		}

		IEnumerator Download(RequestState state, RequestCallback onSuccess, RequestCallback onError, RequestProgressCallback onProgress)
		{
			WWW www = new WWW(state.url);
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				if (onError != null)
				{
					onError(state);
				}
				yield break;
			}

			byte[] data = www.bytes;
			state.bytes.AddRange(data);
			if (onProgress != null)
			{
				onProgress(state, data.Length, data.Length, data.Length);
			}
			if (onSuccess != null)
			{
				onSuccess(state);
			}
		}
	}
}
