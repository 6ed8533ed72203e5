/*
 * Fills a task preview entry from config data. It shows the localized description with the target
 * amount inserted, shows the gold prize only when above zero, and lays out difficulty stars
 * centered on the star node.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
    public class TaskTipItem : MonoBehaviour
    {

        public Text des;
        public Text prize;
        public Text difficulty;

        public RectTransform StarNode;

        public TaskData _data;
        // Use this for initialization
        void Start()
        {

        }

        public void setData(TaskData data)
        {
            _data = data;
            des.text = PersistentSingleton<LanguageManager>.Instance.getLanguage(data.des, new string[] { data.targetData.ToString() });
            prize.text = data.goldPrize.ToString();
            prize.gameObject.SetActive(data.goldPrize > 0);


            //难度
            var star_num = 0;
            // Ends with star_num equal to the difficulty, or 0 when it is zero or negative.
            for (int i = 0; i < data.difficulty; i++)
            {
                star_num++;
            }
            //添加星星
            if (StarNode != null)
            {

                var star_width = StarNode.GetChild(0).GetComponent<RectTransform>().sizeDelta.x;
                // The offset centers the row. Three stars of width 20 give 3 × 0.5 × 20 − 10 = 20,
                // so they sit at x = 20, 0 and −20, with the first star on the right.
                var star_offset = star_num * 0.5f * star_width - 0.5f * star_width;
                var starsLeft = star_num;
                for (int i = 0; i < StarNode.childCount; i++)
                {
                    var trans = StarNode.GetChild(i);

                    if (starsLeft > 0)
                    {
                        trans.gameObject.SetActive(true);
                        trans.transform.localPosition = new Vector3(star_offset - (star_num - starsLeft) * star_width, 0, 0);
                        starsLeft--;
                    }
                    else
                    {
                        trans.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
