/*
 * Holds one player's state as received in JSON: currency, owned animals, species levels, tasks,
 * achievements, prize box, outfits and high scores. LoadFromJSON builds the whole state and
 * creates new task, achievement and species lists. The narrower Load methods refresh parts of that
 * state; the task and achievement ones overwrite existing objects by position, so LoadFromJSON
 * must run first. changeTasksState and changeAchievementState add progress against targets looked
 * up in ConfigManager, cap it at the target, and raise events through MMEventManager.
 * RecordTasksState and ResetTasksStateByRecord save and restore task progress around a tentative
 * run.
 */
using System.Collections.Generic;
using SimpleJSON;
using MoreMountains.Tools;

namespace NORDEREN
{
	public class PlayerObj : BasicData
	{
		public string uid;                                          //唯一ID
		public string pid;
		public string name;

		/// <summary>
		/// Keyed by animal id. addAnimal fills it, and every LoadFromJSON clears it.
		/// </summary>
		private Dictionary<int, AnimalData> _animalMap = new Dictionary<int, AnimalData>();

		/// <summary>
		/// 玩家拥有的动物
		/// </summary>
		public Dictionary<int, AnimalData> animalMap {
			get {
				return _animalMap;
			}
		}

		// 获取玩家的银币
		public int gold {get;set;}

		// 获取玩家的金币
		public int treasure {get;set;}

		// 观看视频的次数
		public int vedioTimes {get;set;}

		public int rideSpeciesId;								//最近上次骑乘动物
		public int levelGuide;								    //主城指引进度

		/// <summary>
		/// 添加玩家拥有的动物
		/// </summary>
		public void addAnimal(int id)
		{
			// The map stores the result of Clone, not the config entry itself. Adding an id again
			// replaces the earlier entry.
			AnimalData animalData = (AnimalData)PersistentSingleton<ConfigManager>.Instance.getAnimalData(id).Clone();
			_animalMap[id] = animalData;
		}

		/// <summary>
		/// 获取动物
		/// </summary>
		/// <returns>The animal exist.</returns>
		/// <param name="id">Identifier.</param>
		public AnimalData getAnimalExist(int id){
			// Returns null for an id the player doesn't own.
			AnimalData animal = null;
			if (_animalMap.ContainsKey (id)) {
				animal = _animalMap [id];
			}
			return animal;
		}

		/// <summary>
		/// Starts at 1 and keeps its old value when the loaded JSON has no technologyLevel.
		/// </summary>
		private int _technologyLevel = 1;
		
		/// <summary>
		/// Stays null until LoadFromJSON reads a non-empty petId array.
		/// </summary>
		private int[] petId;								    //已借到的宠物数组
		private int currentPetId;								//当前宠物ID
		
		/// <summary>
		/// Null until LoadFromJSON runs, so hasLevel throws if called before that.
		/// </summary>
		private List<int> _unchainLevels;

		private List<SpeciesObj> _species;

		public int taskCompleletCount;
		public int levelUpSpeciesCount;
		
		/// <summary>
		/// Creates the lists that getTask, changeTasksState and similar methods read, so they work
		/// before any load. _unchainLevels and petId are not created here.
		/// </summary>
		public PlayerObj()
		{
			_species = new List<SpeciesObj>();
			_tasks = new List<TaskObj>();
			_achievements = new List<AchievementObj>();
			_prizeBox = new PrizeBoxObj();
			_levelOfTask = new LevelOfTaskObj();
		}

		private List<TaskObj> _tasks;

		/// <summary>
		/// 获取任务
		/// </summary>
		/// <returns>The task.</returns>
		/// <param name="id">Identifier.</param>
		public TaskObj getTask(int id)
		{
			// Linear scan that returns the first task with a matching id, or null if none matches.
			for(int i=0;i<tasks.Count;i++)
			{
				if(id == this.tasks[i].taskID)
				{
					return tasks[i];
				}
			}
			return null;
		}

