/*
 * Runs one map's animal depot on the main map. `init` takes a `MapData` and loads that map's
 * background and resident-area prefab. It fills the level nodes and their lock states, and it
 * shows the progress bar. `OnLevelUp` stores a new target progress and then rebuilds the
 * background in a coroutine. `Update` reads the fields that `OnLevelUp` and `setShipSign` share,
 * and uses them to ease the bar and the ship sign toward their new values over three seconds.
 * `init` must run before `getAreaByName`, `getAreaByNameRandom` or `AddAnimal`, because those read
 * the areas array that `init` assigns.
 */
using UnityEngine;
using Lean.Touch;
using System.Collections;
using System.Collections.Generic;
using sp = Spine.Unity;
using Spine;
using MoreMountains.Tools;

namespace NORDEREN
{
    // 动物们存放的地方 拥有动物们的停留区域
    public class AnimalHome
    {
        public const int Caoyuan = 1;
        public const int Conglin = 2;
        public const int Bingyuan = 3;
    }

    public class AnimalDepot : MonoBehaviour
    {

        private int _mapID;
        /// <summary>
        /// Filled only by `init` from the `ResidentArea` components under the loaded prefab. Area
        /// lookups before `init` find no array.
        /// </summary>
        [HeaderAttribute("Areas")]
        ResidentArea[] areas;//動物會發生區域

        public AnimalDepotLevelItem[] levelItems;

        public GameObject lockObj;
        public AudioClip unlockSound;
        /// <summary>
        /// The bar's current fill. It is written straight into `progressBar`'s x scale, so 0.5
        /// draws the bar at half its width.
        /// </summary>
        float progress;
        public GameObject selectObj;
        public GameObject selectBtn;
        public GameObject selectedBtn;

        public GameObject levelUpEffect;
        public GameObject changeBgEffect;
        public GameObject bg;
        public GameObject progressBar;
        public GameObject progressBar_Start;
        public GameObject shipSign;//小船的標記

        

        /// <summary>
        /// Refreshed by `init` and `OnLevelUp` from `getCurrentLevelInMap`. `isLock` treats any
        /// value of 0 or less as locked.
        /// </summary>
        private int currentLevelID;
        private Vector3 shipInitPos;

        public GameObject btnPanel;
        public ItemButton beginBtn;

        void Start()
        {
            if (levelUpEffect)
            {
                levelUpEffect.SetActive(false);
            }
            if (changeBgEffect)
            {
                changeBgEffect.SetActive(false);
            }
            // `Start` needs `shipSign` and `beginBtn` assigned, because both are dereferenced
            // without a check.
            shipInitPos = shipSign.transform.localPosition;

            beginBtn.onClick = OnBeginBtnClick;
        }

        public void ShowBtnPanel(bool value)
        {
            btnPanel.SetActive(value);
        }

        void OnBeginBtnClick(GameObject obj)
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();

            // The depot's map is stored as the selection and saved before `Sail` is called.
            PersistentSingleton<GameManager>.Instance.setup.selectMap = mapID;
            PersistentSingleton<GameManager>.Instance.setup.Save();

            MoreMountains.Tools.Singleton<ShipManager>.Instance.Sail();

            MoreMountains.Tools.Singleton<ShipManager>.Instance.beginButton.OnClickSfxAndAnim();

            btnPanel.SetActive(false);
        }


