namespace NORDEREN
{
	/// <summary>
	/// The level task that technology levels ask for; progress is counted like any other task.
	/// </summary>
	public class LevelOfTaskObj : TaskObj
	{
	}
}
