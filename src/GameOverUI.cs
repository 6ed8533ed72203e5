/*
 * Drives a Unity game-over screen that shows end-of-run distance, gold, animals and cages as rows
 * of digit images counting up from zero. It also reveals completed-task rewards one by one and
 * offers restart, home, photo-save and animal-upgrade tip buttons. open receives a boxed object
 * array and drives everything: it fills the counters, switches button sets on the flag at index 4,
 * schedules task items and picks a species to suggest. Every exit button ends in onHome, which
 * hides the buttons, restores time scale and sends task, achievement and exit-level messages
 * through NetManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

namespace NORDEREN
{
    public class GameOverUI : BaseUI
    {
        public Button restartBtn_guild;
        public Button restartBtn;
        public Button homeBtn;
        public float GoldSoundCount = 8;
        public float GoldSoundInterval = 0.18f;
        public AudioSource scoreAudio;
        public Image DistanceUnit;
        public ImageText DistanceNum;
        public ImageText GoldCountNum;
        public ImageText CageGountNum;
        public ImageText AnimalCountNum;
        /// <summary>
        /// Per-counter digit lists. Entry 0 is the scene template and later entries are clones
        /// placed one digit-width to its right; setText fills them from the right end.
        /// </summary>
        protected List<ImageText> _distanceNumMap;
        protected List<ImageText> _goldNumMap;
        protected List<ImageText> _cageNumMap;
        protected List<ImageText> _animalNumMap;
        public TaskOverItem[] taskOverItems;
        public RawImage PhotoImg;
        public GameObject Photo;
        public Button savePhotoBtn;
        public GameObject[] PhotoFrames;
        public AudioClip PhotoSound;

        public GameObject frameStartPos;
        public GameObject frameTargetPos;
        public Button OverTipBtn;
        public Text OverTipLable;
        /// <summary>
        /// Species chosen by open as the upgrade suggestion. It is reset to null on every open and
        /// handed to GameManager only when the tip button is clicked.
        /// </summary>
        SpeciesData OverTipSpData;

        protected override void OnStart()
        {
            // Both restart buttons share onRestart; which one is visible depends on the flag
            // passed to open.
            restartBtn.onClick.AddListener(onRestart);
            restartBtn_guild.onClick.AddListener(onRestart);
            homeBtn.onClick.AddListener(onHome);
            savePhotoBtn.onClick.AddListener(OnSavePhoto);
            OverTipBtn.onClick.AddListener(OverTipBtnClick);
        }

        /// <summary>
        /// Saves the capture as photo.jpg, reveals every frame, hides the save button and slides
        /// the first frame from frameStartPos to frameTargetPos over one second. Indexing
        /// PhotoFrames[0] requires at least one frame. Runs from the button or automatically from
        /// ShowSavePhotoBtn.
        /// </summary>
        private void OnSavePhoto()
        {
            PersistentSingleton<CaptureManager>.Instance.Save("photo.jpg");
            for (int i = 0;i < PhotoFrames.Length;i ++)
            {
                PhotoFrames[i].SetActive(true);
            }
            savePhotoBtn.gameObject.SetActive(false);
            PersistentSingleton<SoundManager>.Instance.PlaySound(PhotoSound, Vector3.zero, 0);
            PhotoFrames[0].transform.position = frameStartPos.transform.position;
            iTween.MoveTo(PhotoFrames[0], frameTargetPos.transform.position, 1);
            //发送截图成就
            PersistentSingleton<GameManager>.Instance.ChangeAchievementState(AchievementTargetType.PHOTP, 1);
        }

        protected void onRestart()
        {
            // The replay flag and guide restart are set before onHome, so they are already in
            // place when the exit messages are sent.
            PersistentSingleton<GameManager>.Instance.isRePlay = true;
            PersistentSingleton<GuideManager>.Instance.RestartLvGuide();

            onHome();
        }

        protected void OverTipBtnClick()
        {
            PersistentSingleton<GameManager>.Instance.SetOverTipSpeciesData(OverTipSpData);
            onHome();
        }

        /// <summary>
        /// Common exit path. Hiding all four buttons first means a second click cannot send the
        /// exit messages again.
        /// </summary>
        protected void onHome()
        {
            restartBtn.gameObject.SetActive(false);
            homeBtn.gameObject.SetActive(false);
            restartBtn_guild.gameObject.SetActive(false);
            OverTipBtn.gameObject.SetActive(false);
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            // Restores normal time flow before leaving the screen.
            Time.timeScale = 1f;
            int[] newAnimals = LevelManager.Instance.GetNewAnimals();
            // Gold is truncated toward zero when cast from LevelManager's value.
            int goldCount = (int)LevelManager.Instance.gold;
            int prizeCage = LevelManager.Instance.PrizeCage;
            print("saved animals: " + newAnimals);
            PersistentSingleton<UmManager>.Instance.FinishLevel(SingletonClass<ChangeSceneManager>.Instance.currentLevelID);
            PersistentSingleton<NetManager>.Instance.sendSubmitTaskMessage(PersistentSingleton<GameManager>.Instance.player.
                                                                           getTaskDatas(),
                                                                           PersistentSingleton<GameManager>.Instance.player.getLevelOfTaskData());
            PersistentSingleton<NetManager>.Instance.sendSubmitAchievementMessage(PersistentSingleton<GameManager>.Instance.player.getAchievementDatas());
            // The score is likewise truncated to int; the revive count is sent unchanged.
            PersistentSingleton<NetManager>.Instance.sendExitLevelMessage(newAnimals,
                                                                          goldCount,
                                                                          prizeCage,
                                                                          (int)LevelManager.Instance.score,
                                                                          LevelManager.Instance.reviveUseCount);
        }

        public void SetPhoto(Texture2D texture)
        {
            Photo.SetActive(true);
            PhotoImg.texture = texture;
        }

        public override void open(object[] obj = null)
        {
            // Expected layout: 0 distance (float), 1 gold (float), 2 animal count (int), 3 cage
            // count (int), 4 show-buttons flag (bool). These are unbox casts, so each boxed type
            // must match exactly; for example, an int at index 0 throws InvalidCastException.
            base.open(obj);//0是距离，1是金币，2是动物，3是笼子
            OverTipSpData = null;

            // Task items start hidden and only the completed ones are revealed below.
            for (int i = 0; i < taskOverItems.Length; i++)
            {
                taskOverItems[i].gameObject.SetActive(false);
            }
            setScore((float)obj[0]);
            setGold((float)obj[1]);
            setAnimal((int)obj[2]);
            setCage((int)obj[3]);


            // True shows home and restart and hides the guide restart; false shows only the guide
            // restart.
            bool isShowBtn = (bool)obj[4];
            homeBtn.gameObject.SetActive(isShowBtn);
            restartBtn.gameObject.SetActive(isShowBtn);
            restartBtn_guild.gameObject.SetActive(!isShowBtn);
            // Only the buttons just made visible get the scale animation.
            if (homeBtn.gameObject.activeSelf)
            {
                Utils.ScaleTo(homeBtn.gameObject, 0.5f);
            }
            if (restartBtn.gameObject.activeSelf)
            {
                Utils.ScaleTo(restartBtn.gameObject, 0.5f);
            }
            
            List<TaskCompleteRecord> recordList = LevelManager.Instance.GetTaskCompleteRecords();
            int showCount = 0;
            // Each record's index selects its slot in taskOverItems and must be in range. Delays
            // grow by 0.3 s per record, giving 0, 0.3 and 0.6 s for three records.
            for (int i = 0; i < recordList.Count; i++)
            {
                TaskCompleteRecord record = recordList[i];
                TaskOverItem item = taskOverItems[record.index];
                item.prize.text = record.data.goldPrize.ToString();

                StartCoroutine(ShowTaskOverItem(0.3f * showCount, record.index));
                showCount++;
            }

            // Without the regular buttons, the photo and its save button stay hidden.
            if (!isShowBtn)
            {
                savePhotoBtn.gameObject.SetActive(false);
                Photo.SetActive(false);
            }
            else
            {
                // Frames stay hidden until a save reveals them.
                for (int i = 0; i < PhotoFrames.Length; i++)
                {
                    PhotoFrames[i].SetActive(false);
                }
                savePhotoBtn.gameObject.SetActive(false);

                // With no captured texture the photo is hidden; otherwise it spins two full turns
                // over two seconds while ShowSavePhotoBtn waits.
                if (PhotoImg.texture == null)
                {
                    Photo.SetActive(false);
                }
                else
                {
                    iTween.RotateAdd(Photo, new Vector3(0, 0, 720), 2);
                    StartCoroutine(ShowSavePhotoBtn());
                }

                OverTipBtn.gameObject.SetActive(false);
                //使用配置寻找一个能升级的动物
                int currentMap = PersistentSingleton<ConfigManager>.Instance.getMapByLevel
                  (SingletonClass<ChangeSceneManager>.Instance.currentLevelID);
                // The upgrade tip is only searched when the level maps to a positive map id.
                if (currentMap > 0)
                {
                    List<SpeciesObj> speciesList = PersistentSingleton<GameManager>.Instance.player.getSpeciesByMap(currentMap);
                    List<SpeciesObj> levelList = new List<SpeciesObj>();
                    int levelSum = 0;
                    // Collects the owned species of this map and sums their levels for an average.
                    for (int i = 0; i < speciesList.Count; i++)
                    {
                        SpeciesObj species = speciesList[i];
                        SpeciesData speciesData = PersistentSingleton<ConfigManager>.Instance.getSpeciesData(species.id);
                        if (species != null)
                        {
                            if (PersistentSingleton<GameManager>.Instance.player.GetHaveSpecies(speciesData.id))
                            {
                                levelList.Add(species);
                                levelSum += species.level;
                            }
                        }
                    }
                    if (levelList.Count > 0)
                    {
                        // Integer average: levels 2, 3 and 5 give 10 / 3 = 3, so the species at
                        // levels 2 and 3 qualify, and 5 does not.
                        int level = levelSum / levelList.Count;
                        for (int j = 0; j < levelList.Count; j++)
                        {
                            // The first qualifying species in list order below level 10 whose next
                            // upgrade the player can afford wins, and the loop stops.
                            if (levelList[j].level <= level && levelList[j].level < 10)
                            {
                                SpeciesData speciesData = PersistentSingleton<ConfigManager>.Instance.getSpeciesData(levelList[j].id);
                                // Upgrade ids are indexed by level - 1, so level 1 reads entry 0;
                                // a level of 0 would index -1.
                                AnimalLevelUpData animalLevelUpData = PersistentSingleton<ConfigManager>.Instance.
                                  getAnimalLvUpData(speciesData.animalLevelUpID[levelList[j].level - 1]);
                                if (animalLevelUpData != null && animalLevelUpData.goldCost <= PersistentSingleton<GameManager>.Instance.player.gold)
                                {
                                    // isShowBtn is always true inside this branch, so the tip
                                    // button is shown.
                                    OverTipBtn.gameObject.SetActive(isShowBtn);
                                    // A char space joined to strings becomes a string, giving
                                    // "prefix name" with both parts localized.
                                    OverTipLable.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("levelUI11") + ' ' +
                                        PersistentSingleton<LanguageManager>.Instance.getLanguage(speciesData.name);
                                    Utils.ScaleTo(OverTipBtn.gameObject, 0.5f);
                                    OverTipSpData = speciesData;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Waits 1.5 s, during the photo spin. It then offers the save button if photo.jpg already
        /// exists under Util.DataPath, and otherwise saves at once.
        /// </summary>
        IEnumerator ShowSavePhotoBtn()
        {
            yield return new WaitForSeconds(1.5f);
            if (System.IO.File.Exists(Util.DataPath + "photo.jpg"))
            {
                savePhotoBtn.gameObject.SetActive(true);
            }
            else
            {
                OnSavePhoto();
            }
        }

        /// <summary>
        /// Reveals one task item after its stagger delay, with a scale animation and the reward
        /// sound.
        /// </summary>
        IEnumerator ShowTaskOverItem(float time, int index)
        {
            yield return new WaitForSeconds(time);
            taskOverItems[index].gameObject.SetActive(true);
            Utils.ScaleTo(taskOverItems[index].gameObject, 0.5f);
            PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound();
        }

        /// <summary>
        /// Only the distance counter passes true, so its finish stops scoreAudio.
        /// </summary>
        public void setScore(float value)
        {
            InitDistanceNumList(value);
            StartCoroutine(addScoreCor(value, _distanceNumMap, true));
        }

        /// <summary>
        /// Centers the digits plus unit image on the template's parent. With digit width 40, three
        /// digits and a 60-wide unit, fullx = 180 and the first digit sits at (40 - 180) / 2 = -70.
        /// The other digits go at -30 and 10, and the unit at 10 + 60 = 70.
        /// </summary>
        private void InitDistanceNumList(float value)
        {
            _distanceNumMap = new List<ImageText>();
            if (DistanceNum != null)
            {
                int intValue = (int)value;
                // Digit count comes from the truncated integer, so 0 gives one digit and 12.9
                // gives two.
                int digitCount = intValue.ToString().Length;
                float offsetx = DistanceNum.GetComponent<RectTransform>().sizeDelta.x;
                float unitx = DistanceUnit.GetComponent<RectTransform>().sizeDelta.x;
                float fullx = offsetx * digitCount + unitx;
                //modify position
                Vector3 pos = DistanceNum.transform.localPosition;
                pos.x = (offsetx - fullx) * 0.5f;
                DistanceNum.transform.localPosition = pos;
                _distanceNumMap.Add(DistanceNum);
                for (int i = 1; i < digitCount; i++)
                {
                    GameObject go = GameObject.Instantiate(DistanceNum.gameObject, DistanceNum.transform.parent);
                    ImageText im = go.GetComponent<ImageText>();
                    go.transform.localPosition = _distanceNumMap[i - 1].transform.localPosition + Vector3.right * offsetx;
                    _distanceNumMap.Add(im);
                    // Only the rightmost clone starts visible; setText activates the others as the
                    // count grows.
                    if (i != digitCount - 1)
                    {
                        go.SetActive(false);
                    }
                }
                // With several digits the template is hidden as well, so a single low digit shows
                // at the right end.
                if (_distanceNumMap.Count > 1)
                {
                    DistanceNum.gameObject.SetActive(false);
                }

                // The unit is placed one unit-width right of the last digit.
                DistanceUnit.transform.localPosition = new Vector3
                    (_distanceNumMap[_distanceNumMap.Count - 1].transform.localPosition.x + unitx,
                    DistanceUnit.transform.localPosition.y, 0);
            }
        }
        /// <summary>
        /// Same digit layout as distance but without centering or a unit image, so the row grows
        /// rightward from the template's position.
        /// </summary>
        private void InitGoldNumList(float value)
        {
            _goldNumMap = new List<ImageText>();
            if (GoldCountNum != null)
            {
                int intValue = (int)value;
                int digitCount = intValue.ToString().Length;
                float offsetx = GoldCountNum.GetComponent<RectTransform>().sizeDelta.x;
                _goldNumMap.Add(GoldCountNum);
                for (int i = 1; i < digitCount; i++)
                {
                    GameObject go = GameObject.Instantiate(GoldCountNum.gameObject, GoldCountNum.transform.parent);
                    ImageText im = go.GetComponent<ImageText>();
                    go.transform.localPosition = _goldNumMap[i - 1].transform.localPosition + Vector3.right * offsetx;
                    _goldNumMap.Add(im);
                    if (i != digitCount - 1)
                    {
                        go.SetActive(false);
                    }
                }
                if (_goldNumMap.Count > 1)
                {
                    GoldCountNum.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Cage counter layout, identical in rule to the gold one.
        /// </summary>
        private void InitCageNumList(float value)
        {
            _cageNumMap = new List<ImageText>();
            if (CageGountNum != null)
            {
                int intValue = (int)value;
                int digitCount = intValue.ToString().Length;
                float offsetx = CageGountNum.GetComponent<RectTransform>().sizeDelta.x;
                _cageNumMap.Add(CageGountNum);
                for (int i = 1; i < digitCount; i++)
                {
                    GameObject go = GameObject.Instantiate(CageGountNum.gameObject, CageGountNum.transform.parent);
                    ImageText im = go.GetComponent<ImageText>();
                    go.transform.localPosition = _cageNumMap[i - 1].transform.localPosition + Vector3.right * offsetx;
                    _cageNumMap.Add(im);
                    if (i != digitCount - 1)
                    {
                        go.SetActive(false);
                    }
                }
                if (_cageNumMap.Count > 1)
                {
                    CageGountNum.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Animal counter layout, identical in rule to the gold one.
        /// </summary>
        private void InitAnimalNumList(float value)
        {
            _animalNumMap = new List<ImageText>();
            if (AnimalCountNum != null)
            {
                int intValue = (int)value;
                int digitCount = intValue.ToString().Length;
                float offsetx = AnimalCountNum.GetComponent<RectTransform>().sizeDelta.x;
                _animalNumMap.Add(AnimalCountNum);
                for (int i = 1; i < digitCount; i++)
                {
                    GameObject go = GameObject.Instantiate(AnimalCountNum.gameObject, AnimalCountNum.transform.parent);
                    ImageText im = go.GetComponent<ImageText>();
                    go.transform.localPosition = _animalNumMap[i - 1].transform.localPosition + Vector3.right * offsetx;
                    _animalNumMap.Add(im);
                    if (i != digitCount - 1)
                    {
                        go.SetActive(false);
                    }
                }
                if (_animalNumMap.Count > 1)
                {
                    AnimalCountNum.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Counts from 0 to maxValue in steps of maxValue / 120, one per frame, clamping the last
        /// step. For 300 that is 2.5 per frame, shown truncated as 2, 5, 7 and so on up to 300. If
        /// maxValue is 0 or negative the loop never runs and the digits are never set.
        /// </summary>
        protected IEnumerator addScoreCor(float maxValue, List<ImageText> texts, bool sound = false)
        {
            float value = 0f;
            float totalFrame = 120;

            float addPreFrame = maxValue / totalFrame;
            while(value < maxValue)
            {
                yield return new WaitForEndOfFrame();
                value += addPreFrame;
                if(value > maxValue)
                {
                    value = maxValue;
                }
                setText(texts, (int)value);
            }

            // Gold starts scoreAudio without stopping it, so the sound ends when the distance
            // count finishes.
            if(sound && scoreAudio)
            {
                scoreAudio.Stop();
            }
        }

        /// <summary>
        /// Does nothing while AdmobManager reports a video playing. Otherwise it restarts the
        /// source, applies the SFX volume and randomizes pitch only for a nonzero offset.
        /// </summary>
        private void PlaySound(AudioSource source, float pitchOffset)
        {
            if (PersistentSingleton<AdmobManager>.Instance.isPlayingVedio)
            {
                return;
            }
            if (source)
            {
                source.Stop();
                source.Play();
                source.volume = PersistentSingleton<SoundManager>.Instance.GetSfxVolume();
                if(pitchOffset != 0)
                {
                    source.pitch = PersistentSingleton<SoundManager>.Instance.GetRandomPitch(pitchOffset);
                }
            }
        }

        /// <summary>
        /// Starts the counting sound with offset 0, so its pitch is left as is.
        /// </summary>
        public void setGold(float value)
        {
            InitGoldNumList(value);
            PlaySound(scoreAudio, 0);
            StartCoroutine(addScoreCor(value, _goldNumMap));
        }

        public void setCage(int num)
        {
            InitCageNumList(num);
            StartCoroutine(addScoreCor(num, _cageNumMap));
        }

        public void setAnimal(int num)
        {
            InitAnimalNumList(num);
            StartCoroutine(addScoreCor(num, _animalNumMap));
        }

        /// <summary>
        /// Right-aligns the number: string and list are walked from their ends together until
        /// either runs out. With three slots and 45, slot 2 shows 5, slot 1 shows 4 and slot 0 is
        /// untouched.
        /// </summary>
        void setText(List<ImageText> vImgTexts, int vNum)
        {
            if (vImgTexts != null && vImgTexts.Count > 0)
            {
                string strNum = vNum.ToString();
                for (int i = strNum.Length - 1, j = vImgTexts.Count - 1; i >= 0 && j >= 0; i--, j--)
                {
                    // Parses one digit character; a minus sign would fail to parse here.
                    int iNum = int.Parse(strNum[i].ToString());
                    vImgTexts[j].gameObject.SetActive(true);
                    vImgTexts[j].SetCharacter(iNum);
                }
            }
        }

        void Update()
        {

        }

        /// <summary>
        /// Fixed name by which the base UI identifies this screen.
        /// </summary>
        public override string UIName
        {
            get
            {
                return "GameOverUI";
            }
        }
    }
}