        void OnLabBtnClick(GameObject obj)
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            UIManager.Instance().open("TechnologyUI");
            btnPanel.SetActive(false);
        }

        void OnRankBtnClick(GameObject obj)
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            // Opens `RankUI` with this depot's map id as its only argument.
            UIManager.Instance().open("RankUI", new object[] { mapID });
        }


        //设置小船标记
        public void setShipSign(bool value)
        {
            shipSign.SetActive(value);
            if (value)
            {
                // The target is the level node matching the current unguided level. `Update` then
                // moves the sign from where it stands now toward that node while progress
                // animates.
                int levelID = PersistentSingleton<GameManager>.Instance.getCurrentLevelInMapUnGuide(mapID);
                shipTargetPos = GetLevelItemByID(levelID).transform.localPosition;
                shipStartPos = shipSign.transform.localPosition;
            }
        }

        /// <summary>
        /// Linear search over `levelItems`. It returns the first node whose `levelID` matches, or
        /// null.
        /// </summary>
        AnimalDepotLevelItem GetLevelItemByID(int id)
        {
            for (int i = 0; i < levelItems.Length; i++)
            {
                if (id == levelItems[i].levelID)
                {
                    return levelItems[i];
                }
            }
            return null;
        }

        public int mapID
        {
            get
            {
                return _mapID;
            }
        }

        public ResidentArea getAreaByName(string name)
        {
            for (int i = 0; i < this.areas.Length; ++i)
            {
                ResidentArea area = this.areas[i];
                if (area.gameObject.name == name)
                {
                    return area;
                }
            }
            return null;
        }

        /// <summary>
        /// Prefix match. For example, a name of "Grass" would collect areas named "Grass1" and
        /// "Grass2" and return one of them.
        /// </summary>
        public ResidentArea getAreaByNameRandom(string name)
        {
            List<ResidentArea> list = new List<ResidentArea>();
            for (int i = 0; i < this.areas.Length; ++i)
            {
                ResidentArea area = this.areas[i];
                if (area.gameObject.name.StartsWith(name))
                {
                    list.Add(area);
                }
            }
            if (list.Count == 0)
            {
                return null;
            }
            // The integer `Random.Range` excludes its upper bound, so every collected area is
            // equally likely.
            return list[Random.Range(0, list.Count)];
        }


        ///<summary>
        ///载入资源item
        ///</summary>
        public void init(MapData mapData)
        {
            // Set first, because the `mapID` property read by the calls below returns this field.
            this._mapID = mapData.id;

            //初始化进度条
            progress = PersistentSingleton<GameManager>.Instance.getCurrentMapProgress(mapID);
            // The bar's start cap appears only when some progress exists.
            progressBar_Start.SetActive(progress > 0);
            // The target equals the saved progress, but `lastProgress` and `progressTime` are
            // still 0 on a first `init`. While `selectObj` is active, `Update` therefore grows the
            // bar from empty to this value over three seconds.
            targetProgress = progress;
            progressBar.transform.localScale = new Vector3(progress, 1, 1);

            //加载背景
            int bgLevelID = PersistentSingleton<GameManager>.Instance.getCurrentLevelInMapUnGuide(this._mapID);
            // A new background is loaded only when the current unguided level id is above 0.
            // Otherwise `bg` keeps its existing reference.
            if (bgLevelID > 0)
            {
                LevelData levelData = PersistentSingleton<ConfigManager>.Instance.getLevelData(bgLevelID);

                bg = PersistentSingleton<ResManager>.Instance.Load("MainCity/AnimalDepot/BG/" +levelData.levelBG);

                bg.transform.parent = transform;
                bg.transform.localPosition = Vector3.zero;
            }

            //加载物件是否区域
            GameObject residentArea = PersistentSingleton<ResManager>.Instance.Load("MainCity/AnimalDepot/ResidentArea/" + mapData.residentArea);
            // The resident-area prefab sits at the depot's origin, so its child area bounds line
            // up with this depot.
            residentArea.transform.parent = transform;
            residentArea.transform.localPosition = Vector3.zero;
            areas = residentArea.GetComponentsInChildren<ResidentArea>();


            //更新等级节点
            for (int i = 0; i < mapData.levels.Length; i++)
			{
                // Level ids are copied by index, so scene node i takes `mapData.levels[i]`.
                levelItems[i].levelID = mapData.levels[i];
			}
            PlayerObj playerObj = PersistentSingleton<GameManager>.Instance.player;
            for (int i = 0; i < levelItems.Length; i++)
            {
                // The result of `hasLevel` goes to `setLock`, and true shows the node's
                // `unlockObj`.
                levelItems[i].setLock(playerObj.hasLevel(levelItems[i].levelID));
            }

            //更新Lock 锁
            currentLevelID = PersistentSingleton<GameManager>.Instance.getCurrentLevelInMap(this._mapID);
            if (lockObj != null)
            {
                // The lock icon shows only while `currentLevelID` is 0 or less.
                lockObj.SetActive(this.isLock());
            }
        }

        //player unlock another level
        public bool OnLevelUp()
        {
            // Returns true only when `levelUpEffect` is assigned and the saved progress rose. The
            // old target becomes `lastProgress` and the timer restarts, so `Update` eases, for
            // example, from 0.2 to 0.5.
            bool ret = false;
            lastProgress = targetProgress;
            targetProgress = PersistentSingleton<GameManager>.Instance.getCurrentMapProgress(mapID);
            progressTime = 0;
            if (levelUpEffect != null && targetProgress > lastProgress)
            {
                levelUpEffect.SetActive(true);
                if (levelUpEffect.GetComponent<Animator>())
                {
                    levelUpEffect.GetComponent<Animator>().Play("play");
                }
                ret = true;
            }

            // This `isLock` call still sees the `currentLevelID` from before this level-up, since
            // the field is refreshed only below. The unlock animation therefore plays when the
            // depot was locked and its lock icon was showing.
            if (lockObj != null && ret && isLock() && lockObj.activeSelf)
            {
                lockObj.GetComponent<Animator>().Play("unlock");
                if (unlockSound != null)
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(unlockSound, Vector3.zero);
                }
            }

            //更新Lock 锁
            currentLevelID = PersistentSingleton<GameManager>.Instance.getCurrentLevelInMap(this._mapID);

            if (ret)
            {
                PlayerObj playerObj = PersistentSingleton<GameManager>.Instance.player;
                for (int i = 0; i < levelItems.Length; i++)
                {
                    levelItems[i].setLock(playerObj.hasLevel(levelItems[i].levelID));
                }

                // Node lock states and the background are rebuilt only when progress actually
                // grew.
                StartCoroutine(OnCreateBG());
            }

            return ret;
        }

        public bool isLock()
        {
            // `currentLevelID` is 0 or less when the player has no current level on this map.
            return currentLevelID <= 0;
        }

        //耍寶秀
        IEnumerator OnCreateBG()
        {
            // The shake lasts 1.8 s, but the old background is destroyed after 0.1 s. The
            // replacement is then loaded from the current unguided level's `levelBG`.
            if (bg != null)
            {
                iTween.ShakePosition(bg, new Vector3(0.05f, 0, 0), 1.8f);
            }
            if (this.changeBgEffect != null)
            {
                this.changeBgEffect.SetActive(true);
            }

            yield return new WaitForSeconds(0.1f);

            //播放完动画后，删除原本背景，读取新背景
            if (bg != null)
            {
                Destroy(bg);
            }
            int lId = PersistentSingleton<GameManager>.Instance.getCurrentLevelInMapUnGuide(mapID);
            if (lId > 0)
            {
                LevelData levelData = PersistentSingleton<ConfigManager>.Instance.getLevelData(lId);
                bg = PersistentSingleton<ResManager>.Instance.Load("MainCity/AnimalDepot/BG/" + levelData.levelBG);
                print(levelData.levelBG);
                bg.transform.parent = transform;
                bg.transform.localPosition = Vector3.zero;
            }
            // The coroutine ends by calling `SelectMap` on the `AnimalDepotSelector` on this same
            // object, which saves this map as `setup.selectMap`.
            PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound();

            //再次选择
            GetComponent<AnimalDepotSelector>().SelectMap();
        }

        float targetProgress;
        Vector3 shipTargetPos;
        Vector3 shipStartPos;
        float lastProgress;
        float progressTime;
        /// <summary>
        /// Length in seconds of each bar and ship-sign animation started by `init` or `OnLevelUp`.
        /// </summary>
        float progressAllTime = 3f;

        void Update()
        {
            // Nothing animates while `selectObj` is inactive, and the timer pauses too. A target
            // of 0 leaves the bar untouched.
            if (progressBar != null && targetProgress > 0 && selectObj.active)
            {
                progressTime += Time.deltaTime;
                if (progressTime <= progressAllTime)
                {
                    // Example: at 1.5 s of 3, `per` is 0.5, so easing from 0.2 to 0.6 gives 0.4.
                    // The ship sign sits halfway between its start and target.
                    float per = progressTime / progressAllTime;
                    progress = Mathf.Lerp(lastProgress, targetProgress, per);
                    progressBar.transform.localScale = new Vector3(progress, 1, 1);

                    shipSign.transform.localPosition = Vector3.Lerp(shipStartPos, shipTargetPos, per);
                }
            }
        }

        ///<summary>
        ///新增生物
        ///</summary>
        public void AddAnimal(AnimalData animal)
        {
            // Spawns the animal's display prefab by name. The `Resident`'s `findAreaName` acts as
            // a prefix that picks one random matching area.
            GameObject animalNew = PersistentSingleton<ResManager>.Instance.Load("ShowAnimals/" + animal.display);
            Resident resident = animalNew.GetComponent<Resident>();
            ResidentArea area = getAreaByNameRandom(resident.findAreaName);
            if (area == null)
            {
                // When no area matches, the loaded object is left unplaced and unparented.
                return;
            }
            resident.Area = area;
            // A random point inside the area's left–right and bottom–top bounds, at z 0.
            float x = Random.Range(area.getLeft(), area.getRight());
            float y = Random.Range(area.getBottom(), area.getTop());
            animalNew.transform.position = new Vector3(x, y, 0);
            // Parenting comes after the world position is set, and Unity's parent setter keeps
            // that world position.
            animalNew.transform.parent = this.transform;
            animalNew.name = animal.display;
            // Passes the depot's own world y as the base for the animal's y-based display
            // ordering.
            animalNew.GetComponent<DisplayOrderByY>().BaseY =this.transform.position.y;
        }
    }
}
