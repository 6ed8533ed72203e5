namespace NORDEREN
{
	/// <summary>
	/// The login account: name and id from the login server, the Facebook name and the session
	/// sign.
	/// </summary>
	public class AccountObj
	{
		public string accountName;
		public string accountId;
		public string fbName;
		public string sign;
	}
}
