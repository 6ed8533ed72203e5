using System.Collections.Generic;

namespace NORDEREN
{
	/// <summary>
	/// One queued read of a config file under StreamingAssets: the rows go into list and/or map,
	/// and finish is set once they are parsed.
	/// </summary>
	public class ConfigRequest
	{
		public string path;
		public List<BasicData> list;
		public Dictionary<int, BasicData> map;
		public bool finish;
	}
}
