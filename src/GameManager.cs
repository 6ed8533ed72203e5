/*
 * Keeps the player record and the saved local setup in one persistent singleton, and connects game
 * screens, the network layer and analytics. Start loads config, store product ids, account, login,
 * guide config and setup, in that order. Request methods check local gold or treasure and then
 * call NetManager. The On... handlers take the server's JSON reply, reload player, fire
 * RefreshCurrency, and compare gold and treasure before and after to report Bonus or Buy to
 * UmManager and show tips and effects. player stays null until initPlayer runs, and most handlers
 * dereference it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;
using MoreMountains.Tools;
using DG.Tweening;
using UnityEngine.Events;
using BSG;
using Umeng.GA;
using Umeng;
using UnityEngine.UI;
using Umeng.DC;
using UnityEngine.Purchasing;

namespace NORDEREN
{
	/// <summary>
	/// Reached through PersistentSingleton&lt;GameManager&gt;.Instance; several members call that
	/// Instance rather than this, which is the same object once the singleton is set up.
	/// </summary>
	public class GameManager : PersistentSingleton<GameManager> 
	{
		/// <summary>
		/// Replaced by each initPlayer call; handlers such as OnBuyPet or updateTask read
		/// player.gold without a null check, so they depend on initPlayer having run.
		/// </summary>
		public PlayerObj player;

		/// <summary>
		/// Built and loaded by LoadSetup during Start; methods that change a flag here call
		/// setup.Save so the change persists.
		/// </summary>
		public SetupObj setup;

		/// <summary>
		/// Read by OnExiteLevel: when true the level is entered again and the flag is reset to
		/// false, otherwise the main city is entered.
		/// </summary>
		public bool isRePlay;

		/// <summary>
		/// Server clock in milliseconds. initPlayer sets it from "serverTime", and Update advances
		/// it each frame by the real (unscaled) frame time so it keeps running between replies.
		/// </summary>
		public static long ServerTime = 0;

        /// <summary>
        /// When set, the next main city entry opens AnimalLevelUpUI scrolled to this species
        /// instead of fading out, then clears it.
        /// </summary>
        public SpeciesData OverTipSpeciesData;

        /// <summary>
        /// Holds at most one store purchase whose server confirmation is pending;
        /// OnPurchaseTreasure fills and saves it and hasPuchaseCache resends it.
        /// </summary>
        public PurchaseCache purchaseCache = new PurchaseCache();

		public GameManager()
		{
		}

        /// <summary>
        /// Close action for the click tip over the target item; the guide's click handler invokes
        /// it once and sets it back to null.
        /// </summary>
        private UnityAction tipClickClose = null;

        void Start()
        {
            // Config is loaded first because SetProductsInitial and LoadSetup both read
            // ConfigManager data.
            PersistentSingleton<ConfigManager>.Instance.loadConfig();
            SetProductsInitial();
            SingletonClass<AccountManager>.Instance.loadAccount();
            SingletonClass<LoginManager>.Instance.Login();
            PersistentSingleton<GuideManager>.Instance.InitGuideConfig();
            LoadSetup();
        }
        public bool isNotification()
        {
            // Returns false until LoadSetup has created setup.
            if (setup != null)
                return setup.isNotification;
            return false;
        }

		public float FadeIn()
		{
			// Loads the "UI/Fade" resource on each call and returns its fade time so a caller can
			// wait for the transition to finish.
			Fade fade = PersistentSingleton<ResManager>.Instance.Load("UI/Fade").GetComponent<Fade>();
			fade.FadeIn();
			return fade.fadeInTime;
		}
        public void SetOverTipSpeciesData(SpeciesData data)
        {
            OverTipSpeciesData = data;
        }
        public float FadeOut()
		{
			Fade fade = PersistentSingleton<ResManager>.Instance.Load("UI/Fade").GetComponent<Fade>();
			fade.FadeOut();
			return fade.fadeOutTime;
		}
        /// <summary>
        /// Coroutine that requests a page, stops silently if the request reports an error, and
        /// otherwise logs each response header.
        /// </summary>
        IEnumerator test()
        {
            WWW www = new WWW("http://www.baidu.com");
            yield return www;


            if (www.error != null)
            {
                yield break;
            }


            foreach (var response in www.responseHeaders)
            {
                Debug.Log(response);
            }
        }

		public void LoadSetup()
		{
			// A new SetupObj is created on each call, so any unsaved changes in the previous one
			// are dropped before Load reads the saved values.
			this.setup = new SetupObj();
			this.setup.Load();
			PersistentSingleton<SoundManager>.Instance.SetSoundOn(this.setup.soundOn);
			PersistentSingleton<SoundManager>.Instance.SetMusicOn(this.setup.musicOn);

            PersistentSingleton<LanguageManager>.Instance.initialization(this.setup);

			// A map id of 0 or below means nothing is selected yet, so the first INIT_MAP entry
			// from config becomes the selected map.
			if (PersistentSingleton<GameManager>.Instance.setup.selectMap <= 0)
			{
                PersistentSingleton<GameManager>.Instance.setup.selectMap = PersistentSingleton<ConfigManager>.Instance.getDiscreteData(Discrete.INIT_MAP)[0];
			}

            // Sea audio starts at its configured volume, while ship audio starts at volume 0.
            Singleton<ShipManager>.Instance.SeaAudio.Play(Singleton<ShipManager>.Instance.SeaAudio.Volume);
            Singleton<ShipManager>.Instance.ShipAudio.Play(0F);
            Singleton<ShipManager>.Instance.PlayBgAudio();
		}

        public void initPlayer(JSONNode jnode)
        {
            // Builds a fresh PlayerObj from the login reply and drops any earlier player object.
            player = new PlayerObj();
            player.LoadFromJSON(jnode);

            // long.Parse throws if "serverTime" is missing or not a whole number, so the reply
            // must carry it.
            ServerTime = long.Parse(jnode["serverTime"]);

			// MainUI may not be open yet, so the gold and treasure display is refreshed only when
			// it exists.
			MainUI ui = (MainUI)UIManager.Instance().getUIByName("MainUI");
			if (ui != null)
			{
				ui.setGoldAndTreasure();
			}
            this.RefreshCurrency();

            Singleton<ShipManager>.Instance.initialization();

            // Each initPlayer call counts as one play and is saved right away.
            setup.playCount++;
            setup.Save();
        }

        public void initPurchaseCache()
        {
            print("InitPurchaseCache");
            // Replaces the in-memory cache with the saved one, then hasPuchaseCache resends any
            // unfinished order to the server.
            purchaseCache = new PurchaseCache();
            purchaseCache.Load();

            hasPuchaseCache();
        }
        public void clearPurchaseCache()
        {
            purchaseCache.Clear();
            purchaseCache.Save();
        }
        public bool hasPuchaseCache()
        {
            // Returns true whenever a product id is cached, but resends only when signed data is
            // also present; a product id with empty signed data returns true and sends nothing.
            if (purchaseCache.productID.Length > 0)
            {
                if (purchaseCache.signedData.Length > 0)
                {
                    print("有订单未完成,开始请求完成...");
                    PersistentSingleton<NetManager>.Instance.sendPurchaseMessage(purchaseCache.productID, purchaseCache.orderId, purchaseCache.signedData, purchaseCache.signature);
                }
                return true;
            }
            return false;
        }

        public void initTask(JSONNode jnode)
        {
            // Task data is read from the "p" child of the reply.
            player.LoadTaskFromJSON(jnode["p"]);
            MMEventManager.TriggerEvent(Event.TaskUpdate);
            RefreshCurrency();
            // Task papers on the ship and the open TaskUI are touched only in the main city scene,
            // since those objects belong to it.
            if (SingletonClass<ChangeSceneManager>.Instance.InMainCityScene())
            {              
                Singleton<ShipManager>.Instance.SetTaskPapers();
                TaskUI ui = (TaskUI)UIManager.Instance().getUI("TaskUI");
                if (ui != null && ui.isOpen)
                {
                    ui.SetScale();
                }
            }
        }

        public void updateTask(JSONNode jnode)
        {
            // Gold and treasure are taken before the reload so the change can be reported. For
            // example, treasure going from 50 to 30 sends Buy("OnUpdateTask", 1, -20), and a gold
            // gain is reported as Bonus with Source2.
            int oldgold = player.gold;
            int oldtreasure = player.treasure;
            player.LoadTaskFromJSON(jnode["p"]);
            MMEventManager.TriggerEvent(Event.TaskUpdate);
            RefreshCurrency();
            if (SingletonClass<ChangeSceneManager>.Instance.InMainCityScene())
            {
                Singleton<ShipManager>.Instance.SetTaskPapers();
            }

            int differ_gold = this.player.gold - oldgold;
            if (differ_gold > 0)
            {
                PersistentSingleton<UmManager>.Instance.Bonus(differ_gold, BonusSource.Source2);
            }

            int differ_treasure = this.player.treasure - oldtreasure;
            if (differ_treasure < 0)
            {
                PersistentSingleton<UmManager>.Instance.Buy("OnUpdateTask", 1, differ_treasure);
            }

            GuideTargetTip();
        }


        public void updatePrizeBox(JSONNode jnode)
        {
            // The gold gained is the difference across the reload. For example, 100 before and 160
            // after shows a tip for 60 and plays the box animation for 60.
            int oldgold = player.gold;

            player.LoadPrizeBoxFromJSON(jnode["p"]);
            RefreshCurrency();
			TipItem.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("tipDes7", (this.player.gold - oldgold).ToString()), 0.5f, null);

            Singleton<ShipManager>.Instance.playPirzeBoxGold(this.player.gold - oldgold);

            // Collecting the prize box clears the notification flag and saves it.
            setup.isNotification = false;
            setup.Save();
        }

        public void updateAchievement(JSONNode jnode)
        {
            // Treasure gain is reported as Source5 and gold gain as Source6. Each gain shows its
            // own tip text followed by the amount and plays its effect from Vector3.zero.
            int oldtreasure = player.treasure;
            int oldgold = player.gold;
            player.LoadAchievementFromJSON(jnode["p"]);
            MMEventManager.TriggerEvent(Event.AchievementComplete);
            RefreshCurrency();

            int differ_treasure = this.player.treasure - oldtreasure;
            if (differ_treasure > 0)
            {
                TipItem.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("tipDes8", null) + differ_treasure.ToString(), 0.5f, null);
                PersistentSingleton<UmManager>.Instance.Bonus(differ_treasure, BonusSource.Source5);
                TreasureEffect(Vector3.zero);
            }

            int differ_gold = this.player.gold - oldgold;
            if (differ_gold > 0)
            {
                TipItem.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("tipDes9", null) + differ_gold.ToString(), 0.5f, null);
                PersistentSingleton<UmManager>.Instance.Bonus(differ_gold, BonusSource.Source6);
                GoldEffect(Vector3.zero);
            }

            GuideTargetTip();

            // AchievementUI is asked to refresh its reward items only in the main city, where that
            // UI is loaded.
            if (SingletonClass<ChangeSceneManager>.Instance.InMainCityScene())
            {
                AchievementUI ui = (AchievementUI)UIManager.Instance().getUIByName("AchievementUI");
                if (ui != null)
                {
                    ui.OnItemGetRewardListener();
                }
            }
        }

        public void ChangeTaskState(int targetType, float data, int rideSpecies = 0, int  saveSpecies = 0, int mapID = 0)
        {
            player.changeTasksState(targetType, data, rideSpecies, saveSpecies, mapID);
        }
        public void ChangeAchievementState(int targetType, float data)
        {
            player.changeAchievementState(targetType, data);
        }

		public void EnterMainCity()
		{
            // The scene change calls OnEnterMainCity when it is done, and that starts the
            // coroutine below.
            SingletonClass<ChangeSceneManager>.Instance.EnterScene("MainCity", OnEnterMainCity);
        }
        IEnumerator OnEnterMainCityCo()
        {
         
            // Waits one frame at a time until the new scene's UIManager exists, because every
            // later step depends on it.
            while (UIManager.Instance() == null)
            {
                yield return null;
            }

            UIManager uiManager = UIManager.Instance();
            uiManager.initialization();

            // LoginUI is closed before MainUI opens, and MainUI shows gold and treasure before the
            // ship is set up.
            UIManager.Instance().close("LoginUI");
            UIManager.Instance().open("MainUI");

			MainUI ui = (MainUI)UIManager.Instance().getUIByName("MainUI");
			if (ui != null)
			{
				ui.setGoldAndTreasure();
			}
            this.RefreshCurrency();

            Singleton<ShipManager>.Instance.initialization();
            Singleton<ShipManager>.Instance.startLookAtShip();

            // Asks the server for tasks, mail and video counts; the replies arrive later in
            // initTask, OnLoadMail and OnLoadVedioTimes.
            PersistentSingleton<NetManager>.Instance.sendAcceptTaskMessage();
            PersistentSingleton<NetManager>.Instance.sendLoadMailMessage();
            PersistentSingleton<NetManager>.Instance.sendGetVedioCountMessage();

            // GuideTip returns false only when the main city guide is already complete, so ads are
            // shown only outside the guide.
            if (!this.GuideTip())
            {
                PersistentSingleton<AdmobManager>.Instance.ShowFull();
                PersistentSingleton<AdmobManager>.Instance.ShowBanner();
            }

            if(this.OverTipSpeciesData!=null)
            {
                uiManager.open("AnimalLevelUpUI");
                AnimalLevelUpUI an_ui = (AnimalLevelUpUI)UIManager.Instance().getUIByName("AnimalLevelUpUI");
                an_ui.moveToSpecies(this.OverTipSpeciesData);
                // Cleared after use so the next entry to the main city fades out as usual.
                this.SetOverTipSpeciesData(null);
            }else
            {
                FadeOut();
            }

            Singleton<ShipManager>.Instance.PlayBgAudio();
        }

        public bool GuideTip()
        {
            // When the guide is not complete, guide data is built from the GUIDE_MAINCITY ids in
            // config order. When the guide sequence reports completion, the target tip is
            // refreshed with a click handler and a click tip is placed over the target item. The
            // method returns true in this branch even when GuideManager is missing.
            if (!this.MaincityGuideComplete())
            {
                if (null != PersistentSingleton<GuideManager>.Instance)
                {
                    int[] lpGuideIDS = PersistentSingleton<ConfigManager>.Instance.getDiscreteData(Discrete.GUIDE_MAINCITY);
                    MaincityGuideData[] lGuideDatas = new MaincityGuideData[lpGuideIDS.Length];
                    for (int i = 0; i < lpGuideIDS.Length; i++)
                    {
                        lGuideDatas[i] = PersistentSingleton<ConfigManager>.Instance.getMainGuideData(lpGuideIDS[i]);
                    }
                    PersistentSingleton<GuideManager>.Instance.MaincityGuide(lGuideDatas, () =>
                    {
                        this.GuideTargetTip(() =>
                        {
                            // The click handler closes the click tip at most once, because the
                            // stored action is set to null after it runs.
                            if (null != tipClickClose)
                            {
                                tipClickClose.Invoke();
                                tipClickClose = null;
                            }
                        });
                        // Stores the close action that the click handler above invokes.
                        this.TipClickTargetTip();
                    });
                }
                return true;
            }
            else
            {
                this.GuideTargetTip();
                return false;
            }

        }


        public void OnChangeLanguage()
        {
            this.GuideTargetTip(null);
            UIManager.Instance().ChangeLanguage();
        }

        public void GuideTargetTip(UnityAction OnClickTargetTip = null)
        {
            // Does nothing outside the main city. A call without a click handler also does nothing
            // while the main city guide is incomplete, which lets the guide's own call, which
            // passes a handler, go through during the guide.
            if (null != PersistentSingleton<GuideManager>.Instance)
            {
                bool isMainCity = SingletonClass<ChangeSceneManager>.Instance.InMainCityScene();
                if (!isMainCity)
                {
                    return;
                }
                if (null == OnClickTargetTip && !this.MaincityGuideComplete())
                {
                    return;
                }
                PersistentSingleton<GuideManager>.Instance.RefreshMaincityGuide(OnClickTargetTip);
            }
        }

        private void TipClickTargetTip()
        {
            // The result is cast and used without a null check, so TargetSysUI must be registered
            // when the guide finishes.
            TargetSysUI targetSysUI = (TargetSysUI)UIManager.Instance().getUIByName("TargetSysUI");
            tipClickClose = TipClickItem.Add(targetSysUI.GetTargetItemRect());
        }

        void OnEnterMainCity()
        {
            StartCoroutine(OnEnterMainCityCo());
        }

		public void EnterLevelByMapID(int mapid = 201)
		{
            // Main city guides are closed before leaving for a level.
            PersistentSingleton<GuideManager>.Instance.CloseMaincityGuides();

			// A level of 0 means no level could be found for the map, and in that case no request
			// is sent and no loading box is shown.
			int currentLevel = PersistentSingleton<GameManager>.Instance.getCurrentLevelInMap(mapid);
			if (currentLevel > 0)
			{
                PersistentSingleton<UmManager>.Instance.StartLevel(currentLevel);
                PersistentSingleton<NetManager>.Instance.sendEnterLevelMessage(currentLevel);
                // The loading box is tagged "loading" so OnEnterLevel can remove it once the
                // server replies.
                MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("Waiting"), MessageBox.ShowType.None, null, null, "loading");
				
				PersistentSingleton<AdmobManager>.Instance.RemoveBanner();
			}
		}

		public void OnEnterLevel(JSONNode jnode)
		{
			// int.Parse throws if "levelID" is missing or not a number.
			int levelID = int.Parse(jnode["levelID"]);

			MessageBox.RemoveByTag("loading");
			TipItem.Clear();
            StartCoroutine(Singleton<ShipManager>.Instance.MoveShip(levelID));
		
			// The selected map and achievements are stored only after the level guide is done, so
			// the guide level does not change the saved map.
			if (LevelGuideComplete())
			{
				setup.selectMap = PersistentSingleton<ConfigManager>.Instance.getMapByLevel(levelID);
                player.LoadAchievementFromJSON(jnode);
                setup.Save();
			}
		}
		
		public void OnExiteLevel(JSONNode jnode)
		{
			player.LoadFromJSON(jnode);

			// Time scale goes back to 1 before leaving the level, so main city or replay timing
			// runs at normal speed.
			Time.timeScale = 1f;

            Singleton<LevelManager>.Instance.OnExitLevel();

			TipItem.Clear();
			if (isRePlay)
			{
				SingletonClass<ChangeSceneManager>.Instance.ReEnterLevel();
				isRePlay = false;
			}
			else
			{
				EnterMainCity();
			}
		}

		public void BuyPet(int petID)
		{
            PetData petData = PersistentSingleton<ConfigManager>.Instance.getPetData(petID);
			// tipType is 0 when the pet is affordable, 1 when gold is short and 2 when treasure is
			// short. A positive treasure cost decides alone and gold is then not checked. For
			// example, treasureCost 10 with 5 treasure gives 2.
			int tipType = 0;
			if (petData.treasureCost > 0)
			{
				if (player.treasure < petData.treasureCost)
				{
					tipType = 2;
				}
			}
			else if (petData.goldCost > 0 && player.gold < petData.goldCost)
			{
				tipType = 1;
			}

            if (tipType == 0)
			{
                // Only the request is sent here; the server's reply is handled by OnBuyPet.
                PersistentSingleton<NetManager>.Instance.sendBuyPetMessage(petID);
            }
            else if (tipType != 0)
            {
                PetUI petUI = (PetUI)UIManager.Instance().getUIByName("PetUI");
                if (petUI != null)
				{
					petUI.PItemBuyFail(tipType);
				}
            }
        }

		public void GotoRechargeTreasure()
		{
			UIManager.Instance().open("RechargeUI", RechargeUI.RechargeTag.Treasure);
		}

		public void UsePet(int petID)
		{
            PersistentSingleton<NetManager>.Instance.sendUsePetMessage(petID);
		}

		public float getCurrentMapProgress(int mapID)
		{
            // Returns the share of the map's levels found in player.unchainLevels, kept between 0
            // and 1. For example, a map of 10 levels with 4 unlocked gives 0.4.
            if (PersistentSingleton<GameManager>.Instance.player == null)
				return 0;

            MapData mapData = PersistentSingleton<ConfigManager>.Instance.getMapData(mapID);
			

			
			if (mapData == null)
				return 0;

			if (mapData.levels == null)
				return 0;

			float unchainCount = 0;

			int length = mapData.levels.Length;

            // Each match adds one, so an id repeated in unchainLevels counts more than once; the
            // clamp below keeps the result at or below 1.
            for (int i = length - 1; i >= 0; i--)
			{
                for (int j = 0; j < player.unchainLevels.Count; j++)
				{
                    if (mapData.levels [i] == player.unchainLevels [j])
					{
						unchainCount++;
					}
				}
			}

			float p = unchainCount / length;
			if (p <= 0f)
			{
				p = 0f;
			}
			if (p > 1f)
			{
				p = 1f;
			}
			return p;
		}
		
		/// <summary>
		/// Returns the unlocked level that comes last in the map's level order, or 0 when there is
		/// no player, no map data or no unlocked level. For example, levels {101, 102, 103} with
		/// 101 and 102 unlocked gives 102.
		/// </summary>
		public int getCurrentLevelInMapUnGuide(int mapID)
		{
			if (player != null)
			{
                
                MapData mapData = PersistentSingleton<ConfigManager>.Instance.getMapData(mapID);
				if (mapData != null)
				{
					if (mapData.levels == null)
					{
						return 0;
					}
					if (mapData.levels.Length > 0)
					{
						int length = mapData.levels.Length;
						
                        for (int i = length - 1; i >= 0; i--)
						{
                            for (int j = 0; j < player.unchainLevels.Count; j++)
							{
                                if (mapData.levels [i] == player.unchainLevels [j])
								{
									return mapData.levels [i];
								}
							}
						}
					}
				}
			}
			return 0;
		}
		
		public int getCurrentLevelInMap(int mapID)
		{
			if (player == null)
			{
				return 0;
			}
			// While the level guide is unfinished, the first GUIDE_LEVEL entry is returned for any
			// map, so EnterLevelByMapID starts the guide level.
			if (!LevelGuideComplete())
			{
				return PersistentSingleton<ConfigManager>.Instance.getDiscreteData(Discrete.GUIDE_LEVEL)[0];
			}
            MapData mapData = PersistentSingleton<ConfigManager>.Instance.getMapData(mapID);
			if (mapData != null)
			{
				if (mapData.levels == null)
				{
					return 0;
				}
				if (mapData.levels.Length > 0)
				{
					int length = mapData.levels.Length;
					// Scans from the end of the map's level list, so the first match is the
					// furthest unlocked level.
					for (int i = length - 1; i >= 0; i--)
					{
                        for (int j = 0; j < player.unchainLevels.Count; j++)
						{
                            if (mapData.levels [i] == player.unchainLevels [j])
							{
								return mapData.levels [i];
							}
						}
					}
				}
			}
			return 0;
		}


        public void OnBuyPet(JSONNode jnode)
		{
			// Negative gold and treasure changes are spending, reported as separate Buy calls; a
			// gain here is not reported.
			int oldgold = player.gold;
			int oldtreasure = player.treasure;

			player.LoadFromJSON(jnode);
            this.RefreshCurrency();
            PetUI ui = (PetUI)UIManager.Instance().getUIByName("PetUI");

			if (ui != null)
			{
				ui.PItemBuy_OnReceive();
			}

			int differ_gold = player.gold - oldgold;
			if ( differ_gold < 0)
			{
				PersistentSingleton<UmManager>.Instance.Buy("OnBuyPetGold", 1, differ_gold);
			}

			int differ_treasure = player.treasure - oldtreasure;
			if ( differ_treasure < 0)
			{
				PersistentSingleton<UmManager>.Instance.Buy("OnBuyPetTreasure", 1, differ_treasure);
			}

            // The ship shows the new pet once the purchase is confirmed.
            Singleton<ShipManager>.Instance.AddPet();
            GuideTargetTip();
		}

		public void OnUsePet(JSONNode jnode)
		{
			player.LoadFromJSON(jnode);

            PetUI ui = (PetUI)UIManager.Instance().getUIByName("PetUI");
			if (ui != null)
			{
				// A current pet id of 0 means no pet is equipped, so the reply is handled as an
				// unequip.
				if (player.getCurPetID() != 0)
				{
					ui.PItemEquip_OnReceive();
				}
				else
				{
					ui.PItemCancleEquip_Receive();
				}
			}
		}

		public void OnLevelUpTechnology (JSONNode jnode)
		{
            int oldgold = player.gold;
            // With a null reply the player is not reloaded, so diff_gold is 0 and the current
            // technology level is reported again.
            if (jnode != null)
            {
                player.LoadFromJSON(jnode);
                MMEventManager.TriggerEvent(Event.TechnologyLevelUp);
                Singleton<ShipManager>.Instance.OnLevelUp();
                this.RefreshCurrency();
                GuideTargetTip();
            }

			// diff_gold is negative when gold was spent; for example, 500 before and 300 after
			// gives -200.
			int diff_gold = this.player.gold - oldgold;
			PersistentSingleton<UmManager>.Instance.Buy("OnLevelUpTechnology", 1, diff_gold);
			PersistentSingleton<UmManager>.Instance.SetUserLevel(this.player.technologyLevel);
		}

		public void CancleUsePet()
		{
            PersistentSingleton<NetManager>.Instance.sendCancleUsePetMessage();
		}

		public void AddGold(int amount)
		{
            // Only sends the request; the new balance arrives in OnAddGold.
            PersistentSingleton<NetManager>.Instance.sendAddGoldMessage(amount);
		}

        public void AddTreasure(int amount)
		{
            // Only sends the request; the new balance arrives in OnAddTreasure.
            PersistentSingleton<NetManager>.Instance.sendAddTreasurMessage(amount);
		}

        public void OnAddGold(JSONNode jnode)
		{
            player.LoadFromJSON(jnode);
            this.RefreshCurrency();

            GuideTargetTip();

            // The coin effect starts from Vector3.zero with the default amount of 0.
            GoldEffect(Vector3.zero);
        }
			
        public void OnAddTreasure(JSONNode jnode)
		{
            player.LoadFromJSON(jnode);
            this.RefreshCurrency();

            TreasureEffect(Vector3.zero);
		}

        public void OnWatchTV()
        {
            // The prize reply is handled by OnLoadVedioPrize.
            PersistentSingleton<NetManager>.Instance.sendGetVedioPrizeMessage();
        }

        public void OnLoadVedioPrize(JSONNode jnode)
        {
            int oldTreasure = this.player.treasure;

            player.LoadVedioPrize(jnode);
            this.RefreshCurrency();

            int newTreasure = this.player.treasure;

            // Only a positive treasure change is reported as Source7, animated with the gained
            // amount and shown as a tip. CheckTVOpen runs either way so the TV state follows the
            // new video data.
            int diff = newTreasure - oldTreasure;

            if ( diff > 0)
            {
                PersistentSingleton<UmManager>.Instance.Bonus(diff, BonusSource.Source7);

                TreasureEffect(Vector3.zero, diff);

                TipItem.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("getTreasure",diff.ToString()), 0.5f, null);
            }

            Singleton<ShipManager>.Instance.CheckTVOpen();
        }

        //这只是一个通知而已
        public void OnLoadMail(JSONNode jnode)
        {
            int oldtreasure = player.treasure;
            int oldgold = player.gold;
            // Treasure gain from mail is reported as Source7 and gold gain as Source8.
            player.LoadMail(jnode);
            this.RefreshCurrency();

            //收到钻石
            int differ_treasure = this.player.treasure - oldtreasure;
            if (differ_treasure > 0)
            {
                PersistentSingleton<UmManager>.Instance.Bonus(differ_treasure, BonusSource.Source7);
            
                TreasureEffect(Vector3.zero);
                TipItem.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("getTreasure", differ_treasure.ToString()), 0.5f, null);
            }

            //收到金币
            int differ_gold = this.player.gold - oldgold;
            if (differ_gold > 0)
            {
                PersistentSingleton<UmManager>.Instance.Bonus(differ_gold, BonusSource.Source8);
            
                this.GoldEffect(Vector3.zero);
                TipItem.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("getGold", differ_gold.ToString()), 0.5f, null);

            }

        }

        public void OnLoadVedioTimes(JSONNode jnode)
        {
            // Updates the video counts and lets the ship recheck whether the TV can be used.
            player.LoadVedioTimes(jnode);
            Singleton<ShipManager>.Instance.CheckTVOpen();
        }


        public void OnLoadTreasure(JSONNode jnode)
		{
            int oldTreasure = this.player.treasure;

            // A positive change is reported as a payment with Pay(1, diff). The treasure effect
            // plays even when nothing was gained.
            player.LoadTreasure(jnode);
            this.RefreshCurrency();

            int newTreasure = this.player.treasure;

            int diff = newTreasure - oldTreasure;

            if ( diff > 0)
            {
                PersistentSingleton<UmManager>.Instance.Pay(1, diff);

                TipItem.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("getTreasure", diff.ToString()), 0.5f, null);
            }

            TreasureEffect(Vector3.zero);
        }

        public void TreasureEffect(Vector3 initPos, int amount = 0)
		{
			// The animation runs only when MainUI exists, but the sound plays in every case.
			MainUI mainUI = (MainUI)UIManager.Instance().getUIByName("MainUI");
			if (mainUI != null)
			{
                mainUI.TreasureEffect(initPos, amount);
			}

            PersistentSingleton<CommonSound>.Instance.PlayAddTreasureSound(Vector3.zero);
        }

        public void GoldEffect(Vector3 initPos, int amount = 0)
		{
            // Same scheme as TreasureEffect, for gold.
            MainUI mainUI = (MainUI)UIManager.Instance().getUIByName("MainUI");
			if (mainUI != null)
			{
                mainUI.GoldEffect(initPos, amount);
			}

            PersistentSingleton<CommonSound>.Instance.PlayAddGoldSound(Vector3.zero);
        }


        public void SendRideSpecies(int id)
        {
            // The reply is handled by OnRideSpecies.
            PersistentSingleton<NetManager>.Instance.sendRideSpeciesMessage(id);

        }

        public void OnRideSpecies(JSONNode jnode)
        {
            player.LoadSpeciesFromJSON(jnode);
            // AnimalLevelUpUI is used without a null check, so it must be registered when the
            // reply arrives.
            AnimalLevelUpUI ui = (AnimalLevelUpUI)UIManager.Instance().getUIByName("AnimalLevelUpUI");
            ui.OnRideSpeciesReceive(true);

            PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound();
        }
		/// <summary>
		/// Gold shortfall saved by NeedExChangeGoldByTreausure for the confirm callback
		/// OnExChangeGold; each new call overwrites it.
		/// </summary>
		int tmpDiffer = 0;
		public bool NeedExChangeGoldByTreausure(int targetGold)
		{
			// At technology level 2 or below no exchange is offered. A not-enough-gold message is
			// shown, its handler points at the task button, and the method returns false.
			if(PersistentSingleton<GameManager>.Instance.player.technologyLevel <= 2)
			{
				MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip4"), MessageBox.ShowType.Normal, OnNotEnoughGold, null, string.Empty);
				
				return false;
			}
			
			
			int diff = targetGold - PersistentSingleton<GameManager>.Instance.player.gold;
			if(diff > 0)
			{
				int goldRate = PersistentSingleton<ConfigManager>.Instance.getDiscreteData(Discrete.EXCHANGE_GOLD_RATE )[0];
                // Integer division with a minimum of 1. For example, a rate of 100 and a shortfall
                // of 1000 asks for 10 treasure, while a shortfall of 30 gives 0 and is raised to
                // 1.
                int needTreasure = diff / goldRate;

				if (needTreasure <= 0)
				{
					needTreasure = 1;
				}

                tmpDiffer = diff;
				MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("ExchangeGoldByTreasure", needTreasure.ToString()), MessageBox.ShowType.Confirm, OnExChangeGold, null, string.Empty);
				// Returns true only when the confirm dialog was shown; false means gold already
				// covers the target or exchange is locked.
				return true;
			}
			return false;
		}
		private void OnExChangeGold()
		{
			// Sends the stored gold shortfall, not the treasure count shown in the dialog.
			PersistentSingleton<NetManager>.Instance.sendExchangeGoldByTreausureMessage(tmpDiffer);
		}

		/// <summary>
		/// Only one arrow is kept; a new one replaces and destroys the previous one.
		/// </summary>
		private GameObject taskArrow;
		private void OnNotEnoughGold()
		{
			if (taskArrow != null)
			{
				Destroy(taskArrow);
				taskArrow = null;
			}
            taskArrow = PersistentSingleton<GuideManager>.Instance.GetMainCityArrow(Singleton<ShipManager>.Instance.taskButton.GetClickTipPos());
		}


		public void UpdateSpecies(int id)
		{
            SpeciesData speciesData = PersistentSingleton<ConfigManager>.Instance.getSpeciesData(id);

			// Only the owned species with a matching id is checked.
			List<SpeciesObj> speciesObjList = player.GetSpeciesObjList();
            foreach (SpeciesObj spObj in speciesObjList)
			{
				if (id == spObj.id)
				{
                    // Level 1 reads entry 0 of animalLevelUpID, so the entry at spObj.level - 1
                    // gives the cost of the next upgrade.
                    AnimalLevelUpData data = PersistentSingleton<ConfigManager>.Instance.getAnimalLvUpData(speciesData.animalLevelUpID[spObj.level - 1]);
					if(data != null && data.goldCost <= player.gold)
					{
                        // The request is sent only when the upgrade data exists and gold covers
                        // its cost; otherwise the UI is told the study failed.
                        PersistentSingleton<NetManager>.Instance.sendLevelUpAnimalMessage(id);
                        break;
					}
					
					AnimalLevelUpUI ui = (AnimalLevelUpUI)UIManager.Instance().getUIByName("AnimalLevelUpUI");
					ui.OnStudeReceive(false);
				}
			}
		}
		
		public void OnUpdateSpecies(JSONNode jnode)
		{
			int oldgold = player.gold;
			
			// Gold spent on the upgrade is reported as a negative Buy after the UI and sound are
			// updated.
			player.LoadFromJSON(jnode);
            this.RefreshCurrency();

			AnimalLevelUpUI ui = (AnimalLevelUpUI)UIManager.Instance().getUIByName("AnimalLevelUpUI");
			ui.OnStudeReceive(true);

            PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound();

            GuideTargetTip();
            int differ_gold = this.player.gold - oldgold;

            if (differ_gold < 0)
            {
                PersistentSingleton<UmManager>.Instance.Buy("OnLevelUpSpecies", 1, differ_gold);
            }
		}

        public void BuyFashion(int id)
        {
            // Uses the same tipType scheme as BuyPet: 1 when gold is short, 2 when treasure is
            // short, and a positive treasure cost means gold is not checked.
            DressItemData dressItemData = PersistentSingleton<ConfigManager>.Instance.getDrawItemData(id);
            
            int tipType = 0;
            if (dressItemData.treasureCost > 0)
            {
                if (player.treasure < dressItemData.treasureCost)
                {
                    tipType = 2;
                }
            }
            else if (dressItemData.goldCost > 0 && player.gold < dressItemData.goldCost)
            {
                tipType = 1;
            }
            
            if (tipType == 0)
            {
                PersistentSingleton<NetManager>.Instance.sendBuyFashionMessage(id);
            }
            else if (tipType != 0)
            {
                DressUpUI dressUI = (DressUpUI)UIManager.Instance().getUIByName("DressUpUI");
                if (dressUI != null)
                {
                    dressUI.OnPurchaseFail(tipType);
                }
            }
        }

        public void OnBuyFashion(JSONNode jnode)
        {
            int oldgold = player.gold;
            int oldtreasure = player.treasure;
            // Only fashion data is reloaded, and gold and treasure spending is reported as two
            // separate Buy calls.
            player.LoadFashionFromJSON(jnode);
            this.RefreshCurrency();
            DressUpUI ui = (DressUpUI)UIManager.Instance().getUIByName("DressUpUI");
            if (ui != null)
            {
                ui.OnPurchaseReceive();
            }

            int differ_gold = this.player.gold - oldgold;
            if (differ_gold < 0)
            {
                PersistentSingleton<UmManager>.Instance.Buy("OnBuyFashionGold", 1, differ_gold);
            }

            int differ_treasure = this.player.treasure - oldtreasure;
            if (differ_treasure < 0)
            {
                PersistentSingleton<UmManager>.Instance.Buy("OnBuyFashionTreasure", 1, differ_treasure);
            }

        }

        public void EquipFashion(int id)
        {
            // The reply is handled by OnEquipFashion.
            PersistentSingleton<NetManager>.Instance.sendEquipFashionMessage(id);
        }

        public void OnEquipFashion(JSONNode jnode)
        {
            player.LoadFashionFromJSON(jnode);
            this.RefreshCurrency();

            DressUpUI ui = (DressUpUI)UIManager.Instance().getUIByName("DressUpUI");
            if (ui != null)
            {
                ui.OnEquipReceive();
            }
        }

        public void UnEquipFashin(int id)
        {
            // The reply is handled by OnUnEquipFashion.
            PersistentSingleton<NetManager>.Instance.sendUnEquipFashionMessage(id);
        }
        
        public void OnUnEquipFashion(JSONNode jnode)
        {
            player.LoadFashionFromJSON(jnode);
            this.RefreshCurrency();

            DressUpUI ui = (DressUpUI)UIManager.Instance().getUIByName("DressUpUI");
            if (ui != null)
            {
                ui.OnUnEquipReceive();
            }
        }

		//获取金钱和钻石数发生改变的时候，一定要发这条消息
        public void RefreshCurrency()
        {
            // Sent through MMEventManager, so anything listening for goldOrTreasureChange redraws
            // without GameManager knowing who it is.
            MMEventManager.TriggerEvent(Event.goldOrTreasureChange);
        }

		public bool LevelGuideComplete()
		{
            // Reads from player, so initPlayer must have run; the main city and animal guide flags
            // come from the local setup instead.
            return this.player.GetLevelGuideComplete();
		}
		public bool MaincityGuideComplete()
		{
			return setup.maincityGuideComplete;
		}
		public void SetLevelGuideComplete(int id)
		{
            // Level guide progress is kept on the server; OnSendLevelGuide loads the reply into
            // player.
            PersistentSingleton<NetManager>.Instance.sendLevelGuideMessage(id);
		}

		public bool AnimalLvUpGuideComplete()
		{
			return setup.animalLvUpGuideComplete;
		}
		public void SetAnimalLvUpGuideComplete()
		{
			// The animal level-up guide flag is kept only on the device.
			setup.animalLvUpGuideComplete = true;
			setup.Save();
		}

        public void OnSendLevelGuide(JSONNode jnode)
        {
            player.LoadLevelGuideFromJSON(jnode);
        }


        public void SendRequestRank(int map)
        {
            // The loading box is tagged "loading" and removed in OnRequestRank.
            MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("Waiting"), MessageBox.ShowType.None, null, null, "loading");

            PersistentSingleton<NetManager>.Instance.sendGetRankListMessage(map);
        }

        public void OnRequestRank(JSONNode jnode)
        {
            List<RankData> ranks = new List<RankData>();
            // A missing or empty rankList leaves the list empty; entries keep the order the server
            // sent them in.
            JSONArray jarr = jnode["rankList"] as JSONArray;
            if (jarr != null && jarr.Count > 0)
            {
                for (int i = 0; i < jarr.Count; i++)
                {
                    JSONNode tmpNode = jarr[i];
                    string pid = tmpNode["pid"].AsString;
                    string pname = tmpNode["pname"].AsString;
                    int score = tmpNode["score"].AsInt;
                    int rank = tmpNode["rank"].AsInt;

                    ranks.Add(new RankData(pid, pname, score, rank));
                }

            }

            RankData playerRank = null;

            JSONNode playerdata = jnode["player"];
            // playerRank stays null when the reply has no "player" node, and RankUI receives that
            // null.
            if (playerdata != null)
            {
                playerRank = new RankData(playerdata["pid"].AsString, playerdata["pname"].AsString, playerdata["score"].AsInt, playerdata["rank"].AsInt);
            }
            MessageBox.RemoveByTag("loading");

            RankUI rankUI = (RankUI)UIManager.Instance().getUIByName("RankUI");
            if ( rankUI != null)
            {
                rankUI.OnRequestRanks(ranks, playerRank);
            }
        }



		private bool CheckGold(int price)
		{
			bool isOk = false;
			// On failure shows a plain not-enough-gold message and returns false.
			if( PersistentSingleton<GameManager>.Instance.player.gold >= price)
			{
				isOk = true;
			}
			else
			{
				MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip4"), MessageBox.ShowType.Normal, null, null, string.Empty);
			}
			return isOk;
		}

		private bool CheckTreasure(int price)
		{
			bool isOk = false;
			if( PersistentSingleton<GameManager>.Instance.player.treasure >= price)
			{
				isOk = true;
			}
			else
			{
				// On failure offers a confirm dialog: OK opens RechargeUI on its treasure tab, and
				// Cancel only closes it.
				MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip5"), MessageBox.ShowType.Confirm, OnOkClickHandle, OnCancleClickHandle, string.Empty);
			}
			return isOk;
		}
		
		private void OnOkClickHandle()
		{
			PersistentSingleton<GameManager>.Instance.GotoRechargeTreasure();
		}

		private void OnCancleClickHandle()
		{
			
		}

        public void SendExchangeGold(ProductsData vData)
        {
            if (CheckTreasure(vData.treasureCost))
            {
                // The full-screen mask blocks input until OnExchangeGold hides it.
                UIManager.Instance().ShowFullScreenMask(true);
                PersistentSingleton<NetManager>.Instance.sendExchangeGoldMessage(vData.id);
            }
        }

        public void OnExchangeGold(JSONNode jnode)
        {
            int oldgold = player.gold;
            int oldtreasure = player.treasure;
            player.LoadExcGoldForJSON(jnode);
            this.RefreshCurrency();

            // Looked up with getUI rather than getUIByName, unlike most handlers here.
            RechargeUI rechargeUI = (RechargeUI)UIManager.Instance().getUI("RechargeUI");
            if ( rechargeUI != null)
            {
	            rechargeUI.OnChargeReceive();
            }

            UIManager.Instance().ShowFullScreenMask(false);

            int differ_gold = this.player.gold - oldgold;
            if (differ_gold > 0)
            {
                PersistentSingleton<UmManager>.Instance.Bonus(differ_gold, BonusSource.Source4);
                TipItem.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("getGold", differ_gold.ToString()), 0.5f, null);
            }
            // The gold effect plays whether or not gold was gained; the treasure spent is reported
            // as a negative Buy.
            this.GoldEffect(Vector3.zero);


            int differ_treasure = this.player.treasure - oldtreasure;
            if ( differ_treasure < 0)
            {
                PersistentSingleton<UmManager>.Instance.Buy("OnExchangeGold", 1, differ_treasure);
            }

            MMEventManager.TriggerEvent(Event.GoldExchange);
        }

		public void SendPurchaseTreasure(UnityEngine.Purchasing.Product product)
		{
            // A null product returns before the mask is shown, so no input is blocked.
            if (product == null)
            {
                Debug.Log("the product required is null");
                return;
            }
			UIManager.Instance().ShowFullScreenMask(true);
			// The store result comes back through OnPurchaseTreasure.
			PersistentSingleton<PurchaserManager>.Instance.BuyProductID(product.definition.id);
		}

		public void OnPurchaseTreasure(UnityEngine.Purchasing.Product product = null)
		{
			if (null != product)
			{
                string jsonData = string.Empty;
                string signature = string.Empty;

				string productID = product.definition.storeSpecificId;
				string orderID = product.transactionID;

                // The receipt's "Payload" field is itself a JSON string; its "json" and
                // "signature" fields are sent to the server as the signed data and signature.
                JSONNode payload = JSON.Parse( product.receipt);
                string Payload = payload["Payload"].AsString;

                var pJson = JSON.Parse(Payload);
                if (pJson != null)
                {
                    jsonData = pJson["json"].AsString;
                    signature = pJson["signature"].AsString;
                }

				print("storeSpecificId:");
				print(productID);
				print("transactionID:");
				print(orderID);
                print("purchaseToken:");
                print(jsonData);
                print("signature:");
                print(signature);

                // The order is cached and saved only when signed data is present, so
                // hasPuchaseCache can resend it later; the server message is sent in either case.
                if (jsonData.Length > 0)
                {
                    purchaseCache.SetInfo(productID, orderID, jsonData, signature);
                    purchaseCache.Save();
                }

                PersistentSingleton<NetManager>.Instance.sendPurchaseMessage(productID, orderID, jsonData, signature);
			}
			else
			{
				// A null product only hides the mask shown by SendPurchaseTreasure.
				UIManager.Instance().ShowFullScreenMask(false);
			}
		}

        void SendProductSuc()
        {
        }

        public void OnProductVerifySuc()
        {
             
        }

        public void SetMaincityGuideComplete()
        {
            // Saves only when the flag actually changes.
            if (!setup.maincityGuideComplete)
            {
                setup.maincityGuideComplete = true;
                setup.Save();
            }
        }

        public void SetZoomGuideComplete()
        {
            // Same pattern as SetMaincityGuideComplete, for the zoom guide.
            if (!setup.zoomGuideComplete)
            {
                setup.zoomGuideComplete = true;
                setup.Save();
            }
        }

        void SetProductsInitial()
        {
            List<string> apples = new List<string>();
            List<string> goggles = new List<string>();
            List<string> defaults = new List<string>();


            List<ProductsData> vList = PersistentSingleton<ConfigManager>.Instance.getProductsList();
            if (vList != null && vList.Count > 0)
            {
                for (int i = 0; i < vList.Count; i++)
                {
                    ProductsData vData = vList[i];
                    // Products of type 1 are skipped. For every other product its Apple, Google
                    // and default ids go into three lists at the same index, so position i refers
                    // to one product in each list.
                    if (vData.type == 1)
                        continue;
                    else
                    {
                        apples.Add(vData.appleProductID);
                        goggles.Add(vData.googleProductID);
                        defaults.Add(vData.ProductID);
                    }

                }
            }

            // If no product qualifies, an error is logged and PurchaserManager gets no ids.
            if (apples.Count == 0 || goggles.Count == 0 || defaults.Count == 0)
            {
                Debug.LogError("cannot find productsData of purchasing treasure");
            }
            else
            {
                PersistentSingleton<PurchaserManager>.Instance.SetProductIDs(apples.ToArray(), goggles.ToArray(), defaults.ToArray());
            }
        }


        public void GoldRewardOnUI(Vector3 InitialPos,int count = 0)
        {
            // A count of 0 is replaced by a random value from 5 to 9, since the integer Range
            // excludes its upper bound.
            count = count == 0 ? UnityEngine.Random.Range(5, 10) : count;
        }


        public void EnterMap(int mapID)
        {
            // The map is stored before the ship selects it and sets sail, and it is saved
            // afterwards.
            this.setup.selectMap = mapID;
            Singleton<ShipManager>.Instance.SetOnSelect();
            Singleton<ShipManager>.Instance.Sail();
            Singleton<ShipManager>.Instance.beginButton.OnClickSfxAndAnim();
            setup.Save();
        }

        /// <summary>
        /// Fraction of a millisecond not yet added to ServerTime.
        /// </summary>
        double _serverTimeRest;

        /// <summary>
        /// ServerTime increases by the real frame time in milliseconds, whatever Time.timeScale
        /// is; the part of a millisecond left over is carried to the next frame.
        /// </summary>
        void Update()
        {
            // For example, a 16.7 ms frame adds 16 and keeps 0.7; if the next frame is also 16.7
            // ms the total is 17.4, so 17 is added and 0.4 is kept.
            _serverTimeRest += Time.unscaledDeltaTime * 1000;
            GameManager.ServerTime += (long)_serverTimeRest;
            _serverTimeRest -= (long)_serverTimeRest;
            // player is updated each frame only after initPlayer has created it.
            if ( player != null )
            {
                player.Update();
            }
        }

	}
}
