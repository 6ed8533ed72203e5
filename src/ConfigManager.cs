/*
 * Loads the game's static data tables into memory and answers lookups by id. loadConfig takes JSON
 * text from a Configs component and parses each table, through reflection, into a dictionary keyed
 * by record id, a list in file order, or both. The getters then read those collections. Some throw
 * on a missing id, and the rest return null. A second path feeds file paths through a request
 * queue: FixedUpdate reads one file at a time from streaming assets in a coroutine, then polls for
 * the request to finish.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;
using NORDEREN;
using UnityEngine;
using System.Xml;
using SimpleJSON;
/// <summary>
/// Config manager.
/// </summary>
namespace NORDEREN
{
	public class ConfigManager : PersistentSingleton<ConfigManager>
	{
		/// <summary>
		/// If the scene holds a Configs object, loadConfig replaces this with it; otherwise the
		/// assigned value is used. Its text fields are the JSON sources for every table.
		/// </summary>
		public Configs configs;
		
		/// <summary>
		/// Each id-keyed map is filled by loadConfigJSON. Records with id 0 never enter it, and
		/// when an id repeats, the later record overwrites the earlier one.
		/// </summary>
		private Dictionary<int, AnimalData> _animalMap = new Dictionary<int, AnimalData> ();
		private Dictionary<int, AnimalLevelUpData> _animalLevelUpMap = new Dictionary<int, AnimalLevelUpData> ();
		private Dictionary<int, TechnologyData> _technologyMap = new Dictionary<int, TechnologyData> ();
		private Dictionary<int, LevelData> _levelMap = new Dictionary<int, LevelData> ();
		private Dictionary<int, SpeciesData> _speciesMap = new Dictionary<int, SpeciesData> ();
		/// <summary>
		/// Holds the species table in file order for the linear search in getSpeciesDataByAnimalID.
		/// </summary>
		private List<SpeciesData> _species = new List<SpeciesData> ();
		private Dictionary<int, AnimalWeightData> _animalWeightMap = new Dictionary<int, AnimalWeightData> ();
		private Dictionary<int, HeroData> _heroMap = new Dictionary<int, HeroData> ();
		private Dictionary<int, PetData> _petMap = new Dictionary<int, PetData> ();
		private Dictionary<int, MapData> _mapMap = new Dictionary<int, MapData> ();
		private List<MapData> _maps = new List<MapData> ();
		private Dictionary<int, ErrorCMDData> _errorMap = new Dictionary<int, ErrorCMDData> ();
		private Dictionary<int, TaskData> _taskMap = new Dictionary<int, TaskData> ();
		private Dictionary<int, DiscreteData> _discreteMap = new Dictionary<int, DiscreteData> ();
		private List<AchievementData> _achievements = new List<AchievementData> ();

		public ConfigManager ()
		{

		}


		public void loadConfig ()
		{
			// Reads the scene's Configs object first, because every loadConfigJSON call below
			// reads a text field from configs.
			Configs cfg=GameObject.FindObjectOfType(typeof(Configs)) as Configs;
			if(cfg!=null){
				configs=cfg;
			}
			// Tables loaded into both a map and a list are parsed twice, so the map and the list
			// hold separate objects for the same record. Calling loadConfig again overwrites the
			// map entries but appends duplicates to the lists.
			loadConfigJSON (_mapMap, configs.mapData);
			loadConfigJSON (_maps, configs.mapData);
			loadConfigJSON (_animalMap, configs.animalData);
			loadConfigJSON (_animalLevelUpMap, configs.animalLevelUpData);
			loadConfigJSON (_technologyMap, configs.technologyData);
			loadConfigJSON (_levelMap, configs.levelData);
			loadConfigJSON (_speciesMap, configs.speciesData);
			loadConfigJSON (_species, configs.speciesData);
			loadConfigJSON (_animalWeightMap, configs.animalWeightData);
			loadConfigJSON (_heroMap, configs.heroData);
			loadConfigJSON (_petMap, configs.petData);
			loadConfigJSON (_errorMap, configs.errorCMDData);
			loadConfigJSON (_taskMap, configs.taskData);
			loadConfigJSON (_discreteMap, configs.discreteData);
			loadConfigJSON (_achievements, configs.achievementData);
			loadConfigJSON (_characterSlotMap, configs.characterSlotData);
			loadConfigJSON (_atlasMap, configs.atlasData);
			loadConfigJSON (_atlasList, configs.atlasData);
			loadConfigJSON (_slotMap, configs.slotsData);
			loadConfigJSON (_dressItemMap, configs.dressItemData);
			loadConfigJSON (_dressItemList, configs.dressItemData);
			loadConfigJSON (_guideMap, configs.guideData);
			loadConfigJSON (_guideList, configs.guideData);
			loadConfigJSON (_maincityGuideMap, configs.maincityGuideData);
			loadConfigJSON (_maincityGuideList, configs.maincityGuideData);
			loadConfigJSON (_effectMap, configs.effectData);
			loadConfigJSON (_productsMap, configs.productsData);
			loadConfigJSON (_productsList, configs.productsData);
			loadConfigJSON (_guideTextMap, configs.guideTextData);
			loadConfigJSON (_guideImgMap, configs.guideImgData);
		}

		/// <summary>
		/// Returns the live list, not a copy, so changes made by callers are seen by every other
		/// user.
		/// </summary>
		public List<MapData> maps {
			get {
				return _maps;
			}
		}

		public List<SpeciesData> species {
			get {
				return _species;
			}
		}
		
		
		public Dictionary<int, SpeciesData> getSpeciesMap ()
		{
			return _speciesMap;
		}

		/// <summary>
		/// Indexes the map directly, so a missing id throws KeyNotFoundException rather than
		/// returning null.
		/// </summary>
		public SpeciesData getSpeciesData (int id)
		{
			return _speciesMap [id];
		}

		/// <summary>
		/// The break leaves only the inner loop, so scanning continues. If several species list the
		/// animal id, the last one in list order is returned; null means none matched.
		/// </summary>
		public SpeciesData getSpeciesDataByAnimalID (int id)
		{
			SpeciesData data = null;
			for (int i=0; i<_species.Count; i++) {
				for(int j=0;j<_species[i].animalID.Length;j++){
					if(_species[i].animalID[j]==id){
						data=_species[i];
						break;
					}
				}
			}
			return data;
		}

		public MapData getMapData (int id)
		{
			if (_mapMap.ContainsKey (id)) {
				return _mapMap [id];
			}
			return null;
		}

		public TaskData getTaskData (int id)
		{
			if (_taskMap.ContainsKey (id)) {
				return _taskMap [id];
			}
			return null;
		}

		/// <summary>
		/// Returns the data array of the record, and throws KeyNotFoundException when the id is
		/// missing.
		/// </summary>
		public int[] getDiscreteData (int id)
		{
			return _discreteMap [id].data;
		}

		public AnimalData getAnimalData (int id)
		{
			if (_animalMap.ContainsKey (id)) {
				return _animalMap [id];
			}
			// Unlike the null-returning getters, a missing animal id throws here.
			throw new Exception ("Count Found Config id = " + id);
		}
		
		/// <summary>
		/// Matches on each record's code field, not on the dictionary key, so the whole table is
		/// scanned. The matching content is passed through LanguageManager as a key to get
		/// localized text; an unmatched code yields a fallback string containing the number.
		/// </summary>
		public string getError(int code){
			foreach(KeyValuePair<int,ErrorCMDData> kv in _errorMap){
				if(kv.Value!=null && kv.Value.code==code){
					return PersistentSingleton<LanguageManager>.Instance.getLanguage(kv.Value.content);
				}
			}
			return "unknow error:"+code;
		}
		
		public Dictionary<int, AnimalData> getAnimalMap ()
		{
			return _animalMap;
		}

		public LevelData getLevelData (int id)
		{
			if (_levelMap.ContainsKey (id)) {
				return _levelMap [id];
			}
			throw new Exception ("Count Found Config id = " + id);
		}

		/// <summary>
		/// Returns the id of the first map found, while enumerating, whose levels array contains
		/// the level. For example, a map with id 3 and levels {5,6} answers 3 for level 6. The
		/// result is 0 when no map lists the level.
		/// </summary>
		public int getMapByLevel (int level)
		{
			foreach(MapData m in _mapMap.Values){
				if(m.levels !=null && m.levels.Length >0){
					for(int j=0;j<m.levels.Length;j++){
						if(m.levels[j]==level){
							return m.id;
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Scans every technology record and returns the first whose level matches, or null.
		/// </summary>
		public TechnologyData getTechnologyDataByLevel (int level)
		{
			foreach (TechnologyData t in _technologyMap.Values) {
				if (t.level == level) {
					return t;
				}
			}
			return null;
		}

		public TechnologyData getTechnologyDataById (int id)
		{
			if (_technologyMap.ContainsKey (id)) {
				return _technologyMap [id];
			}
			throw new Exception ("Count Found Config id = " + id);
		}

		public Dictionary<int, LevelData> getSceneMap ()
		{
			return _levelMap;
		}

		public List<AchievementData> getAchievements()
		{
			return _achievements;
		}
		
		/// <summary>
		/// Linear search in list order; the first achievement with the id wins.
		/// </summary>
		public AchievementData getAchievementData(int id)
		{
			for(int i=0;i<_achievements.Count;i++)
			{
				if(_achievements[i].id==id)
				{
					return _achievements[i];
				}
			}
			return null;
		}

		/// <summary>
		/// A missing id throws KeyNotFoundException.
		/// </summary>
		public AnimalWeightData getAnimalWeightData (int id)
		{
			return _animalWeightMap[id];
		}

		public PetData getPetData (int id)
		{
			PetData p = null;
			if(_petMap.ContainsKey(id)){
				p=_petMap[id];
			}
			return p;
		}

		public Dictionary<int, PetData> getPetMap ()
		{
			return _petMap;
		}

		public HeroData getHeroData (int id)
		{
			HeroData h = null;
			if(_heroMap.ContainsKey(id)){
				h=_heroMap[id];
			}
			return h;
		}
		
		public AnimalLevelUpData getAnimalLvUpData (int id)
		{
			AnimalLevelUpData a = null;
			if(_animalLevelUpMap.ContainsKey(id)){
				a=_animalLevelUpMap[id];
			}
			return a;
		}
		#region network  correspond method
		/// <summary>
		/// Requests wait in the queue until FixedUpdate dequeues them. They then sit in the sent
		/// list until ReadTxt marks them finished and GetFinishRequest removes them.
		/// </summary>
		private Queue<ConfigRequest> m_req_queue = new Queue<ConfigRequest>();
		private List<ConfigRequest> m_req_sent = new List<ConfigRequest>();
		
		
		public void AddSentRequest(ConfigRequest req){
			m_req_sent.Add(req);
		}
		/// <summary>
		/// Removes and returns the first finished request in the sent list, or null when none has
		/// finished.
		/// </summary>
		public ConfigRequest GetFinishRequest(){
			ConfigRequest req = null;
			for(int i = 0; i < m_req_sent.Count; i++)
			{
				if(m_req_sent[i].finish)
				{
					req = m_req_sent[i];
					m_req_sent.RemoveAt(i);
					break;
				}
			}
			return req;
		}
		
		/// <summary>
		/// Builds a request whose parsed records go to whichever of list and map is given. Both are
		/// typed on BasicData, so each record is created as a plain BasicData.
		/// </summary>
		public void LoadConfig(String path, List<BasicData> list = null, Dictionary<int,BasicData> map = null)
		{
			ConfigRequest config = new ConfigRequest();
			config.path = path;
			config.list = list;
			config.map = map;
		}
		
		private IEnumerator ReadTxt(ConfigRequest request)
		{
			WWW www = new WWW(Application.streamingAssetsPath + "/" + request.path);
			yield return www;
			// Only a read without error is parsed; a failed one is still marked finished. Until
			// finish is set, the request stays in the sent list and blocks new dequeues.
			if(www.isDone)
			{
				if(request.map != null && www.error == null)
					loadConfigJSON (request.map, www.text);
				if(request.list != null && www.error == null)
					loadConfigJSON (request.list, www.text);
				request.finish = true;
			}
		}
		/// <summary>
		/// Queues a request with only a path; ReadTxt parses nothing for it because both list and
		/// map are null.
		/// </summary>
		private void Load(string path){
			ConfigRequest config = new ConfigRequest();
			config.path = path;
			
			Queue(config);
		}
		
		public void Queue(ConfigRequest rs)
		{
			try
			{
				m_req_queue.Enqueue(rs);
			}
			catch(System.Exception ex)
			{
				Debug.LogError(ex.ToString());
				throw ex;
			}
		}
		
		public ConfigRequest DeQueue()
		{
			return m_req_queue.Dequeue();
		}
		
		public void HandleFinishRequest(ConfigRequest rs)
		{
			
		}
		/// <summary>
		/// Keeps at most one file read in flight. With A and B queued, A is dequeued and started
		/// first. B waits while A stays in the sent list. Once A's finish flag is set, a tick
		/// removes A, and a later tick starts B.
		/// </summary>
		void FixedUpdate()
		{
			if(m_req_queue.Count > 0 && m_req_sent.Count < 1)//请求队列大于0 而且已经发出的请求数量小于1
			{
				ConfigRequest rs = DeQueue();
				if(rs == null)
				{
					// A null entry returns early, which also skips the finished-request check for
					// this tick.
					return;
				}
				// StartCoroutine runs ReadTxt up to its first yield, which waits on the download,
				// so finish cannot be set before the request is added to the sent list.
				StartCoroutine(ReadTxt(rs));
				AddSentRequest(rs);
			}
			
			if(m_req_sent.Count > 0)
			{
				ConfigRequest rs = GetFinishRequest();
				if(rs == null)
				{
					return;
				}
				HandleFinishRequest(rs);
			}
		}
		#endregion
		
		private Dictionary<int, CharacterSlotData> _characterSlotMap = new Dictionary<int, CharacterSlotData>();
		public CharacterSlotData getCharacterSlotsData(int id){
			CharacterSlotData d=null;
			if(_characterSlotMap.ContainsKey(id)){
				d=_characterSlotMap[id];
			}
			return d;
		}
		
		private Dictionary<int, AtlasData> _atlasMap = new Dictionary<int, AtlasData>();
		private List<AtlasData> _atlasList=new List<AtlasData>();
		public AtlasData getAtlasData(int id){
			AtlasData d=null;
			if(_atlasMap.ContainsKey(id)){
				d=_atlasMap[id];
			}
			return d;
		}
		
		public List<AtlasData> getAtlasList(){
			return _atlasList;
		}
		
		private Dictionary<int, SlotData> _slotMap=new Dictionary<int, SlotData>();
		private Dictionary<int, DressItemData> _dressItemMap =new Dictionary<int, DressItemData>();
		private List<DressItemData> _dressItemList=new List<DressItemData>();
		public List<DressItemData> getDressItemList(){
			return _dressItemList;
		}
		
		public SlotData getSlotData(int id){
			SlotData d=null;
			if(_slotMap.ContainsKey(id)){
				d=_slotMap[id];
			}
			return d;
		}
		
		public DressItemData getDrawItemData(int id){
			DressItemData d=null;
			if(_dressItemMap.ContainsKey(id)){
				d=_dressItemMap[id];
			}
			return d;
		}
		
		private Dictionary<int, GuideData> _guideMap=new Dictionary<int, GuideData>();
		private List<GuideData> _guideList=new List<GuideData>();
		public GuideData getGuideData(int id){
			GuideData d=null;
			if(_guideMap.ContainsKey(id)){
				d=_guideMap[id];
			}
			return d;
		}
		
		public List<GuideData> getGuideList(){
			return _guideList;
		}
		
		private Dictionary<int, MaincityGuideData> _maincityGuideMap=new Dictionary<int, MaincityGuideData>();
		private List<MaincityGuideData> _maincityGuideList=new List<MaincityGuideData>();
		public MaincityGuideData getMainGuideData(int id){
			MaincityGuideData d=null;
			if(_maincityGuideMap.ContainsKey(id)){
				d=_maincityGuideMap[id];
			}
			return d;
		}
		
		public List<MaincityGuideData> getMainGuideList(){
			return _maincityGuideList;
		}
		
		private Dictionary<int,EffectData> _effectMap=new Dictionary<int, EffectData>();
		public EffectData getEffectData(int id){
			EffectData d=null;
			if(_effectMap.ContainsKey(id)){
				d=_effectMap[id];
			}
			return d;
		}
		
		private Dictionary<int,ProductsData> _productsMap=new Dictionary<int, ProductsData>();
		private List<ProductsData> _productsList=new List<ProductsData>();
		public ProductsData getProductsData(int id){
			ProductsData d=null;
			if(_productsMap.ContainsKey(id)){
				d=_productsMap[id];
			}
			return d;
		}
		/// <summary>
		/// Linear search over the products list in order; returns null if no ProductID matches.
		/// </summary>
		public ProductsData getProductsDataByProductID(string p_id){
			for(int i=0;i<_productsList.Count;i++){
				ProductsData d=_productsList[i];
				if(d.ProductID.Equals(p_id)){
					return d;
				}
			}
			return null;
		}
		public List<ProductsData> getProductsList(){
			return _productsList;
		}

		private Dictionary<int, GuideTextData> _guideTextMap=new Dictionary<int, GuideTextData>();
		public GuideTextData getGuideText(int id){
			GuideTextData d=null;
			if(_guideTextMap.ContainsKey(id)){
				d=_guideTextMap[id];
			}
			return d;
		}
		private Dictionary<int, GuideImgData> _guideImgMap=new Dictionary<int, GuideImgData>();
		public GuideImgData getGuideImg(int id){
			GuideImgData d=null;
			if(_guideImgMap.ContainsKey(id)){
				d=_guideImgMap[id];
			}
			return d;
		}
		/// <summary>
		/// Parses a JSON array. For each element it creates a new T and copies every public field
		/// that carries ConfigDataAttribute and is named in the node. The value is passed as a
		/// string to setAttributeValue, which does the conversion. A null map is replaced by a new
		/// one, which only the return value carries.
		/// </summary>
		private Dictionary<int, T> loadConfigJSON<T>(Dictionary<int, T> map, String json) where T : BasicData
		{
			if (map == null) {
				map = new Dictionary<int, T>();
			}
			JSONNode data=JSON.Parse(json);
			for(int i=0;i<data.Count;i++){
				JSONNode node=data[i];
				T t = (T)Activator.CreateInstance (typeof(T));
				Type type = t.GetType();
				FieldInfo[] fields = type.GetFields();
				foreach (FieldInfo field in fields)
				{
					object[] attrs = field.GetCustomAttributes(typeof(ConfigDataAttribute), false);
					// Fields without the attribute, or missing from the node, keep the defaults of
					// a freshly constructed T.
					if(attrs != null && attrs.Length >0 && node[field.Name]!=null){
						t.setAttributeValue(field.Name,(String)node[field.Name]);
					}
				}
				// A record whose id is still 0 after filling, such as one lacking an id key, is
				// dropped. A repeated id replaces the earlier entry.
				if(t.id!=0){
					map [t.id] = t;
				}
			}
			
			return map;
		}

		/// <summary>
		/// Same parsing as the dictionary overload, but records are appended in file order, so
		/// repeated ids all stay in the list.
		/// </summary>
		private List<T> loadConfigJSON<T>(List<T> list, string json) where T : BasicData
		{
			if (list == null) {
				list = new List<T>();
			}
			JSONNode data=JSON.Parse(json);
			for(int i=0;i<data.Count;i++){
				JSONNode node=data[i];
				T t = (T)Activator.CreateInstance (typeof(T));
				Type type = t.GetType();
				FieldInfo[] fields = type.GetFields();
				foreach (FieldInfo field in fields)
				{
					object[] attrs = field.GetCustomAttributes(typeof(ConfigDataAttribute), false);
					if(attrs != null && attrs.Length >0 && node[field.Name]!=null){
						t.setAttributeValue(field.Name,(String)node[field.Name]);
					}
				}
				// Records with id 0 are skipped here as well, keeping the list consistent with the
				// map built from the same text.
				if(t.id!=0){
					list.Add (t);
				}
			}
			
			return list;
		}


		/// <summary>
		/// Expects a root element named data, with one child element per record. Each grandchild's
		/// element name and inner text are passed to setAttributeValue. Unlike the JSON loaders, it
		/// keeps records with id 0 and adds to the list it is given.
		/// </summary>
		private List<T> loadConfigXML<T>(List<T> list, String xml) where T : BasicData
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			XmlNodeList nodeList = doc.SelectSingleNode("data").ChildNodes;
			// The foreach casts every child node to XmlElement, so text or comment nodes between
			// records would throw InvalidCastException.
			foreach (XmlElement element in nodeList) {
				T t = (T)Activator.CreateInstance (typeof(T));
				XmlNodeList cNodeList = element.ChildNodes;
				foreach (XmlElement cElement in cNodeList) {
					t.setAttributeValue (cElement.Name, cElement.InnerText);
				}
				list.Add (t);
			}
			return list;
		}
		
	}
}
