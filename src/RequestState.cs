using System.Collections.Generic;

namespace NORDEREN
{
	/// <summary>
	/// One HttpRequestManager download: the bytes received so far and the caller's data.
	/// </summary>
	public class RequestState
	{
		public string url = string.Empty;
		public List<byte> bytes = new List<byte>();
		public object userData;
	}
}
