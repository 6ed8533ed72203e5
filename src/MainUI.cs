using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
	/// <summary>
	/// The main city's heads-up screen: the player's gold and treasure, and the entry buttons to
	/// the screens that only it opens (pets, dress-up, achievements, the menu and the ranks). The
	/// city's own buttons (ship, laboratory, tasks...) are ItemButtons of ShipManager.
	/// </summary>
	public class MainUI : BaseUI
	{
		[SerializeField] private Text _goldLabel;
		[SerializeField] private Text _treasureLabel;

		/// <summary>
		/// Icons that pulse when gold or treasure is gained.
		/// </summary>
		[SerializeField] private GameObject _goldIcon;
		[SerializeField] private GameObject _treasureIcon;

		[SerializeField] private Button _petBtn;
		[SerializeField] private Button _dressUpBtn;
		[SerializeField] private Button _achievementBtn;
		[SerializeField] private Button _menuBtn;
		[SerializeField] private Button _rankBtn;

		public override string UIName
		{
			get
			{
				return "MainUI";
			}
		}

		protected override void OnStart()
		{
			_petBtn.onClick.AddListener(() => OpenScreen("PetUI"));
			_dressUpBtn.onClick.AddListener(() => OpenScreen("DressUpUI"));
			_achievementBtn.onClick.AddListener(() => OpenScreen("AchievementUI"));
			_menuBtn.onClick.AddListener(() => OpenScreen("MeunUI"));
			// The ranks open on the map selected in the city.
			_rankBtn.onClick.AddListener(() => OpenScreen("RankUI", PersistentSingleton<GameManager>.Instance.setup.selectMap));
		}

		void OpenScreen(string name, params object[] args)
		{
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
			UIManager.Instance().open(name, args);
		}

		/// <summary>
		/// The labels follow every currency change while the screen is open, and are refreshed on
		/// each opening.
		/// </summary>
		public override void open(params object[] obj)
		{
			base.open(obj);
			MMEventManager.StartListening(Event.goldOrTreasureChange, setGoldAndTreasure);
			setGoldAndTreasure();
		}

		public override void close()
		{
			base.close();
			MMEventManager.StopListening(Event.goldOrTreasureChange, setGoldAndTreasure);
		}

		/// <summary>
		/// Shows the player's gold and treasure; nothing before the player has logged in.
		/// </summary>
		public void setGoldAndTreasure()
		{
			PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
			if (player == null)
			{
				return;
			}
			_goldLabel.text = player.gold.ToString();
			_treasureLabel.text = player.treasure.ToString();
		}

		/// <summary>
		/// Gold gained (from initPos in the world, amount coins): the gold icon pulses and the
		/// label shows the new total.
		/// </summary>
		public void GoldEffect(Vector3 initPos, int amount = 0)
		{
			Pulse(_goldIcon);
			setGoldAndTreasure();
		}

		/// <summary>
		/// Treasure gained: the treasure icon pulses and the label shows the new total.
		/// </summary>
		public void TreasureEffect(Vector3 initPos, int amount = 0)
		{
			Pulse(_treasureIcon);
			setGoldAndTreasure();
		}

		void Pulse(GameObject icon)
		{
			if (icon != null && icon.activeInHierarchy)
			{
				Utils.ScaleTo(icon, new Vector3(1.5f, 1.5f, 1f), Vector3.one, 0.3f);
			}
		}
	}
}
