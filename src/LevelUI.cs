/*
 * In-level HUD. It shows score and gold as image digits, queues task-complete and common tips
 * shown about two seconds apart, and shows a short task-progress label. It also animates gold
 * counting up, spawns stopwatches and flies a cage icon to the HUD. Update drives all timers. open
 * and close pair the gold-event listener, which calls AddGold.
 */
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
    public class LevelUI : BaseUI
    {
        public Button PauseBtn;
        public Text ScoreText;
        public Text ScoreAddText;
        public Text GoldText;
        public RectTransform GoldNode;
        public Text GoldAddText;

        public Image skillCD;
        public RectTransform TimeNode;
        public GameObject StopWatch;
        public RectTransform ExtraTipNode;
        /// <summary>
        /// Tracks spawned stopwatches. RemoveStopWatch only drops entries and does not destroy
        /// them.
        /// </summary>
        protected List<StopWatch> StopWatchList;

        public TaskTipItem taskTipItem;
        public CommonTipItem commonTipItem;
        public GameObject goldTexts;
        public GameObject scoreTexts;
        protected ImageTextArray goldTextArray;
        protected ImageTextArray scoreTextArray;

        [Header("Cage")]
        [Space(10)]
        public Sprite CageSprite_Wood;
        public Image CageImg;

        public GameObject taskTipProgressItem;
        public Text taskTipLable;

        public GameObject isrecordObj;

        protected override void OnStart()
        {
            this.ScoreAddText.gameObject.SetActive(false);
            this.GoldAddText.gameObject.SetActive(false);
            this.taskTipProgressItem.SetActive(false);
            taskTips.Clear();
            commonTips.Clear();

            this.goldTextArray = new ImageTextArray(goldTexts);
            this.scoreTextArray = new ImageTextArray(scoreTexts);
            PauseBtn.onClick.AddListener(OnPauseBtnClick);
        }

        void OnPauseBtnClick()
        {
            LevelManager.Instance.Pause();
        }

        private List<TaskData> taskTips = new List<TaskData>();
        private float showTipTime = 2;

        private List<string> commonTips = new List<string>();
        private float showCommonTipTime = 2;
        /// <summary>
        /// The scale-in plays only when the label is not already showing. Each call restarts the
        /// one-second display timer that Update counts down.
        /// </summary>
        public void SetTaskProgress(string p)
        {
            if (taskTipProgressShowTime <= 0)
            {
                Utils.ScaleTo(taskTipProgressItem, 0.5f);
            }

            taskTipProgressShowTime = 1;
            this.taskTipProgressItem.SetActive(true);
            this.taskTipLable.text = p;
        }

        private float taskTipProgressShowTime = 1;

        private float totalTime = 1;
        /// <summary>
        /// When the queue goes from empty to one item, the timer is set to 0.1 so Update shows the
        /// tip almost at once. Further tips wait for the two-second reset after each shown tip.
        /// </summary>
        public void CompleteTask(TaskData task)
        {
            taskTips.Add(task);

            if (taskTips.Count == 1)
            {
                showTipTime = 0.1f;
            }
        }

        /// <summary>
        /// Removes the shown tip from the queue, and hides the item when the queue is empty.
        /// </summary>
        public void ShowNextTaskTip()
        {
            if (taskTips.Count > 0)
            {
                this.taskTipItem.gameObject.SetActive(true);
                Utils.ScaleTo(this.taskTipItem.gameObject, new Vector3(0, 1, 1), new Vector3(1, 1, 1), 0.5f);
                this.taskTipItem.setData(taskTips[0]);
                taskTips.RemoveAt(0);
                PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound();
            }
            else
            {

                this.taskTipItem.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 小录制显示
        /// </summary>
        public void ShowRecord()
        {
            if (isrecordObj)
            {
                isrecordObj.SetActive(true);
                PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound();
            }
        }

        /// <summary>
        /// ShowNextCommonTip removes the tip at once. So any tip added while the queue is empty is
        /// shown immediately and resets the two-second timer, even if another tip is still on
        /// screen.
        /// </summary>
        public void ShowCommonTip(string content)
        {
            commonTips.Add(content);
            if (commonTips.Count == 1)
            {
                this.ShowNextCommonTip();
                showCommonTipTime = 2;
            }
        }

        public void ShowNextCommonTip()
        {
            if (commonTips.Count > 0)
            {
                this.commonTipItem.gameObject.SetActive(true);
                Utils.ScaleTo(this.commonTipItem.gameObject, new Vector3(0, 1, 1), new Vector3(1, 1, 1), 0.5f);
                this.commonTipItem.setData(commonTips[0]);
                commonTips.RemoveAt(0);
                PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound();
            }
            else
            {

                this.commonTipItem.gameObject.SetActive(false);
            }
        }


        public virtual void RefreshPoints()
        {
            if (this.scoreTextArray == null) return;

            int score = (int)LevelManager.Instance.score;
            this.scoreTextArray.SetNum(score);
        }

        public virtual void RefreshGold()
        {
            if (this.goldTextArray == null) return;

            int gold = (int)LevelManager.Instance.gold;
            this.goldTextArray.SetNum(gold);
        }

        public void setScoreAdd(int score)
        {
            StartCoroutine(setScoreAddCo(score));
        }

        public void setGoldAdd(int value)
        {
            if (value > 0)
            {
                StartCoroutine(setGoldAddCo(value));
            }
        }

        IEnumerator setGoldAddCo(int value)
        {
            this.GoldAddText.text = "+ " + value;
            this.GoldAddText.gameObject.SetActive(true);

            yield return new WaitForSeconds(0.3f);
            this.GoldAddText.gameObject.SetActive(false);
        }

        IEnumerator setScoreAddCo(int score)
        {
            this.ScoreAddText.text = "+ " + score;
            this.ScoreAddText.gameObject.SetActive(true);

            yield return new WaitForSeconds(0.3f);
            this.ScoreAddText.gameObject.SetActive(false);
        }

        void Update()
        {
            // When this timer expires it is always reset to 2, so Update calls ShowNextTaskTip
            // every two seconds. When nothing is queued, that call hides the tip item.
            if (this.showTipTime > 0)
            {
                this.showTipTime -= Time.deltaTime;
                if (this.showTipTime <= 0)
                {
                    this.ShowNextTaskTip();
                    this.showTipTime = 2;
                }
            }

            if (this.showCommonTipTime > 0)
            {
                this.showCommonTipTime -= Time.deltaTime;
                if (this.showCommonTipTime <= 0)
                {
                    this.ShowNextCommonTip();
                    this.showCommonTipTime = 2;
                }
            }

            if (this.taskTipProgressShowTime > 0)
            {
                this.taskTipProgressShowTime -= Time.deltaTime;
                if (this.taskTipProgressShowTime <= 0)
                {
                    this.taskTipProgressItem.SetActive(false);
                    this.taskTipProgressShowTime = 0;
                }
            }

            // Counts gold up over totalTime seconds. For example, with lastGold 100, targetGold
            // 200 and 0.5 seconds elapsed, it shows 150. When time is up it shows the target
            // exactly.
            if (isAdd)
            {
                if (currentAddTime < totalTime)
                {
                    currentAddTime += Time.deltaTime;
                    float relTime = currentAddTime / totalTime;
                    this.goldTextArray.SetNum((int)Mathf.Lerp(lastGold, targetGold, relTime));
                }
                else
                {
                    this.goldTextArray.SetNum(targetGold);
                    lastGold = targetGold;
                    isAdd = false;
                }
            }
        }

        private int targetGold;
        private int lastGold;
        private float currentAddTime;
        private bool isAdd = false;
        /// <summary>
        /// The listener added here is removed in close. Without that removal, the UI would keep
        /// reacting to gold events after closing.
        /// </summary>
        public override void open(object[] obj = null)
        {
            base.open(obj);
            MMEventManager.StartListeningIntEvent(Event.LevelAddGold, AddGold);
        }

        /// <summary>
        /// Type 1 animates from the number on display to the current gold total. Any other type
        /// sets the total at once and stops nothing already running.
        /// </summary>
        void AddGold(int type = 0)
        {
            this.targetGold = (int)LevelManager.Instance.gold;
            if (type == 1)//累积变动
            {
                isAdd = true;
                lastGold = this.goldTextArray.GetNum();
                currentAddTime = 0;
            }
            else
            {
                lastGold = this.targetGold;
                currentAddTime = 0;
                this.goldTextArray.SetNum(this.targetGold);
            }
        }

        public override void close()
        {
            base.close();
            MMEventManager.StopListeningIntEvent(Event.LevelAddGold, AddGold);
        }

        public override string UIName
        {
            get
            {
                return "LevelUI";
            }
        }

        /// <summary>
        /// Creates a copy under TimeNode. It returns null when the prefab or the node is missing,
        /// or when the copy has no StopWatch component.
        /// </summary>
        public StopWatch AddStopWatch(RideableAnimal vTrans, float vTime = 3)
        {
            StopWatch sw = null;
            if (this.StopWatch != null && this.TimeNode != null)
            {
                GameObject obj = GameObject.Instantiate(this.StopWatch, this.TimeNode);

                if (this.StopWatchList == null)
                {
                    this.StopWatchList = new List<StopWatch>();
                }
                sw = obj.GetComponent<StopWatch>();
                if (sw != null)
                {
                    sw.SetParam(vTrans, vTime);
                    sw.SetActive(true);

                    this.StopWatchList.Add(sw);
                }
            }
            return sw;
        }

        public void RemoveStopWatch(StopWatch vSw)
        {
            if (this.StopWatchList != null && this.StopWatchList.Contains(vSw))
            {
                this.StopWatchList.Remove(vSw);
            }
        }



        public void AddTipItem(string content, UnityEngine.Events.UnityAction callBack = null)
        {
            TipItem.Show(content, 0.8f, callBack);
        }

        /// <summary>
        /// Asks MoveItemUI to fly the wood-cage sprite from the world position to CageImg. On
        /// arrival CageImg is tinted white. Nothing happens if MoveItemUI is not found.
        /// </summary>
        public void AddPrizeCage(Vector3 size, Vector3 worldPos, GV.CageType cageType)
        {
            MoveItemUI miUI = UIManager.Instance().getUI("MoveItemUI") as MoveItemUI;
            if (miUI != null)
            {
                miUI.AddItem(CageSprite_Wood, size, CageImg.rectTransform.sizeDelta, worldPos, CageImg.transform.position, () =>
                {
                    CageImg.color = Color.white;
                });
            }
        }
    }
}
