namespace NORDEREN
{
	/// <summary>
	/// A player's progress on one achievement, as last sent by the server.
	/// </summary>
	public class AchievementObj : BasicData
	{
		public int achievementID;
		public float data;
		public bool isComplete;
	}
}
