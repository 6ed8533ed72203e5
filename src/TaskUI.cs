/*
 * Task list screen with three rows. OnStart clones the row template twice. open subscribes to
 * task-update events and asks the server for the tasks, and each update fills one row per task.
 * close unsubscribes and hides the panel, and SetScale shows and scales the panel only once per
 * open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace NORDEREN
{

    public class TaskUI : BaseUI
    {

        [SerializeField]
        private GameObject _itemPre;

        /// <summary>
        /// Fixed at three rows; OnUpdateTask indexes them by task position, so the player's task
        /// list must not hold more than three.
        /// </summary>
        private TaskItem[] _taskItems = new TaskItem[3];

        private bool firstUpdate = true;


        protected override void OnStart()
        {
            // The template itself becomes row 0, and every row starts hidden until task data
            // arrives.
            _itemPre.gameObject.SetActive(true);
            _taskItems[0] = _itemPre.GetComponent<TaskItem>();
            for (int i = 1; i < _taskItems.Length; i++)
            {
                var obj = Instantiate(_itemPre, _itemPre.transform.parent);
                _taskItems[i] = obj.GetComponent<TaskItem>();
                _taskItems[i].gameObject.SetActive(false);
            }
            _taskItems[0].gameObject.SetActive(false);
        }

        protected override void onCloseBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
            close();
        }

        public override void close()
        {
            base.close();

            MMEventManager.StopListening(Event.TaskUpdate, new UnityAction(OnUpdateTask));

            if (UIPanel != null)
            {
                UIPanel.gameObject.SetActive(false);
            }
        }


        private void OnUpdateTask()
        {
            print("OnUpdateTask!!!!!");
            var player = PersistentSingleton<GameManager>.Instance.player;
            for (int i = 0; i < player.tasks.Count; i++)
            {
                var task = player.tasks[i];
                if (task!=null)
                {
                    // The index is set before setData, so the row's buttons send the right slot.
                    _taskItems[i].index = i;
                    _taskItems[i].gameObject.SetActive(true);
                    _taskItems[i].setData(task);
                }
            }
            // Rows past the update's tasks are hidden, so they show no task of an earlier update.
            for (int i = player.tasks.Count; i < _taskItems.Length; i++)
            {
                _taskItems[i].gameObject.SetActive(false);
            }
        }

        public override void open(object[] obj = null)
        {
            base.open(obj);

            MMEventManager.StartListening(Event.TaskUpdate, new UnityAction(OnUpdateTask));
            PersistentSingleton<NetManager>.Instance.sendAcceptTaskMessage();
            // Reset so the next SetScale call shows and scales the panel again.
            firstUpdate = true;
        }

        public void SetScale()
        {
            // Later calls during the same open do nothing, so several update events still scale
            // the panel only once.
            if (!firstUpdate) return;

            firstUpdate = false;

            if (UIPanel != null)
            {
                UIPanel.gameObject.SetActive(true);
                Utils.ScaleTo(UIPanel.gameObject, 0.5f);
            }
        }

        public override string UIName
        {
            get { return "TaskUI"; }
        }

        void Update()
        {

        }

    }
    
}
