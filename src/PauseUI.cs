/*
 * Runs the in-level pause panel: open shows the Resume, Restart and Home buttons and fills up to
 * three task slots from the player's tasks, and Resume hides them and starts a countdown that
 * Update drives in real time. When the countdown is down to one second, the panel closes and calls
 * LevelManager.Pause. Restart sets the time scale back to 1, resets the task state from the
 * player's record and re-enters the level. Home reports the level finish and sends the exit-level
 * message with the level's results.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using MoreMountains.Tools;

namespace NORDEREN
{
    public class PauseUI : BaseUI
    {
        public Button resumeBtn;
        public Button restartBtn;
        public Button homeBtn;
        [SerializeField]
        private GameObject _itemPre;
        public GameObject taskGrid;
        public GameObject pauseUIpanel;
        public ImageText CountDownNum;
        int lastDT;

        /// <summary>
        /// Three slots. The first is the serialized template itself and the other two are clones
        /// under the same parent, made by whichever of OnStart or SetTaskState runs first; the null
        /// check on slot 0 stops them from being cloned twice.
        /// </summary>
        TaskItemInLevel[] _taskItems = new TaskItemInLevel[3];

        /// <summary>
        /// Real-time stamp of the Resume click; zero means no countdown is running.
        /// </summary>
        float resumeCutdown = 0;

        /// <summary>
        /// Countdown length in seconds: with 4 the digits shown run 3, 2, 1, and the panel closes
        /// once the remaining time reaches 1.
        /// </summary>
        float resumeTime = 4;

        protected override void OnStart()
        {
            resumeBtn.onClick.AddListener(OnResumeBtnClick);
            restartBtn.onClick.AddListener(onRestart);
            homeBtn.onClick.AddListener(onHome);

            if (_taskItems[0] == null)
            {
                _taskItems[0] = _itemPre.GetComponent<TaskItemInLevel>();
                for (int i = 1; i < _taskItems.Length; i++)
                {
                    GameObject tmpGrid = GameObject.Instantiate(_itemPre, _itemPre.transform.parent);
                    _taskItems[i] = tmpGrid.GetComponent<TaskItemInLevel>();
                }
            }
        }

        private void SetTaskState()
        {
            PlayerObj lPlayer = GameManager.Instance.player;
            if (_taskItems[0] == null)
            {
                _taskItems[0] = _itemPre.GetComponent<TaskItemInLevel>();
                for (int i = 1; i < _taskItems.Length; i++)
                {
                    GameObject tmpGrid = GameObject.Instantiate(_itemPre, _itemPre.transform.parent);
                    _taskItems[i] = tmpGrid.GetComponent<TaskItemInLevel>();
                }
            }

            // Task i goes into slot i; a null task leaves its slot as it was, and this loop only
            // ever switches slots on.
            for (int i = 0; i < lPlayer.tasks.Count; i++)
            {
                TaskObj lTaskObj = lPlayer.tasks[i];
                if (lTaskObj != null)
                {
                    _taskItems[i].setData(lTaskObj);
                    _taskItems[i].gameObject.SetActive(true);
                }
            }
        }

        protected void onRestart()
        {
            CommonSound.Instance.PlayUIClickSound();
            Time.timeScale = 1;
            GameManager.Instance.player.ResetTasksStateByRecord();
            ChangeSceneManager.Instance.ReEnterLevel();
        }

        protected void onHome()
        {
            CommonSound.Instance.PlayUIClickSound();
            int[] animals = LevelManager.Instance.GetNewAnimals();
            int gold = (int)LevelManager.Instance.gold;
            int cage = LevelManager.Instance.PrizeCage;
            UmManager.Instance.FinishLevel(ChangeSceneManager.Instance.currentLevelID);

            NetManager.Instance.sendExitLevelMessage(animals, gold, cage, (int)LevelManager.Instance.score, LevelManager.Instance.reviveUseCount);
        }

        private void OnResumeBtnClick()
        {
            // realtimeSinceStartup is used so the countdown advances whatever Time.timeScale is.
            resumeCutdown = Time.realtimeSinceStartup;
            resumeBtn.gameObject.SetActive(false);
            restartBtn.gameObject.SetActive(false);
            homeBtn.gameObject.SetActive(false);
            pauseUIpanel.SetActive(false);
            CountDownNum.gameObject.SetActive(true);
        }

        public override void open(object[] obj = null)
        {
            base.open(obj);
            resumeBtn.gameObject.SetActive(true);
            restartBtn.gameObject.SetActive(true);
            homeBtn.gameObject.SetActive(true);
            pauseUIpanel.SetActive(true);
            CountDownNum.gameObject.SetActive(false);
            SetTaskState();
            // Reset so the first countdown frame, which shows 3, differs from it and plays the
            // tick sound.
            lastDT = 0;
        }

        void Update()
        {
            if(resumeCutdown > 0)
            {
                // Example: a click at 100.0s and a frame at 101.3s give 4 - 1.3 = 2.7, which shows
                // as 2; at 103.0s the remaining time is 1.0 and the panel closes.
                float remainTime = resumeTime - (Time.realtimeSinceStartup - resumeCutdown);
                int remainTimeInt = (int)remainTime;
                CountDownNum.SetCharacter(remainTimeInt, 0);
                if (remainTime <= 1)
                {
                    resumeCutdown = 0;
                    close();
                    LevelManager.Instance.Pause();

                }else if(lastDT != remainTimeInt)
                {
                    CommonSound.Instance.PlayUIReciprocalSound();
                    lastDT = remainTimeInt;
                }
            }
        }

        public override string UIName
        {
            get
            {
                return "PauseUI";
            }
        }
    }
}
