namespace NORDEREN
{
	/// <summary>
	/// Row ids of the discrete table; each row holds an int array (DiscreteData.data).
	/// </summary>
	public class Discrete
	{
		public const int INIT_MAP = 1;					//first selected map id
		public const int GUIDE_MAINCITY = 2;			//main-city guide step ids
		public const int GUIDE_LEVEL = 3;				//guide level id for a new player
		public const int GUIDE_ANIMALLEVELUP = 4;		//animal level-up guide step ids
		public const int TASK_REFRESH_TRE_COST = 5;		//treasure for a task refresh or cooldown clear
		public const int TASK_FREE_GIVEUP_TIME = 6;		//minutes before a free task refresh
		public const int PRIZE_BOX_CLEAN_TIME = 7;		//treasure per minute left on the prize box
		public const int REVIVE_GOLD = 8;				//gold for a revive
		public const int BOARD_EFFECTS_MAINCITY = 9;	//effect ids when no board is worn (main city)
		public const int HERO_DEFAULT_ATLAS = 10;		//atlas id of an empty dress slot
		public const int DEFALUT_EFFECTS_BOARD = 11;	//effect ids when no board is worn (level)
		/// <summary>
		/// The server divides the requested gold by this rate and always charges at least one
		/// treasure, so zero would make that exchange fail.
		/// </summary>
		public const int EXCHANGE_GOLD_RATE = 12;		//gold per treasure
	}
}