		public int[] getTaskDatas()
		{
			int[] datas = new int[this.tasks.Count];
			for(int i=0;i<this.tasks.Count;i++)
			{
				// Progress is a float and is truncated: 2.7 becomes 2. Entries follow the order of
				// the tasks list.
				datas[i] = (int)this.tasks[i].data;
			}
			return datas;
		}

		public int getLevelOfTaskData()
		{
			return (int)_levelOfTask.data;
		}

		public int[] getTestTaskDatas()
		{
			int[] datas = new int[this.tasks.Count];
			for(int i=0;i<this.tasks.Count;i++)
			{
				// Every slot gets 10000, whatever the real progress is.
				datas[i] = 10000;
			}
			return datas;
		}

		public int[] getAchievementDatas()
		{
			int[] datas = new int[this.achievements.Count];
			for(int i=0;i<this.achievements.Count;i++)
			{
				datas[i] = (int)this.achievements[i].data;
			}
			return datas;
		}
		
		private List<AchievementObj> _achievements;

		private PrizeBoxObj _prizeBox;
		public PrizeBoxObj prizeBox
		{
			get{
				return _prizeBox;
			}
		}

		private LevelOfTaskObj _levelOfTask;
		public LevelOfTaskObj levelOfTask
		{
			get{
				return _levelOfTask;
			}
		}

		/// <summary>
		/// Adds progress only while it is below the target, then caps it. Example: target 10,
		/// progress 8, add 5 gives 13, capped to 10, and AchievementComplete fires with achv.id. A
		/// later call does nothing, because 10 &lt; 10 is false. Unlike the task overload, it
		/// raises no event on partial progress.
		/// </summary>
		private void addData(AchievementData achv, AchievementObj obj, float data)
		{
			if(obj.data < achv.data)
			{
				obj.data += data;
				if(obj.data >= achv.data)
				{
					obj.data =  achv.data;
					MMEventManager.TriggerIntEvent(Event.AchievementComplete, achv.id);
				}
			}
		}

