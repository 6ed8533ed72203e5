using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// The main city: the ship, the animal depots, the task papers, the prize box, the pet and the TV.
	/// </summary>
	public class ShipManager : Singleton<ShipManager>
	{
		[Header("Audio")]
		public LoopAudio SeaAudio;
		public LoopAudio ShipAudio;
		public LoopAudio BgAudio;

		[Header("Ship")]
		public Transform ship;
		/// <summary>
		/// Where the ship sails to before the level loads.
		/// </summary>
		public Transform sailTarget;
		public float sailTime = 2f;

		[Header("Camera")]
		public LookAtor lookAtor;
		/// <summary>
		/// The view of the city around the ship, reached after login.
		/// </summary>
		public LookAtParam shipLookAt;
		/// <summary>
		/// A close view of the ship's start button.
		/// </summary>
		public LookAtParam startLevelLookAt;

		[Header("Buttons")]
		public ItemButton beginButton;
		public ItemButton technologyButton;
		public ItemButton animalLvUpButton;
		public ItemButton taskButton;
		public ItemButton achivementButton;
		public ItemButton tvButton;

		[Header("City")]
		public AnimalDepot[] animalDepots;
		/// <summary>
		/// One paper on the task board per task slot; a paper shows while its slot holds a task.
		/// </summary>
		public GameObject[] taskPapers;
		public PrizeBoxSelector prizeBox;
		/// <summary>
		/// The lit screen of the TV, shown while videos are left to watch.
		/// </summary>
		public GameObject tvOn;
		/// <summary>
		/// The player in the city.
		/// </summary>
		public Resident player;
		/// <summary>
		/// Where the current pet stands, beside the player.
		/// </summary>
		public Transform petPoint;

		/// <summary>
		/// Set once the player's data is in (initialization).
		/// </summary>
		public bool isLogin;
		/// <summary>
		/// False during the opening camera move, when nothing in the city can be selected.
		/// </summary>
		public bool canSelectAnimalDepot;
		/// <summary>
		/// True from the server's go-ahead until the level loads.
		/// </summary>
		public bool isShipMove;

		GameObject _petDisplay;
		Dictionary<int, List<GameObject>> _depotAnimals = new Dictionary<int, List<GameObject>>();

		void Start()
		{
			Wire(beginButton, OnBeginButtonClick);
			Wire(technologyButton, o => OpenScreen("TechnologyUI"));
			Wire(animalLvUpButton, o => OpenScreen("AnimalLevelUpUI"));
			Wire(taskButton, o => OpenScreen("TaskUI"));
			Wire(achivementButton, o => OpenScreen("AchievementUI"));
			Wire(tvButton, OnTVButtonClick);
			if (tvOn != null)
			{
				tvOn.SetActive(false);
			}
		}

		static void Wire(ItemButton button, UnityEngine.Events.UnityAction<GameObject> onClick)
		{
			if (button != null)
			{
				button.onClick = onClick;
			}
		}

		PlayerObj Player
		{
			get { return PersistentSingleton<GameManager>.Instance.player; }
		}

		SetupObj Setup
		{
			get { return PersistentSingleton<GameManager>.Instance.setup; }
		}

		#region audio

		public void PlayBgAudio()
		{
			if (BgAudio != null)
			{
				BgAudio.Play(BgAudio.Volume);
			}
		}

		#endregion

		#region login

		/// <summary>
		/// Builds the city from the player's data: the depots and their animals, the selection,
		/// the task papers, the prize box, the pet and the TV.
		/// </summary>
		public void initialization()
		{
			PlayerObj p = Player;
			if (p == null)
			{
				return;
			}
			isLogin = true;

			List<MapData> maps = CityMaps();
			for (int i = 0; i < animalDepots.Length && i < maps.Count; i++)
			{
				animalDepots[i].init(maps[i]);
			}
			FillDepots(p);

			SetOnSelect();
			SetTaskPapers();
			if (prizeBox != null && p.prizeBox != null)
			{
				prizeBox.setData(p.prizeBox.leftTime);
			}
			AddPet();
			CheckTVOpen();
		}

		/// <summary>
		/// The maps that have a depot: the map table in order, without the guide level's map.
		/// </summary>
		List<MapData> CityMaps()
		{
			ConfigManager config = PersistentSingleton<ConfigManager>.Instance;
			int guideMap = config.getMapByLevel(config.getDiscreteData(Discrete.GUIDE_LEVEL)[0]);
			List<MapData> maps = new List<MapData>();
			foreach (MapData map in config.maps)
			{
				if (map.id != guideMap)
				{
					maps.Add(map);
				}
			}
			return maps;
		}

		/// <summary>
		/// Each animal the player owns lives in the depot of its map; animals shown before are
		/// replaced.
		/// </summary>
		void FillDepots(PlayerObj p)
		{
			foreach (List<GameObject> list in _depotAnimals.Values)
			{
				foreach (GameObject obj in list)
				{
					if (obj != null) Destroy(obj);
				}
			}
			_depotAnimals.Clear();
			foreach (AnimalData animal in p.animalMap.Values)
			{
				AnimalDepot depot = GetAnimalDepot(animal.mapID);
				if (depot == null)
				{
					continue;
				}
				int before = depot.transform.childCount;
				depot.AddAnimal(animal);
				List<GameObject> list;
				if (!_depotAnimals.TryGetValue(animal.mapID, out list))
				{
					_depotAnimals[animal.mapID] = list = new List<GameObject>();
				}
				for (int i = before; i < depot.transform.childCount; i++)
				{
					list.Add(depot.transform.GetChild(i).gameObject);
				}
			}
		}

		/// <summary>
		/// The camera moves to the view of the city around the ship; the city answers taps once
		/// it is there.
		/// </summary>
		public void startLookAtShip()
		{
			canSelectAnimalDepot = false;
			if (lookAtor == null || shipLookAt == null)
			{
				canSelectAnimalDepot = true;
				return;
			}
			lookAtor.StartLookAt(shipLookAt, o => { canSelectAnimalDepot = true; });
		}

		/// <summary>
		/// The camera moves to the ship's start button (the guide points at it).
		/// </summary>
		public void LookAtStartLevel()
		{
			if (lookAtor != null && startLevelLookAt != null)
			{
				lookAtor.StartLookAt(startLevelLookAt, null);
			}
		}

		#endregion

		#region depots

		public AnimalDepot GetAnimalDepot(int mapID)
		{
			for (int i = 0; i < animalDepots.Length; i++)
			{
				if (animalDepots[i].mapID == mapID)
				{
					return animalDepots[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The depot of the selected map, or null when that map has none or is locked.
		/// </summary>
		public AnimalDepot GetSelectAnimalDepot()
		{
			if (Setup == null)
			{
				return null;
			}
			AnimalDepot depot = GetAnimalDepot(Setup.selectMap);
			if (depot == null || depot.isLock())
			{
				return null;
			}
			return depot;
		}

		/// <summary>
		/// Marks the selected map's depot: its selection frame, the ship's sign on its current
		/// level and its start button; the other depots lose theirs.
		/// </summary>
		public void SetOnSelect()
		{
			AnimalDepot selected = GetSelectAnimalDepot();
			for (int i = 0; i < animalDepots.Length; i++)
			{
				AnimalDepot depot = animalDepots[i];
				bool on = depot == selected;
				if (depot.selectObj != null) depot.selectObj.SetActive(on);
				if (depot.selectBtn != null) depot.selectBtn.SetActive(!on);
				if (depot.selectedBtn != null) depot.selectedBtn.SetActive(on);
				if (depot.mapID > 0)
				{
					// The ship's sign needs the depot's levels, which init filled.
					depot.setShipSign(on && PersistentSingleton<GameManager>.Instance.getCurrentLevelInMapUnGuide(depot.mapID) > 0);
				}
				depot.ShowBtnPanel(on);
			}
		}

		/// <summary>
		/// A technology level-up opens levels: each depot updates its progress and lock.
		/// </summary>
		public void OnLevelUp()
		{
			for (int i = 0; i < animalDepots.Length; i++)
			{
				if (animalDepots[i].mapID > 0)
				{
					animalDepots[i].OnLevelUp();
				}
			}
		}

		#endregion

		#region sailing

		/// <summary>
		/// Asks to enter the selected map's current level; the ship sails when the server agrees
		/// (GameManager.OnEnterLevel starts MoveShip).
		/// </summary>
		public void Sail()
		{
			if (isShipMove || Setup == null)
			{
				return;
			}
			PersistentSingleton<GameManager>.Instance.EnterLevelByMapID(Setup.selectMap);
		}

		/// <summary>
		/// Selects the map (and saves the choice), then sails to it.
		/// </summary>
		public void Sail(int mapID)
		{
			if (isShipMove || Setup == null)
			{
				return;
			}
			Setup.selectMap = mapID;
			Setup.Save();
			SetOnSelect();
			Sail();
		}

		/// <summary>
		/// The ship sails to sailTarget with its sound rising, the screen fades, and the level
		/// loads.
		/// </summary>
		public IEnumerator MoveShip(int levelID)
		{
			isShipMove = true;
			if (ShipAudio != null)
			{
				ShipAudio.Play(0f);
				ShipAudio.SetVolume(ShipAudio.Volume);
			}
			if (ship != null && sailTarget != null)
			{
				Vector3 from = ship.position;
				Vector3 to = sailTarget.position;
				float time = 0;
				while (time < sailTime)
				{
					time += Time.deltaTime;
					ship.position = Vector3.Lerp(from, to, time / sailTime);
					yield return null;
				}
			}
			yield return new WaitForSeconds(PersistentSingleton<GameManager>.Instance.FadeIn());
			if (ShipAudio != null)
			{
				ShipAudio.SetVolume(0f);
			}
			isShipMove = false;
			SingletonClass<ChangeSceneManager>.Instance.EnterScene(levelID);
		}

		#endregion

		#region city

		/// <summary>
		/// One paper on the task board for each slot that holds a task.
		/// </summary>
		public void SetTaskPapers()
		{
			PlayerObj p = Player;
			for (int i = 0; i < taskPapers.Length; i++)
			{
				bool has = p != null && p.tasks != null && i < p.tasks.Count && p.tasks[i].taskID > 0;
				taskPapers[i].SetActive(has);
			}
		}

		/// <summary>
		/// The prize box was opened: it starts its next countdown, and the gold it gave flies to
		/// the gold counter.
		/// </summary>
		public void playPirzeBoxGold(int gold)
		{
			PlayerObj p = Player;
			Vector3 from = Vector3.zero;
			if (prizeBox != null)
			{
				from = prizeBox.transform.position;
				if (p != null && p.prizeBox != null)
				{
					prizeBox.setData(p.prizeBox.leftTime);
				}
			}
			if (gold > 0)
			{
				PersistentSingleton<GameManager>.Instance.GoldEffect(from, gold);
			}
		}

		/// <summary>
		/// Shows the player's current pet beside the player (none when no pet is in use).
		/// </summary>
		public void AddPet()
		{
			if (_petDisplay != null)
			{
				Destroy(_petDisplay);
				_petDisplay = null;
			}
			PlayerObj p = Player;
			if (p == null || p.getCurPetID() <= 0)
			{
				return;
			}
			PetData petData = PersistentSingleton<ConfigManager>.Instance.getPetData(p.getCurPetID());
			if (petData == null)
			{
				return;
			}
			_petDisplay = PersistentSingleton<ResManager>.Instance.Load("ShowAnimals/" + petData.display);
			if (_petDisplay == null)
			{
				return;
			}
			Transform point = petPoint != null ? petPoint : transform;
			_petDisplay.transform.SetParent(point, false);
			_petDisplay.transform.localPosition = Vector3.zero;
			_petDisplay.name = petData.display;
		}

		/// <summary>
		/// The TV is lit while the player has videos left to watch today.
		/// </summary>
		public void CheckTVOpen()
		{
			PlayerObj p = Player;
			if (tvOn != null)
			{
				tvOn.SetActive(p != null && p.vedioTimes > 0);
			}
		}

		/// <summary>
		/// Follow-up marks over the city (target tips) show only while the city itself is in
		/// view and usable.
		/// </summary>
		public bool isShowFollowUI()
		{
			if (!isLogin || isShipMove)
			{
				return false;
			}
			if (lookAtor != null && lookAtor.isLookAt)
			{
				return false;
			}
			UIManager ui = UIManager.Instance();
			return !(ui != null && ui.FullScreenUIIsOpen());
		}

		#endregion

		#region buttons

		/// <summary>
		/// Taps on the city count after login and the opening camera move, while no full screen
		/// covers the city.
		/// </summary>
		bool CanClickCity()
		{
			if (!isLogin || !canSelectAnimalDepot || isShipMove)
			{
				return false;
			}
			UIManager ui = UIManager.Instance();
			return !(ui != null && ui.FullScreenUIIsOpen());
		}

		void OpenScreen(string name)
		{
			if (!CanClickCity())
			{
				return;
			}
			PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
			UIManager.Instance().open(name);
		}

		void OnBeginButtonClick(GameObject obj)
		{
			if (!CanClickCity())
			{
				return;
			}
			Sail();
		}

		/// <summary>
		/// Watching a video to the end earns its prize from the server.
		/// </summary>
		void OnTVButtonClick(GameObject obj)
		{
			if (!CanClickCity())
			{
				return;
			}
			PlayerObj p = Player;
			if (p == null || p.vedioTimes <= 0)
			{
				PersistentSingleton<CommonSound>.Instance.PlayErrorSound(Vector3.zero);
				return;
			}
			PersistentSingleton<AdmobManager>.Instance.ShowReviveVideo(
				() => PersistentSingleton<GameManager>.Instance.OnWatchTV(), null);
		}

		#endregion
	}
}
