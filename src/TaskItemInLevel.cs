/*
 * Shows the player's current task inside a level. For an active task it fills the description,
 * difficulty stars, count text and progress bar from the task's config entry. For an empty slot it
 * shows a fixed tip text and hides the stars, count and bar.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
    public class TaskItemInLevel : MonoBehaviour
    {
        public Text des;
        public Text state;
        public Text difficulty;
        public RectTransform StarNode;
        public Slider proccess;

        private TaskObj _task;

        int _leftTime;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }




        public void setData(TaskObj task)
        {

            _task = task;
            _leftTime = task.leftTime;

            if (task.taskID > 0)
            {

                var data = PersistentSingleton<ConfigManager>.Instance.getTaskData(task.taskID);
                if (data != null)
                {
                    des.text = PersistentSingleton<LanguageManager>.Instance.getLanguage(data.des, new string[] { data.targetData.ToString() });

                    //难度
                    var star_num = 0;
                    // Ends with star_num equal to the difficulty, or 0 when the difficulty is zero
                    // or negative.
                    for (int i = 0; i < data.difficulty; i++)
                    {
                        star_num++;
                    }
                    //添加星星
                    if (StarNode != null)
                    {
                        // Shown again here because the empty-slot branch hides it.
                        StarNode.gameObject.SetActive(true);
                        var star_width = StarNode.GetChild(0).GetComponent<RectTransform>().sizeDelta.x;

                        var starsLeft = star_num;

                        for (int i = 0; i < StarNode.childCount; i++)
                        {
                            var trans = StarNode.GetChild(i);

                            if (starsLeft > 0)
                            {
                                trans.gameObject.SetActive(true);
                                // Same left-to-right layout as the task list: two stars of width
                                // 30 sit at x = 0 and 30.
                                trans.GetComponent<RectTransform>().anchoredPosition = new Vector3((star_num - starsLeft) * star_width, 0, 0);
                                starsLeft--;
                            }
                            else
                            {
                                trans.gameObject.SetActive(false);
                            }
                        }
                    }

                    state.gameObject.SetActive(true);
                    // The count is cast to int before display, so any fraction is dropped: 3.7 of
                    // 10 reads "3/10".
                    state.text = ((int)task.data).ToString() + "/" + data.targetData;

                    proccess.value = task.data / data.targetData;
                    proccess.gameObject.SetActive(true);
                }
            }
            else
            {
                des.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("tipDes4");

                StarNode.gameObject.SetActive(false);
                state.gameObject.SetActive(false);
                proccess.gameObject.SetActive(false);
            }
        }
    }

}
