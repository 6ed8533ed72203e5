/*
 * Drives the in-level tutorial, the main-city tutorial and the main-city hint arrows. In a level,
 * AddGuide starts the Extrude coroutine for a configured id, and Extrude waits, may pause the game
 * and opens GuideUI with CallBack on its end event. AddCompleteGuide, reached from CallBack or
 * OnSaveAnimal, records the id, starts nextGuideID and, on an endGuide step, ends the level guide
 * after a fade. The main-city tutorial walks a MaincityGuideData array one index per GuideUI
 * callback. The Refresh methods show or hide arrows and marks taken from reusable pools.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine.UI;
using UnityEngine.Events;
namespace NORDEREN
{
	public class GuideManager : PersistentSingleton<GuideManager>
	{
		/// <summary>
		/// The step shown or waiting to be shown; Extrude sets it before its delay, and CallBack,
		/// OnSaveAnimal and GetLevelGuideComplete read it.
		/// </summary>
		protected GuideData _currentGuideData;
		/// <summary>
		/// Ids of finished steps in finishing order; GetLevelGuideComplete compares against the
		/// last entry, and Extrude skips any id listed here.
		/// </summary>
		protected List<int> _completeGuides;
		protected List<GuideData> _guideDataList;
		public GameObject _tipArrowPrefab;
		/// <summary>
		/// Every arrow made so far; GetMainCityArrow reuses an inactive one, so hiding an arrow
		/// returns it to this pool.
		/// </summary>
		protected List<GameObject> _tipArrows_mainCity;
        public GameObject _tipMarkPrefab;
        protected List<GameObject> _tipMarks_mainCity;

		/// <summary>
		/// Each slot holds the arrow (for achievements, the mark) shown for one hint; while a slot
		/// is set, the Refresh methods do not place a second one.
		/// </summary>
		protected GameObject _tipArrow_Tech;
		protected GameObject _tipArrow_Species;
        protected GameObject _tipArrow_Level;
        protected GameObject _tipArrow_Task;
		protected GameObject _tipArrow_Achievements;
		
		private MaincityGuideData[] mainCityGuideDatas;

		/// <summary>
		/// Index into mainCityGuideDatas; it starts at -1 so the first ExtrudeNextMaincityGuide
		/// call moves to 0.
		/// </summary>
		private int guideCount = -1;

		/// <summary>
		/// Extrude adds CallBack and AddCompleteGuide removes it; the event is handed to
		/// GuideUI.levelOpen as its end callback.
		/// </summary>
		protected  event NoArgDelegate _guideExtrudeEnd_level;
		protected  event NoArgDelegate _guideExtrudeEnd_maincity;

		/// <summary>
		/// Non-null while a main-city tutorial runs, which makes MaincityGuide ignore further
		/// calls.
		/// </summary>
		private UnityAction _onMainCityGuideEnd;//开始游戏的新手引导结束回调
		
		public bool AllGuideComplete { get; protected set; }

		void Start ()
		{
			AllGuideComplete = false;
			_completeGuides = new List<int>();
		}

		void Update ()
		{
		}

		/// <summary>
		/// Steps whose completeGuide is 1 finish only when an animal is saved, not when the popup
		/// closes, and only once.
		/// </summary>
		public void OnSaveAnimal ()
		{
			if (_currentGuideData == null) {
				return;
			}
			// The Contains check keeps a second save during the same step from completing it
			// again.
			if (_currentGuideData.completeGuide == 1 && !_completeGuides.Contains (_currentGuideData.id)) {
				AddCompleteGuide ();
			}
		}

		private void AddCompleteGuide ()
		{
			_completeGuides.Add (_currentGuideData.id);
			// Removing CallBack before the next step subscribes it again keeps the event from
			// calling it twice.
			_guideExtrudeEnd_level -= CallBack;
			if (_currentGuideData.nextGuideID != 0) {
				AddGuide (_currentGuideData.nextGuideID);
			}
			// StartCoroutine runs Extrude at once up to its first yield, and Extrude replaces
			// _currentGuideData before that yield. So when a next step is accepted, this check
			// sees that step, and the level guide finishes only from an endGuide step with no
			// accepted next step.
			if (GetLevelGuideComplete ()) {
				// The id is taken now, so a step opened or a restart while the fade runs does not
				// change which id is saved.
				int guideID = _currentGuideData.id;
				// The lambda handed to SetGuideFadeOut closes GuideUI and reads the new animals
				// and gold. It then saves the guide id as done, reports the level as finished and
				// sends the exit message with those rewards.
				Singleton<LevelManager>.Instance.SetGuideFadeOut (() => {

					GuideUI uiGuide = UIManager.Instance().getUIByName("GuideUI") as GuideUI;
					uiGuide.close();
					
					int[] getRewards = Singleton<LevelManager>.Instance.GetNewAnimals ();
					int getGold =(int)Singleton<LevelManager>.Instance.gold;

					PersistentSingleton<GameManager> .Instance.SetLevelGuideComplete (guideID);
					PersistentSingleton<UmManager>.Instance.FinishLevel(ChangeSceneManager.Instance.currentLevelID);
					
					PersistentSingleton<NetManager>.Instance.sendExitLevelMessage(getRewards, getGold, 0, 0, 0);


				});

			}
		}

		public void InitGuideConfig ()
		{
			// Until this has loaded a non-empty list, AddGuide logs an error and shows nothing.
			_guideDataList = PersistentSingleton<ConfigManager>.Instance.getGuideList ();
		}

		public void RestartLvGuide ()
		{
			// A fresh list lets every step be shown again; clearing the current step lets Extrude
			// accept the first id again.
			_completeGuides=new List<int>();
			_currentGuideData = null;
		}
		//展示新手引导
		private IEnumerator Extrude (int guideID)
		{
			// The step data comes from ConfigManager by id; AddGuide uses _guideDataList only to
			// check that the id exists.
			GuideData guideData = PersistentSingleton<ConfigManager>.Instance.getGuideData (guideID);
			if (guideData != null) {
				// A finished step shows nothing, and the coroutine ends after one frame.
				if (_completeGuides.Contains (guideID)) {
					yield return null;
				} else {
					// A step that is already current is not opened again, so a trigger firing
					// twice for the same step has no effect.
					if (_currentGuideData == null || _currentGuideData.id != guideID) {
						_currentGuideData = guideData;
						// WaitForSeconds counts scaled time, so with Time.timeScale at 0 the step
						// waits until time runs again.
						yield return new WaitForSeconds (guideData.extrudeDelay);
						if (guideData.pauseGame) {
							Singleton<LevelManager>.Instance.GuidePause ();
						}
						GuideUI targetUI = UIManager.Instance ().getUIByName ("GuideUI") as GuideUI;
						if (targetUI != null) {
							Sprite showImg = null;
							if (!string.IsNullOrEmpty (guideData.imgSprite)) {
								// An empty imgSprite, or a path with no Sprite under Resources,
								// leaves showImg null.
								string itemIconPath = "UI/Sprites/" + guideData.imgSprite;
								Object imgObj = Resources.Load (itemIconPath, typeof(Sprite));
								if (imgObj != null) {
									showImg = imgObj as Sprite;
								}
							}
							// CallBack is subscribed before levelOpen, so the end callback GuideUI
							// receives already carries it.
							_guideExtrudeEnd_level += CallBack;
							targetUI.levelOpen (showImg,
							                    PersistentSingleton<LanguageManager>.Instance.getLanguage (guideData.guideContent, null),
							                    _guideExtrudeEnd_level,
							                    guideData.uiEndType,guideData);
						}
					}
				}
		    }
		}

		private void CallBack ()
		{
			// Resumes only steps that paused the game; with dontResume set, GuideResume is not
			// called here.
			if (_currentGuideData.pauseGame && !_currentGuideData.dontResume) {
				Singleton<LevelManager>.Instance.GuideResume ();
			}
			// completeGuide 0 finishes the step when the UI ends; 1 leaves it to OnSaveAnimal.
			if (_currentGuideData.completeGuide == 0) {
				AddCompleteGuide ();
			}
		}

		public void AddGuide (int id)
		{
			// Once GameManager reports the level guide as done, no in-level step is started.
			if (PersistentSingleton<GameManager>.Instance.LevelGuideComplete ()) {
				return;
			}

			if (_guideDataList == null || _guideDataList.Count == 0) {
				Debug.LogError ("没有新手引导配置!");
				return;
			}

			// An id not in the loaded list is ignored without a message.
			for (int i = 0; i < _guideDataList.Count; i++) {
				if (_guideDataList [i].id == id) {

					if (_currentGuideData == null && _guideDataList[0].id==id) {
						StartCoroutine ("Extrude", id);
					} else {
						StartCoroutine ("Extrude", id);
					}
					break;
				}
			}
		}

		/// <summary>
		/// 是否是新手引导最后一步
		/// </summary>
		/// <returns>The level guide complete.</returns>
		private bool GetLevelGuideComplete ()
		{
			// Example: with _completeGuides [3, 5], a current step 5 returns its endGuide flag,
			// while a current step 7 returns false.
			if (_completeGuides != null && _completeGuides.Count > 0 && _currentGuideData.id == _completeGuides [_completeGuides.Count - 1]) {
				return _currentGuideData.endGuide;
			} else
				return false;
	    }

		/// <summary>
		/// Maincity the guide.开始游戏的新手引导
		/// </summary>
		/// <param name="mGuideDatas">M guide datas.</param>
		/// <param name="OnGuideEnd">On guide end.</param>
		public void MaincityGuide (MaincityGuideData[] mGuideDatas, UnityAction OnGuideEnd)
		{
			// A second call while one tutorial runs is dropped, along with its callback.
			if (_onMainCityGuideEnd != null) {

				return;
			}

			_onMainCityGuideEnd = OnGuideEnd;
			
			// With an empty array, the first ExtrudeNextMaincityGuide call goes straight to the
			// end branch: it closes GuideUI, saves completion and calls OnGuideEnd.
			guideCount=-1;
			mainCityGuideDatas = mGuideDatas;
			ExtrudeNextMaincityGuide ();


			
		}
		
		private void ExtrudeMainCityGuides ()
		{
			MaincityGuideData data = mainCityGuideDatas [guideCount];
			GuideUI targetUI = UIManager.Instance ().getUIByName ("GuideUI") as GuideUI;
			if (targetUI != null) {
					// Clearing the event first leaves exactly one guideUIClickCallBack subscribed
					// for each shown entry.
					_guideExtrudeEnd_maincity=null;
					_guideExtrudeEnd_maincity += guideUIClickCallBack;
					targetUI.MaincityOpen (data, _guideExtrudeEnd_maincity);
				}
		}
		
		private void guideUIClickCallBack ()
		{
			ExtrudeNextMaincityGuide ();
		}

		public void ExtrudeNextMaincityGuide ()
		{
			guideCount++;
			// Example: with three entries, calls show indices 0, 1 and 2; the fourth call reaches
			// 3 and finishes the tutorial.
			if (guideCount < mainCityGuideDatas.Length) {

				ExtrudeMainCityGuides ();
			} else {
				GuideUI targetUI = UIManager.Instance ().getUIByName ("GuideUI") as GuideUI;
				if (targetUI != null) {
					targetUI.MaincityClose ();
				}
				PersistentSingleton<GameManager> .Instance.SetMaincityGuideComplete ();
				if (_onMainCityGuideEnd != null) {
					_onMainCityGuideEnd ();
					// Clearing the callback lets MaincityGuide start a new run; the array is
					// released only in this branch.
					_onMainCityGuideEnd=null;
					mainCityGuideDatas=null;
				}
			}

		}

		public void CloseMaincityGuides ()
		{
			// Destroyed entries stay in the lists but compare equal to null in Unity, so the pool
			// searches skip them.
			if (_tipArrows_mainCity != null && _tipArrows_mainCity.Count > 0) {
				for (int i = 0; i < _tipArrows_mainCity.Count; i++) {
					GameObject.Destroy (_tipArrows_mainCity [i]);
				}
			}
			if (_tipMarks_mainCity != null && _tipMarks_mainCity.Count > 0) {
				for (int i = 0; i < _tipMarks_mainCity.Count; i++) {
					GameObject.Destroy (_tipMarks_mainCity [i]);
				}
			}
			CloseGuideLevelStart ();
		}



		/// <summary>
		/// 关闭科技升级引导
		/// </summary>
		private void CloseGuideTech ()
		{
			// Deactivating returns the arrow to the pool for reuse; nulling the slot lets the next
			// refresh place a new one.
			if (_tipArrow_Tech != null) {
				_tipArrow_Tech.SetActive (false);
				_tipArrow_Tech = null;
			}
		}

		/// <summary>
		/// 关闭觉醒引导
		/// </summary>
		 void CloseGuideAnimal ()
		{
			if (_tipArrow_Species != null) {
				_tipArrow_Species.SetActive (false);
				_tipArrow_Species = null;
			}
		}
		
		/// <summary>
		/// 关闭任务指引
		/// </summary>
		 void CloseGuideTask ()
		{
			if (_tipArrow_Task != null) {
				_tipArrow_Task.SetActive (false);
				_tipArrow_Task = null;
			}
		}
		
		/// <summary>
		/// 关闭开始游戏指引
		/// </summary>
		void CloseGuideLevelStart ()
		{
			if (_tipArrow_Level != null) {
				_tipArrow_Level.SetActive (false);
				_tipArrow_Level = null;
			}
		}
		/// <summary>
		/// 关闭成就系统指引
		/// </summary>
		void  ClostGuideAchivements(){
			if(_tipArrow_Achievements!=null){
				_tipArrow_Achievements.SetActive(false);
				_tipArrow_Achievements=null;
			}
		}

		/// <summary>
		/// 刷新引导。
		/// </summary>
		/// <param name="OnClick">On click.</param>
		public void RefreshMaincityGuide (UnityAction OnClick)
		{
			PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
			
			TipTechLevelUp (OnClick, player);
			RefreshAchievements(player);
		}

		/// <summary>
		/// 提示科技升级
		/// </summary>
		/// <param name="OnClick">On click.</param>
		/// <param name="player">Player.</param>
		private void TipTechLevelUp (UnityAction OnClick, PlayerObj player)
		{
			// Data for the player's current technology level. A nextID of 0 marks the last level,
			// so the target item is closed with true and no tip is shown.
			TechnologyData technologyData = PersistentSingleton<ConfigManager>.Instance.getTechnologyDataByLevel (player.technologyLevel);
			
			TargetSysUI taskTarget = UIManager.Instance ().getUIByName ("TargetSysUI") as TargetSysUI;
            if (technologyData.nextID == 0)
            {
                taskTarget.CloseTargetItem(true);
				return;
            }
			// Requirements are checked in order: animal level-ups, species level on a map, level
			// of one species, a level task, then finished tasks. The first unmet one sets the tip
			// and returns, and each met one calls CloseTargetItem(false). If all are met, the
			// GuideTip1 tip pointing to TechnologyUI is shown.
			if (technologyData.animalLevelUpCountRequire > 0) {
				// Example: a requirement of 5 with levelUpSpeciesCount 3 leaves 2, which the tip
				// shows.
				int animalLevelUpCount=technologyData.animalLevelUpCountRequire - player.levelUpSpeciesCount;
				if (animalLevelUpCount>0) {
					string tipStr = PersistentSingleton<LanguageManager>.Instance.getLanguage ("RequrieAnimalLevelUpCount", null)+
						"<color=#FFE65DFF>"+animalLevelUpCount+"</color>";
					string spriteName = "tip_yanjiu";
					Sprite tipSprite = Resources.Load ("UI/Sprites/" + spriteName, typeof(Sprite)) as Sprite;
					taskTarget.SetTargetItem (tipStr,tipSprite, 
					                          () => {
						if (OnClick != null) {
							OnClick ();
						}
						UIManager.Instance ().open ("AnimalLevelUpUI", null);
					});
					return;
				}
				else
				   taskTarget.CloseTargetItem(false);
			}

			// Both a map id and a positive level-up count are needed for this check.
			if (technologyData.mapIDRequire > 0&&technologyData.mapSpeciesLevelUpCountRequire>0) {
				int speciesLevel=player.getSpeciesLevelByMap(technologyData.mapIDRequire);
				int needMapSpeciesLvUp=technologyData.mapSpeciesLevelUpCountRequire  -speciesLevel;
				if(needMapSpeciesLvUp>0){
					string tipStr = PersistentSingleton<LanguageManager>.Instance.getLanguage ("RequrieSpeciesLevel", 
						new string[] {PersistentSingleton<LanguageManager>.Instance.getLanguage (PersistentSingleton<ConfigManager>.Instance.getMapData (technologyData.mapIDRequire).mapAnimal,null)})+
						"<color=#FFE65DFF>"+needMapSpeciesLvUp+"</color>";
					
					string spriteName = "tip_yanjiu";
					Sprite tipSprite = Resources.Load ("UI/Sprites/" + spriteName, typeof(Sprite)) as Sprite;
					
					taskTarget.SetTargetItem (
						tipStr, 
						tipSprite, () => {
						if (OnClick != null) {
							OnClick ();
						}
						UIManager.Instance ().open ("AnimalLevelUpUI", null);
					});
					return;
				}
				else
					taskTarget.CloseTargetItem(false);
			}
			
			if (technologyData.speciesIDRequire > 0) {
				SpeciesObj sp = player.GetSpeciesObj (technologyData.speciesIDRequire);
				// Example: a required level of 4 with the species at level 2 gives 2.
				int needSpeciesLvUp = technologyData.speciesLevelRequire - sp.level;
				
				if(needSpeciesLvUp>0){
					SpeciesData spData=PersistentSingleton<ConfigManager>.Instance.getSpeciesData(technologyData.speciesIDRequire);
					string tipStr = PersistentSingleton<LanguageManager>.Instance.getLanguage ("RequrieSpeciesLevel", 
					new string[] {PersistentSingleton<LanguageManager>.Instance.getLanguage (spData.name,null)})+
					"<color=#FFE65DFF>"+needSpeciesLvUp+"</color>";
					string spriteName = "tip_yanjiu";
					Sprite tipSprite = Resources.Load ("UI/Sprites/" + spriteName, typeof(Sprite)) as Sprite;
					taskTarget.SetTargetItem (tipStr,tipSprite, 
					                          () => {
						if (OnClick != null) {
							OnClick ();
						}
						// An owned species opens AnimalLevelUpUI scrolled to it. Otherwise an
						// arrow goes on the begin button (only if none is there) and
						// ShipManager.LookAtStartLevel is called.
						if(player.GetHaveSpecies(sp.id)){
							AnimalLevelUpUI animalLvUp = UIManager.Instance().getUIByName("AnimalLevelUpUI")as AnimalLevelUpUI;
							animalLvUp.open(false);
							animalLvUp.moveToSpecies(spData);
						}
						else{
							if(_tipArrow_Level==null)
							   _tipArrow_Level = GetMainCityArrow (Singleton<ShipManager>.Instance.beginButton.GetClickTipPos ());
							Singleton<ShipManager>.Instance.LookAtStartLevel();
						}

					});
					return;
				}
				else
				    taskTarget.CloseTargetItem(false);
			}

			if (technologyData.levelTask > 0) {
				TechnologyRequireData taskRequire = new TechnologyRequireData ();
				TaskData taskData = PersistentSingleton<ConfigManager>.Instance.getTaskData (technologyData.levelTask);
				// Remaining progress is targetData minus the player's task progress cast to int;
				// only a positive remainder shows a tip.
				int needTaskLevelUp = taskData.targetData- (int)player.levelOfTask.data;
				if(needTaskLevelUp>0){
					string tipStr = "["+taskData.name+"]" +
                        
                        
                        PersistentSingleton<LanguageManager>.Instance.getLanguage (taskData.des,
						                                                           new string[]{taskData.targetData.ToString()})+
							"<color=#FFE65DFF>"+needTaskLevelUp+"</color>";
					string spriteName = "tip_zhaozi";
					Sprite tipSprite = Resources.Load ("UI/Sprites/" + spriteName, typeof(Sprite)) as Sprite;
					taskTarget.SetTargetItem (tipStr, tipSprite, 
					                          () => {
						if (OnClick != null) {
							OnClick ();
						}
						UIManager.Instance ().open ("TechnologyUI", null);
					});
					return;
				}
				else
					taskTarget.CloseTargetItem(false);
			}
			if (technologyData.taskCountRequire > 0) {
				int taskCount = technologyData.taskCountRequire - player.taskCompleletCount;
				if (taskCount>0) {
					string tipStr = 						
						PersistentSingleton<LanguageManager>.Instance.getLanguage ("RequrieTaskCount", null)+
						"<color=#FFE65DFF>"+taskCount+"</color>";//科技研发需要成功执行的探索任务数量:
					string spriteName = "tip_renwu";
					Sprite tipSprite = Resources.Load ("UI/Sprites/" + spriteName, typeof(Sprite)) as Sprite;
					taskTarget.SetTargetItem (tipStr, tipSprite, 
					                          () => {
						if (OnClick != null) {
							OnClick ();
						}
						UIManager.Instance ().open ("TaskUI", null);
					});
                    return;
				}
				else
				    taskTarget.CloseTargetItem(false);
			}
			string noticeStr = PersistentSingleton<LanguageManager>.Instance.getLanguage ("GuideTip1", null);
			string notifiSpriteName = "tip_zhaozi";
			Sprite sprite = Resources.Load ("UI/Sprites/" + notifiSpriteName, typeof(Sprite)) as Sprite;
			taskTarget.SetTargetItem (noticeStr, sprite, 
			                          () => {
				if (OnClick != null) {
					OnClick ();
				}
				UIManager.Instance ().open ("TechnologyUI", null);
			});
		}

		private void RefreshTechnologyLvUp (PlayerObj player)
		{
			// Shows the arrow over the technology button only when the level task, task count,
			// animal level-up and species level requirements are met and the player's gold covers
			// goldCost; any failed check hides it.
			TechnologyData technologyData = PersistentSingleton<ConfigManager>.Instance.getTechnologyDataByLevel (player.technologyLevel);
			if (technologyData.levelTask > 0) {
				TechnologyRequireData taskRequire = new TechnologyRequireData ();
				TaskData taskData = PersistentSingleton<ConfigManager>.Instance.getTaskData (technologyData.levelTask);
				
				int needTaskLevelUp = taskData.targetData - (int)player.levelOfTask.data;
				if (needTaskLevelUp>0) {
					CloseGuideTech ();
					return;
				}
			}
			if (technologyData.taskCountRequire > 0) {
				int taskCount = technologyData.taskCountRequire - player.taskCompleletCount;
				if(taskCount>0){
					CloseGuideTech ();
					return;
				}
			}
			
			if (technologyData.animalLevelUpCountRequire > 0) {
				int animalLevelUpCount=technologyData.animalLevelUpCountRequire - player.levelUpSpeciesCount;
				if (animalLevelUpCount>0) {
							CloseGuideTech ();
							return;
				}
			}
			
			if (technologyData.speciesIDRequire > 0) {
				SpeciesObj sp = player.GetSpeciesObj (technologyData.speciesIDRequire);
				int needSpeciesLvUp = technologyData.speciesLevelRequire - sp.level;
				if(needSpeciesLvUp>0){
					CloseGuideTech ();
					return;
				}
			}

			if (technologyData.goldCost > PersistentSingleton<GameManager>.Instance.player.gold) {
				CloseGuideTech ();
				return;
			}
			
            // An arrow already shown is left in place rather than doubled.
            if (_tipArrow_Tech != null)
                return;
            
            _tipArrow_Tech = GetMainCityArrow (Singleton<ShipManager>.Instance.technologyButton.GetClickTipPos ());
		}
		
		private void RefreshAnimalLvUp (PlayerObj player)
		{
			// Collects the distinct species the player has animals of, then looks for one whose
			// next level-up exists and is affordable. If one is found, the arrow goes on the
			// level-up button; otherwise it is hidden.
			List<SpeciesObj> sps = player.GetSpeciesObjList ();
			Dictionary<int, AnimalData> animalMap = player.animalMap;
			List<int> exitsSpeciesID = new List<int> ();
			foreach (KeyValuePair<int, AnimalData> kv in animalMap) {
				SpeciesData spData = PersistentSingleton<ConfigManager>.Instance.getSpeciesData (kv.Value.speciesID);
				if (spData == null || exitsSpeciesID.Contains (spData.id)) {
					continue;
				} else {
					exitsSpeciesID.Add (spData.id);
				}
			}
			bool canLvUp = false;
			bool isMax=true;
			for (int i = 0; i < sps.Count; i++) {
				if (!exitsSpeciesID.Contains (sps [i].id)) {
					continue;
				}
				SpeciesObj sp=sps[i];
				SpeciesData sd = PersistentSingleton<ConfigManager>.Instance.getSpeciesData (sp.id);
				AnimalLevelUpData _lvUpData = PersistentSingleton<ConfigManager>.Instance.
					getAnimalLvUpData (sd.animalLevelUpID [(sp.level - 1)]);
				if (sd != null && _lvUpData != null) {
					// isMax stays true only while every species checked so far is at its last
					// level-up.
					isMax&=_lvUpData.nextID==0;
					if (_lvUpData.nextID != 0 && player.gold >= _lvUpData.goldCost) {
						canLvUp = true;
						break;
					}
				}
			}
			if(isMax){
				canLvUp=false;
			}
			if (canLvUp) {
        if (_tipArrow_Species != null)
                    return;
				_tipArrow_Species = GetMainCityArrow (Singleton<ShipManager>.Instance.animalLvUpButton.GetClickTipPos ());
			} 
			else {
				CloseGuideAnimal ();
			}
		}

		private void RefreshTask (PlayerObj player)
		{
			bool canTask = false;
			for (int i=0;i<player.tasks.Count;i++) {
				TaskObj task= player.tasks[i];
				if(task==null)
				  continue;
				// A task slot with taskID 0 counts as free, which puts the arrow on the task
				// button; null slots are skipped.
				if(task.taskID==0){
					canTask=true;
					break;
				}
			}
			if (canTask) {
                if (_tipArrow_Task != null)
                    return;
                
                _tipArrow_Task = GetMainCityArrow (Singleton<ShipManager>.Instance.taskButton.GetClickTipPos ());
			} else {
				CloseGuideTask ();
			}
		}
		
		private void RefreshLevel (PlayerObj player)
		{
			AnimalDepot ad=Singleton<ShipManager>.Instance.GetSelectAnimalDepot();
			// An existing arrow stays while a depot is selected and is hidden once none is; it is
			// not moved to a newly selected depot.
			if(_tipArrow_Level!=null){
				if(ad==null){
				   CloseGuideLevelStart ();
				}
				return;
			}

			// A new arrow goes on the selected depot's begin button only when none is shown.
			if(ad!=null)
               _tipArrow_Level=	GetMainCityArrow(ad.beginBtn.GetClickTipPos());
		}
		/// <summary>
		/// 成就系统提示
		/// </summary>
		/// <param name="player">Player.</param>
		void RefreshAchievements(PlayerObj player){
			bool canGetReward=false;
			bool allComplete = true;
			for(int i=0;i<player.achievements.Count;i++){
				AchievementObj achievement = player.achievements[i];
				AchievementData data =  PersistentSingleton<ConfigManager>.Instance.getAchievementData(achievement.achievementID);
				allComplete &= achievement.isComplete;
				// A reward is ready when an incomplete achievement's progress reaches its
				// configured target, e.g. progress 10 against target 10.
				if(data != null&&!achievement.isComplete&&achievement.data>=data.data){
					canGetReward = true;
					break;
				}
			}
			// An empty achievement list leaves allComplete true, so no mark is shown.
			if(allComplete){
				canGetReward = false;
			}

			if(canGetReward){
				if (_tipArrow_Achievements != null)
                    return;
                _tipArrow_Achievements = GetMainCityMark(Singleton<ShipManager>.Instance.achivementButton.GetClickTipPos ());
			 } 
			else {
				ClostGuideAchivements ();
			}

		}


		public GameObject GetMainCityArrow (Vector3 pos)
		{
			GameObject go = null;

			// The first call only creates the list; later calls reuse the first inactive,
			// non-destroyed arrow and move it to pos.
			if (_tipArrows_mainCity == null) {
				_tipArrows_mainCity = new List<GameObject> ();
			} else {
				for (int i = 0; i < _tipArrows_mainCity.Count; i++) {
					if (_tipArrows_mainCity [i] != null && !_tipArrows_mainCity [i].activeInHierarchy) {
						go = _tipArrows_mainCity [i];
						go.SetActive (true);
						go.transform.position = pos;
						break;
					}
				}
			}
			// With nothing to reuse, a new arrow is made and kept in the pool.
			if (go == null) {
				go = CreatArrow ();
				go.SetActive (true);
				go.transform.position = pos;
				_tipArrows_mainCity.Add (go);
			}
			
			return go;
		}

		/// <summary>
		/// 成就×标识
		/// </summary>
		/// <returns>The main city mark.</returns>
		/// <param name="pos">Position.</param>
		GameObject GetMainCityMark (Vector3 pos)
		{
			GameObject go = null;

			if (_tipMarks_mainCity == null) {
				_tipMarks_mainCity = new List<GameObject> ();
			} else {
				for (int i = 0; i < _tipMarks_mainCity.Count; i++) {
					if (_tipMarks_mainCity [i] != null && !_tipMarks_mainCity [i].activeInHierarchy) {
						go = _tipMarks_mainCity [i];
						go.SetActive (true);
						go.transform.position = pos;
						break;
					}
				}
			}
			if (go == null) {
				go = CreatMark ();
				go.SetActive (true);
				go.transform.position = pos;
				_tipMarks_mainCity.Add (go);
			}

			return go;
		}



		private GameObject CreatMark ()
		{
			GameObject go = null;
			
			if (_tipMarkPrefab != null) {
				go = GameObject.Instantiate (_tipMarkPrefab);
			}
			return go;
		}

		
		private GameObject CreatArrow ()
		{
			GameObject go = null;
			
			if (_tipArrowPrefab != null) {
				go = GameObject.Instantiate (_tipArrowPrefab);
			}
			return go;
		}
		
	}
}