		/// <summary>
		/// 改变成就的状态
		/// </summary>
		/// <param name="targetType">筛选条件类型</param>
		/// <param name="data">改变的数值</param>
		public void changeAchievementState(int targetType, float data)
		{
			for(int i=0;i<_achievements.Count;i++)
			{
				AchievementObj obj = _achievements[i];
				// Entries whose id is zero or negative are skipped, as are ids that ConfigManager
				// doesn't return.
				if(obj.achievementID>0)
				{
					AchievementData achv = PersistentSingleton<ConfigManager>.Instance.getAchievementData(obj.achievementID);
					if(achv!=null)
					{
						if(achv.type == targetType)
						{
							if(obj.data < achv.data)
							{
								addData(achv, obj, data);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 改变任务状态
		/// </summary>
		/// <param name="targetType">筛选条件类型</param>
		/// <param name="data">改变的数值</param>
		public void changeTaskState(TaskObj obj, int targetType, float data, int rideSpecies = 0, int saveSpecies = 0, int mapID = 0)
		{
			if(obj.taskID > 0)
			{
				TaskData task = PersistentSingleton<ConfigManager>.Instance.getTaskData(obj.taskID);

				if(task!=null)
				{
					if(task.targetType == targetType)
					{
						if(obj.data < task.targetData)
						{
							// Species filters are checked in order of priority. If the task sets
							// rideSpecies, only a call with the same rideSpecies counts, and
							// saveSpecies is ignored. Example: task.rideSpecies 3 counts a call
							// with rideSpecies 3 but not one with 0.
							if(task.rideSpecies != 0)
							{
								if(task.rideSpecies == rideSpecies)
								{
									addData(task, obj, data);
								}
							}
							else if(task.saveSpecies != 0)
							{
								if(task.saveSpecies == saveSpecies)
								{
									addData(task, obj , data);
								}
							}
							else
							{
								// A task with neither species filter counts every call of its
								// target type.
								addData(task, obj , data);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns -1 when no task has the id.
		/// </summary>
		public int GetTaskIndexByID(int id)
		{
			int index = -1;
			for(int i=0;i<_tasks.Count;i++)
			{
				if(_tasks[i].taskID == id)
				{
					index = i;
					break;
				}
			}
			return index;
		}

		/// <summary>
		/// Maps taskID to progress; RecordTasksState fills it.
		/// </summary>
		public Dictionary<int, float> recordTaskState = new Dictionary<int, float>();
		
		public void RecordTasksState()
		{
			// Clearing first drops ids from an earlier record. If two tasks share an id, the later
			// one's progress is kept.
			recordTaskState.Clear ();
			for(int i=0;i<_tasks.Count;i++)
			{
				TaskObj obj = this._tasks[i]; 
				recordTaskState[obj.taskID] = obj.data;
			}
		}

		/// <summary>
		/// Tasks without a recorded id keep their current progress. _levelOfTask is not part of the
		/// record, so it is not restored.
		/// </summary>
		public void ResetTasksStateByRecord()
		{
			for(int i=0;i<_tasks.Count;i++)
			{
				TaskObj obj = this._tasks[i]; 
				if(recordTaskState.ContainsKey(obj.taskID))
				{
					obj.data = recordTaskState[obj.taskID];
				}
			}
		}

		/// <summary>
		/// 改变任务状态
		/// </summary>
		/// <param name="targetType">筛选条件类型</param>
		/// <param name="data">改变的数值</param>
		public void changeTasksState(int targetType, float data, int rideSpecies = 0, int saveSpecies = 0, int mapID = 0)
		{
			for(int i=0;i<_tasks.Count;i++)
			{
				TaskObj obj = this._tasks[i]; 
					changeTaskState(obj, targetType, data, rideSpecies, saveSpecies, mapID);
			}
				// The level task goes through the same filter and cap as the listed tasks, after
				// them.
				changeTaskState(_levelOfTask, targetType, data, rideSpecies, saveSpecies, mapID);
		}

		/// <summary>
		/// Caps progress at targetData. Reaching the target raises TaskComplete with task.id;
		/// otherwise TaskChangeState is raised with the task object. Example: target 5, progress 2,
		/// add 1 gives 3, which raises TaskChangeState.
		/// </summary>
		private void addData(TaskData task, TaskObj obj, float data)
		{
			if(obj.data < task.targetData)
			{
				obj.data += data;
				if(obj.data >= task.targetData)
				{
					obj.data = task.targetData;
					MMEventManager.TriggerIntEvent(Event.TaskComplete, task.id);
				}
				else
				{
					MMEventManager.TriggerObjEvent(Event.TaskChangeState, obj);
				}
			}
		}

		/// <summary>
		/// Linear search of the unlocked levels. It needs LoadFromJSON to have set _unchainLevels.
		/// </summary>
		public bool hasLevel(int id)
		{
			for(int i=0; i<unchainLevels.Count; ++i)
			{
				if(unchainLevels[i] == id)
				{
					return true;
				}
			}
			
			return false;
		}
		
		public List<int> unchainLevels
		{
			get{
				return _unchainLevels;
			}
		}

		public List<TaskObj> tasks
		{
			get
			{
				return _tasks;
			}
		}

		public List<AchievementObj> achievements
		{
			get{
				return _achievements;
			}
		}

		public int technologyLevel 
		{
			set{
				_technologyLevel = value;
			}
			get{
				return _technologyLevel;
			}
		}
		
		/// <summary>
		/// Fields read with int.Parse (gold, treasure, currentPetId, taskCount,
		/// levelUpSpeciesCount) must be present and numeric, or parsing throws. Fields read with
		/// AsInt are more lenient.
		/// </summary>
		public void LoadFromJSON(JSONNode jnode)
		{
            uid = jnode["uid"];
            pid = jnode["id"];
            name = jnode["name"];
			rideSpeciesId = jnode["rideSpeciesId"].AsInt;
			levelGuide = jnode["levelGuide"].AsInt;
			gold = int.Parse(jnode["gold"]);
			treasure = int.Parse(jnode["treasure"]);
			currentPetId = int.Parse(jnode["currentPetId"]);
			taskCompleletCount = int.Parse(jnode["taskCount"]);
			levelUpSpeciesCount = int.Parse(jnode["levelUpSpeciesCount"]);
			if(jnode["technologyLevel"] != null)
				_technologyLevel = int.Parse(jnode["technologyLevel"]);
			
			// Clearing means the loaded list replaces the owned animals instead of adding to them.
			_animalMap.Clear ();
			JSONArray aniArray = jnode["aniId"] as JSONArray;
			if(aniArray != null && aniArray.Count>0)
			{
				for(int i=0; i<aniArray.Count; ++i)
				{
					addAnimal (aniArray[i].AsInt);
				}
			}

			//设置已借用宠物预制体及模型
			JSONArray petIdArray = jnode["petId"] as JSONArray;
			// The pet array is reallocated only when the JSON array is non-empty; otherwise the
			// previous array is kept. index always equals i here.
			if (petIdArray != null && petIdArray.Count>0) {
				petId = new int[petIdArray.Count];
				int index = 0;
				for(int i=0; i<petIdArray.Count; ++i)
				{
					AddPet (index++, petIdArray[i].AsInt);
				}
			}
			
			// Always a new list, empty when the key is missing, so hasLevel works after any load.
			_unchainLevels = new List<int>();
			JSONArray ucArray = jnode["unchainLevels"] as JSONArray;
			if(ucArray!=null){
				for(int i=0; i<ucArray.Count; ++i)
				{
					this._unchainLevels.Add(ucArray[i].AsInt);
				}
			}
			_species = new List<SpeciesObj>(); 
			JSONArray sjn = jnode["species"] as JSONArray;
			if(sjn!=null)
			{
				for(int i=0; i<sjn.Count; ++i)
				{
					SpeciesObj jsonObj = new SpeciesObj();
					jsonObj.id = sjn[i]["cid"].AsInt;
					jsonObj.level = sjn[i]["level"].AsInt;
					_species.Add(jsonObj);
				}
			}
			// New TaskObj instances replace the old ones, so references held elsewhere no longer
			// see updates.
			_tasks = new List<TaskObj>();
			JSONArray tjn = jnode["tasks"] as JSONArray;
			if(tjn!=null)
			{
				for(int i=0; i<tjn.Count; ++i)
				{
					TaskObj jsonObj = new TaskObj();
					jsonObj.taskID = tjn[i]["cid"].AsInt;
					jsonObj.data = tjn[i]["data"].AsInt;
					jsonObj.leftTime = tjn[i]["leftTime"].AsInt;
					jsonObj.acceptTime = tjn[i]["acceptTime"].AsLong;
					_tasks.Add(jsonObj);
				}
			}
			_achievements = new List<AchievementObj>();
			JSONArray ajn = jnode["achievements"] as JSONArray;
			if(ajn!=null)
			{
				for(int i=0; i<ajn.Count; ++i)
				{
					AchievementObj jsonObj = new AchievementObj();
					jsonObj.achievementID = ajn[i]["cid"].AsInt;
					jsonObj.data = ajn[i]["data"].AsInt;
					jsonObj.isComplete = ajn[i]["isComplete"].AsBool;
					_achievements.Add(jsonObj);
				}
			}
			
			//宝箱
			JSONNode jn = jnode["prizeBox"];
			// The prize box is replaced only when the node exists; otherwise the previous box
			// stays.
			if(jn!=null)
			{
				_prizeBox = new PrizeBoxObj();
				_prizeBox.isOpen = jn["isOpen"].AsBool;
				_prizeBox.leftTime = jn["leftTime"].AsInt;
			}
			
			//关卡任务
			JSONNode jnlevelOfTask = jnode["levelOfTask"];
			if(jnlevelOfTask!=null)
			{
				_levelOfTask = new LevelOfTaskObj();
				_levelOfTask.taskID = jnlevelOfTask["cid"].AsInt;
				_levelOfTask.data = jnlevelOfTask["data"].AsInt;
			}
			
			//装扮信息
			if(jnode["fashion"] != null) {
				// Outfits are kept unchanged when the owned list is missing or empty; the head, body,
				// leg and vehicle fields must be numeric or int.Parse throws.
				JSONArray ownedArray = jnode["fashion"]["owers"] as JSONArray;
				if (ownedArray != null && ownedArray.Count > 0) {
					dressId = new int[ownedArray.Count];
					for (int i = 0; i < ownedArray.Count; i++) {
						dressId[i] = ownedArray[i].AsInt;
					}
				}
				
				curHeadId = int.Parse(jnode["fashion"]["head"]);
				curClothId = int.Parse(jnode["fashion"]["body"]);
				curTrouserId = int.Parse(jnode["fashion"]["leg"]);
				curBoardId = int.Parse(jnode["fashion"]["vehicle"]);
			}

			// Scores are merged in, not cleared, so maps missing from this JSON keep their earlier
			// scores.
			if (jnode ["highScore"] != null) {
				JSONClass jsonObj = jnode ["highScore"] as JSONClass;
				if(jsonObj != null){
					foreach(KeyValuePair<string, JSONNode> value in jsonObj){
						highScore[value.Key] = value.Value.AsInt;
					}
				}
			}
        }

		/// <summary>
		/// Keys are map ids as decimal strings; mapID 3 looks up "3". An unknown map returns 0.
		/// </summary>
		Dictionary<string, int> highScore = new Dictionary<string, int>();
		public int GetHighScoreByMap(int mapID){
			string id = mapID.ToString ();
			if ( highScore.ContainsKey (id) ) {
				return highScore[id];
			}
			return 0;
		}

		public void Update()
		{
		}
		
		#region 玩家信息更新
		
		/// <summary>
		/// Updates the existing level task object in place, so references to it stay valid.
		/// </summary>
		public void LoadLevelOfTaskFromJSON(JSONNode jnode)
		{
			//关卡任务
			JSONNode jnlevelOfTask = jnode["levelOfTask"];
			if(jnlevelOfTask!=null)
			{
				_levelOfTask.taskID = jnlevelOfTask["cid"].AsInt;
				_levelOfTask.data = jnlevelOfTask["data"].AsInt;
			}
		}
		
		public void LoadPrizeBoxFromJSON(JSONNode jnode)
		{
			//宝箱
			JSONNode jn = jnode["prizeBox"];
			if(jn!=null)
			{
				_prizeBox.isOpen = jn["isOpen"].AsBool;
				_prizeBox.leftTime = jn["leftTime"].AsInt;
			}
			// gold and treasure must be present and numeric here.
			this.gold = int.Parse(jnode["gold"]);
			this.treasure = int.Parse(jnode["treasure"]);
		}

		public void LoadTreasure(JSONNode jnode)
		{
			this.treasure = int.Parse(jnode["treasure"]);
		}

		public void LoadVedioPrize(JSONNode jnode)
		{
			this.treasure = int.Parse(jnode["treasure"]);
			this.vedioTimes = int.Parse(jnode["vedioTimes"]);
		}

		public void LoadVedioTimes(JSONNode jnode)
		{
			this.vedioTimes = int.Parse(jnode["vedioTimes"]);
		}

		public void LoadMail(JSONNode jnode)
		{
			// Each currency is updated only when its key is present.
			if (jnode["treasure"] != null) {
				treasure = int.Parse (jnode ["treasure"]);
			}
			if (jnode ["gold"] != null) {
				gold = int.Parse (jnode ["gold"]);
			}
		}
		
		public void LoadAchievementFromJSON(JSONNode jnode)
		{
			//成就任务
			JSONArray ajn = jnode["achievements"] as JSONArray;
			// Assumes _achievements already holds at least as many entries as the array. Entries
			// are overwritten by position, not matched by cid.
			if(ajn!=null)
			{
				for(int i=0; i<ajn.Count; ++i)
				{
					_achievements[i].achievementID = ajn[i]["cid"].AsInt;
					_achievements[i].data = ajn[i]["data"].AsInt;
					_achievements[i].isComplete = ajn[i]["isComplete"].AsBool;
				}
			}
			
			this.gold = int.Parse(jnode["gold"]);
			this.treasure = int.Parse(jnode["treasure"]);
		}
		
		public void LoadTaskFromJSON(JSONNode jnode)
		{
			//资源任务
			JSONArray tnode = jnode["tasks"] as JSONArray;
			if(tnode!=null)
			{
				for(int i=0; i<tnode.Count; ++i)
				{
					// Tasks are overwritten by position, so _tasks must hold at least tnode.Count
					// entries.
					TaskObj jsonObj = this._tasks[i];
					jsonObj.taskID = tnode[i]["cid"].AsInt;
					jsonObj.data = tnode[i]["data"].AsInt;
					jsonObj.leftTime = tnode[i]["leftTime"].AsInt;
					jsonObj.acceptTime = tnode[i]["acceptTime"].AsLong;
				}
			}
			
			this.gold = int.Parse(jnode["gold"]);
			this.treasure = int.Parse(jnode["treasure"]);
			
			// taskCount is optional here, although LoadFromJSON requires it.
			if(jnode["taskCount"] != null)
				this.taskCompleletCount = int.Parse(jnode["taskCount"]);
			
			//关卡任务
			LoadLevelOfTaskFromJSON (jnode);
		}
		
		public void LoadFashionFromJSON(JSONNode jnode)
		{
			this.gold = int.Parse(jnode["gold"]);
			this.treasure = int.Parse(jnode["treasure"]);
			
			//装扮信息
			if(jnode["fashion"]!=null)
			{
				JSONArray ownedArray = jnode["fashion"]["owers"] as JSONArray;
				if(ownedArray != null && ownedArray.Count > 0)
				{
					this.dressId = new int[ownedArray.Count];
					for(int i=0; i<ownedArray.Count; ++i)
					{
						this.dressId[i] = ownedArray[i].AsInt;
					}
				}
				
				
				this.curHeadId = int.Parse(jnode["fashion"]["head"]);
				this.curClothId = int.Parse(jnode["fashion"]["body"]);
				this.curTrouserId = int.Parse(jnode["fashion"]["leg"]);
				this.curBoardId = int.Parse(jnode["fashion"]["vehicle"]);
			}
		}
		
		public void LoadSpeciesFromJSON(JSONNode jnode)
		{
			this.rideSpeciesId = jnode["rideSpeciesId"].AsInt;
		}

		public void LoadLevelGuideFromJSON(JSONNode jnode) {
			this.levelGuide = jnode["levelGuide"].AsInt;
		}

		public void LoadExcGoldForJSON(JSONNode jnode)
		{
			this.gold = int.Parse(jnode["gold"]);
			this.treasure = int.Parse(jnode["treasure"]);
		}
		
		public void LoadNameFromJSON(JSONNode jnode)
		{
			this.name = jnode["name"];
		}
		
		/// <summary>
		/// 记录已借到的宠物
		/// </summary>
		private void AddPet(int index, int id)
		{
			// index must be less than the length of petId.
			petId [index] = id;
		}
		
		/// <summary>
		/// 池获取当前的宠物信息
		/// </summary>
		/// <returns>The cur pet I.</returns>
		public int getCurPetID()
		{
			return currentPetId;
		}
		
		/// <summary>
		/// 池获取当前的宠物信息
		/// </summary>
		/// <returns>The pet array.</returns>
		public int[] getPetArray()
		{
			// May be null if no pets were loaded.
			return petId;
		}
		
		#endregion
				
		/// <summary>
		/// 取玩家物种
		/// </summary>
		/// <returns>The species list.</returns>
		public List<SpeciesObj> GetSpeciesObjList()
		{
			return _species;
		}
		
		/// <summary>
		/// 取玩家物种等级
		/// </summary>
		/// <returns>The species object.</returns>
		public SpeciesObj GetSpeciesObj(int id)
		{
			// Returns null when the player has no species with that id.
			SpeciesObj obj = null;
			for(int i=0;i<_species.Count;i++)
			{
				if(_species[i].id == id)
				{
					obj = _species[i];
					break;
				}
			}
			return obj;
		}
		
		
		#region 装扮信息
		/// <summary>
		/// Owned outfit ids; null until a non-empty owned list is loaded.
		/// </summary>
		private int[] dressId;
		
		private int curHeadId;
		private int curClothId;
		private int curTrouserId;
		private int curBoardId;
		
		//取当前装备的头饰
		public int GetCurHeadDress()
		{
			return curHeadId;
		}
		
		//取当前装备的衣服
		public int GetCurClothDress()
		{
			return curClothId;
		}
		
		//取当前装备的裤子
		public int GetCurTrouserDress()
		{
			return curTrouserId;
		}
		
		//取当前装备的座垫
		public int GetCurBoardDress()
		{
			return curBoardId;
		}
		
		/// <summary>
		/// 判定玩家是否拥有某件装扮物品
		/// </summary>
		/// <returns><c>true</c> if this instance get dress identifier exist the specified id; otherwise, <c>false</c>.</returns>
		/// <param name="id">Identifier.</param>
		public bool GetDressIdExist(int id)
		{
			// Returns false when nothing has been loaded or the list is empty.
			if (dressId != null && dressId.Length > 0) {
				for (int i = 0; i < dressId.Length; i++) {
					if (dressId[i] == id) {
						return true;
					}
				}
			}
            return false;
		}


		public List<SpeciesObj> getSpeciesByMap(int map)
		{
			List<SpeciesObj> list = new List<SpeciesObj>();
			for(int i=0;i<this._species.Count;i++)
			{
				SpeciesObj obj = this._species[i];
				// Expects ConfigManager to return data for every owned species id.
				SpeciesData data = PersistentSingleton<ConfigManager>.Instance.getSpeciesData(obj.id);
				if(data.mapID == map)
				{
					list.Add(obj);
				}
			}
			return list;
		}

		public int getSpeciesLevelByMap(int map)
		{
			int level = 0;
			for(int i=0;i<this._species.Count;i++)
			{
				SpeciesObj obj = this._species[i];
				SpeciesData data = PersistentSingleton<ConfigManager>.Instance.getSpeciesData(obj.id);
				if(data.mapID == map)
				{
					// Counts levels above the first. Example: two species on the map at levels 1
					// and 4 give 0 + 3 = 3.
					level += obj.level-1;
				}
			}
			return level;
		}
		#endregion

		public bool GetLevelGuideComplete() {
			bool complete = false;
			// A levelGuide of 0 counts as not complete. Otherwise the result is true only when the
			// configured guide step is marked endGuide.
			if (this.levelGuide != 0) {
				GuideData guide = PersistentSingleton<ConfigManager>.Instance.getGuideData (this.levelGuide);
				if (guide != null && guide.endGuide) {
					complete = true;
				}
			}
			return complete;
		}

		public bool GetHaveSpecies(int id)
		{
			bool has = false;
			if (this.animalMap != null && this.animalMap.Count > 0) {
				foreach (KeyValuePair<int, AnimalData> e in this.animalMap) {
					// Looks up config data by the map key rather than using the stored value. It
					// stops at the first animal of the species.
					AnimalData s = PersistentSingleton<ConfigManager>.Instance.getAnimalData (e.Key);				
					if (s != null && s.speciesID == id) {
						has = true;
						break;
					}
				}
			}
			return has;
		}
		
		public List<AnimalData> GetAnimalDatasBySpecies(int id)
		{
			List<AnimalData> list = new List<AnimalData>();
			if (this.animalMap != null && this.animalMap.Count > 0) {
				foreach (KeyValuePair<int, AnimalData> e in this.animalMap) {
					// Reads the stored AnimalData values and skips null entries.
					if(e.Value!=null && e.Value.speciesID == id)
					{
						list.Add(e.Value);
					}
				}
			}
			return list;
		}
	}
}
