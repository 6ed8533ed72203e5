using Umeng;
using Umeng.GA;

namespace NORDEREN
{
	/// <summary>
	/// The game's analytics calls, passed on to the analytics SDK. Levels are reported by their
	/// id.
	/// </summary>
	public class UmManager : PersistentSingleton<UmManager>
	{
		/// <summary>
		/// Payment channel reported with every payment (the platform's own store).
		/// </summary>
		public int paySource = 1;

		public void StartLevel(int levelID)
		{
			Analytics.StartLevel(levelID.ToString());
		}

		public void FinishLevel(int levelID)
		{
			Analytics.FinishLevel(levelID.ToString());
		}

		/// <summary>
		/// Currency the player was given, and where it came from.
		/// </summary>
		public void Bonus(int amount, BonusSource source)
		{
			Analytics.Bonus(amount, source);
		}

		/// <summary>
		/// Something bought with in-game currency: the item, how many, and the price paid.
		/// </summary>
		public void Buy(string item, int amount, int price)
		{
			Analytics.Buy(item, amount, price);
		}

		/// <summary>
		/// Real money paid (cash) and the currency it bought (coin).
		/// </summary>
		public void Pay(double cash, double coin)
		{
			Analytics.Pay(cash, paySource, coin);
		}

		public void SetUserLevel(int level)
		{
			Analytics.SetUserLevel(level);
		}

		public void Event(string eventId)
		{
			Analytics.Event(eventId);
		}
	}
}
