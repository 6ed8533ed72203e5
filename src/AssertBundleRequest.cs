namespace NORDEREN
{
	/// <summary>
	/// One queued AssetBundleLoader request: the file to read and who to tell when it is read.
	/// </summary>
	public class AssertBundleRequest
	{
		public string m_filepath = string.Empty;
		public AssetLoaderCallBack m_callback;
	}
}
