/*
 * Holds one task's progress and times. getCanFreeUpdate is true once ServerTime exceeds acceptTime
 * by the configured value times 60000.
 */
namespace NORDEREN
{
	public class TaskObj : BasicData
	{
		public int taskID;
		public long nextAcceptTime;
		public long acceptTime;
		public int leftTime;
		public float data;

		public bool getCanFreeUpdate()
		{
			return GameManager.ServerTime - acceptTime >= PersistentSingleton<ConfigManager>.Instance.getDiscreteData(Discrete.TASK_FREE_GIVEUP_TIME)[0]*1000*60;
		}
	}
}
