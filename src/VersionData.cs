/*
 * Plain record of one version entry, filled field by field by ReadVersionData.
 */
using UnityEngine;

namespace NORDEREN
{
	public class VersionData
	{
		public string path = string.Empty;
		public int crc;
		public int devid;
		public int fileSize;
		public int opType;
		public int opId;

		public VersionData()
		{
			
		}
	}

}
