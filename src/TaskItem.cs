/*
 * Displays one task row with two panels: an info panel for an active task (description, difficulty
 * stars, progress and a refresh button that is either free or costs treasure) and a countdown
 * panel while the slot waits, with a button to clear the wait. setData picks the panel from taskID
 * and copies the remaining time. Update then switches the refresh buttons or runs the countdown,
 * which asks the server for tasks again at zero. Clicks send update requests carrying the row's
 * index, which the owning list sets before setData.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
    public class TaskItem : MonoBehaviour
    {

        public GameObject infoPanel;
        public GameObject cdPanel;

        public Button updateBtn;
        public Button freeUpdateBtn;
        public Button goBtn;
        public Button clearCDBtn;

        public Text des;
        public Text state;
        public Text updatePrize;
        public Text clearPrize;

        private TaskObj _task;

        /// <summary>
        /// Slot position sent with each request; TaskUI sets it to the task's position in the
        /// player's task list.
        /// </summary>
        private int _index;

        //任务倒计时
        public Text cd;

        public RectTransform StarNode;

        public Slider processSlider;

        /// <summary>
        /// Remaining wait in milliseconds, kept as a double so each frame's decrement keeps its
        /// fraction.
        /// </summary>
        double _leftTime;

        // Use this for initialization
        void Start()
        {
            updateBtn.onClick.AddListener(OnUpdateBtnClick);
            freeUpdateBtn.onClick.AddListener(OnFreeUpdateBtnClick);
            clearCDBtn.onClick.AddListener(OnClearCDBtnClick);
            goBtn.onClick.AddListener(OnGOBtnClick);
        }


        private void OnUpdateBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            // The second argument picks the request kind: 0 from this refresh button, 1 from the
            // free refresh button, 2 from the clear-wait button.
            PersistentSingleton<NetManager>.Instance.sendUpdateTaskMessage(index, 0);
        }

        private void OnGOBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            UIManager.Instance().close("TaskUI");

            if (_task != null)
            {
                // The task screen closes first. The ship then sails to the map of the species to
                // save, else of the species to ride; a species with mapID 0 or less, or a task
                // with neither species, calls Sail without a map id.
                var data = PersistentSingleton<ConfigManager>.Instance.getTaskData(_task.taskID);

                if (data.saveSpecies > 0)
                {
                    //领养
                    var speciesData = PersistentSingleton<ConfigManager>.Instance.getSpeciesData(data.saveSpecies);
                    var mapID = speciesData.mapID;
                    if (mapID > 0)
                    {
                        Singleton<ShipManager>.Instance.Sail(mapID);
                    }
                    else
                    {
                        Singleton<ShipManager>.Instance.Sail();
                    }

                }
                else if (data.rideSpecies > 0)
                {
                    //骑乘
                    var speciesData = PersistentSingleton<ConfigManager>.Instance.getSpeciesData(data.rideSpecies);
                    var mapID = speciesData.mapID;
                    if (mapID > 0)
                    {
                        Singleton<ShipManager>.Instance.Sail(mapID);
                    }
                    else
                    {
                        Singleton<ShipManager>.Instance.Sail();
                    }
                }
                else
                {
                    //无具体生物
                    Singleton<ShipManager>.Instance.Sail();
                }
            }



        }

        private void OnClearCDBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            PersistentSingleton<NetManager>.Instance.sendUpdateTaskMessage(index, 2);
        }

        private void OnFreeUpdateBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            PersistentSingleton<NetManager>.Instance.sendUpdateTaskMessage(index, 1);
        }


        // Update is called once per frame
        void Update()
        {
            setUpdateBtnState();
        }
        private void setUpdateBtnState()
        {

            if (_task == null) return;

            // setData makes only one panel active. On the info panel the free and the other
            // refresh button are never shown together, following getCanFreeUpdate each frame.
            if (infoPanel.active)
            {
                var canFreeUpdate = _task.getCanFreeUpdate();
                freeUpdateBtn.gameObject.SetActive(canFreeUpdate);
                updateBtn.gameObject.SetActive(!canFreeUpdate);
            }
            else if (cdPanel.active)
            {
                setCDTime();
            }

        }


        public void setCDTime()
        {
            if (_leftTime > 0)
            {
                // For example, at 60 fps the delta is about 0.0167 s, so 16.7 ms are taken off per
                // frame; the fraction is kept.
                _leftTime -= Time.deltaTime * 1000;
                // Reaching zero sends one accept-task request; _leftTime then stays 0, so the
                // branch above is skipped on later frames and no further request goes out.
                if (_leftTime <= 0)
                {
                    _leftTime = 0;
                    PersistentSingleton<NetManager>.Instance.sendAcceptTaskMessage();
                }
            }

            // The cast comes before the integer division, so whole seconds remain: 61 999.6 ms
            // becomes 61 999, then 61 s.
            cd.text = Utils.TimsSecondToStr((int)_leftTime / 1000);
        }

        public int index
        {
            get { return _index; }
            set { _index = value; }
        }

        public void setData(TaskObj task)
        {

            _task = task;
            // taskID above 0 marks an active task; otherwise the slot is waiting and the countdown
            // panel shows.
            _leftTime = task.leftTime;

            if (task.taskID > 0)
            {
                //进行中
                infoPanel.gameObject.SetActive(true);
                cdPanel.gameObject.SetActive(false);

                // Both panels show the first value of the same refresh-cost entry, in red when the
                // player's treasure is below it.
                var cost = PersistentSingleton<ConfigManager>.Instance.getDiscreteData(Discrete.TASK_REFRESH_TRE_COST)[0];

                updatePrize.text = cost.ToString();

                if (PersistentSingleton<GameManager>.Instance.player.treasure < cost)
                {
                    updatePrize.color = Color.red;
                }
                else
                {
                    updatePrize.color = Color.white;

                }

                // Called here so the right refresh button shows at once, not only from the next
                // Update.
                setUpdateBtnState();

                var data = PersistentSingleton<ConfigManager>.Instance.getTaskData(task.taskID);
                if (data != null)
                {
                    des.text = PersistentSingleton<LanguageManager>.Instance.getLanguage(data.des, new string[] { data.targetData.ToString() });

                    //难度
                    var star_num = data.difficulty;
                    //添加星星
                    if (StarNode != null)
                    {

                        // The width comes from the first child, so StarNode needs at least one.
                        // Stars go left to right: difficulty 3 at width 40 places the first three
                        // children at x = 0, 40 and 80 and hides the rest; a difficulty above the
                        // child count shows every child.
                        var star_width = StarNode.GetChild(0).GetComponent<RectTransform>().sizeDelta.x;

                        var starsLeft = star_num;

                        for (int i = 0; i < StarNode.childCount; i++)
                        {
                            var trans = StarNode.GetChild(i);

                            if (starsLeft > 0)
                            {
                                trans.gameObject.SetActive(true);
                                trans.GetComponent<RectTransform>().anchoredPosition = new Vector3((star_num - starsLeft) * star_width, 0, 0);
                                starsLeft--;
                            }
                            else
                            {
                                trans.gameObject.SetActive(false);
                            }
                        }
                    }

                    state.text = task.data + "/" + data.targetData;
                    processSlider.value = task.data / data.targetData;
                }


            }
            else
            {
                //cd中
                infoPanel.gameObject.SetActive(false);
                cdPanel.gameObject.SetActive(true);

                var cost = PersistentSingleton<ConfigManager>.Instance.getDiscreteData(Discrete.TASK_REFRESH_TRE_COST)[0];

                clearPrize.text = cost.ToString();

                if (PersistentSingleton<GameManager>.Instance.player.treasure < cost)
                {
                    clearPrize.color = Color.red;
                }
                else
                {
                    clearPrize.color = Color.white;
                }

            }

        }

    }

}
