/*
 * Holds the string keys that name game events. Each key's value equals its field name. PlayerObj
 * passes AchievementComplete, TaskComplete and TaskChangeState to MMEventManager when progress
 * changes.
 */
using MoreMountains.Tools;

namespace NORDEREN
{
	public class Event
	{
		/// <summary>
		/// These fields are static but not readonly, so reassigning one changes the key that every
		/// sender and listener sees.
		/// </summary>
		public static string message = "message";
		public static string goldOrTreasureChange = "goldOrTreasureChange";
		public static string TechnologyLevelUp = "TechnologyLevelUp";				// 科技等级提升
		public static string TaskUpdate = "TaskUpdate";								// 任务更新
		public static string TaskComplete = "TaskComplete";							// 完成任务

		public static string TaskChangeState = "TaskChangeState";							// 更新任务状态
		public static string AchievementComplete = "AchievementComplete";					// 完成成就任务	
		public static string SwitchUniqueSpawner = "SwitchUniqueSpawner";					// 开始、停止 生产节点
		public static string CancleUniqueSpawner = "CancleUniqueSpawner";					// 收回当前刷新点
		public static string ResUpdate = "ResUpdate";										// 静态数据更新
		public static string BindAccount = "BindAccount";									// 账户绑定
		public static string UnBindAccount = "UnBindAccount";								// 账户解绑

		public static string VedioTimesUpdate = "VedioTimesUpdate";							// 观看视频次数改变

		// 金币兑换道具
		public static string GoldExchange = "GoldExchange";

		public static string LevelAddGold = "LevelAddGold";
	}
}
