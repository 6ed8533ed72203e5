/*
 * Shared UI helpers: a pop-in scale animation that snaps an object to a start scale and hands the
 * tween to iTween, and a formatter that turns seconds into an hours:minutes:seconds string.
 */
using UnityEngine;
using UnityEngine.UI;


namespace NORDEREN
{
    public class Utils
    {


        public static void ScaleTo(GameObject ui, float time = 0.5f)
        {
            // The short form grows the object from nothing to its normal size.
            ScaleTo(ui, Vector3.zero, Vector3.one, time);
        }

        /// <summary>
        /// 从某个大小变化到某个大小
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="from"></param>
        /// <param name="target"></param>
        /// <param name="time"></param>
        public static void ScaleTo(GameObject ui, Vector3 from, Vector3 target, float time = 0.5f)
        {
            // Setting the start scale first makes the animation always begin from the same size,
            // whatever scale the object had.
            ui.transform.localScale = from;
            iTween.ScaleTo(ui, target, time);
        }


        /// <summary>
        /// 通过秒数得到格式化的字符串
        /// </summary>
        /// <param name="seconds">秒数</param>
        /// <returns></returns>
        public static string TimsSecondToStr(float seconds)
        {
            var Hour = Mathf.Floor(seconds / 3600);
            var Minute = Mathf.Floor((seconds - Hour * 3600) / 60);
            // For 3725 seconds this yields hour 1, minute 2 and second 5, giving "01:02:05"; hours
            // are not capped, so 90000 seconds gives "25:00:00".
            var Second = Mathf.Floor(seconds % 60);

            string str = string.Empty;
            // Each part below ten gets a leading zero so it always shows at least two digits.
            if (Hour >= 10)
                str += Hour;
            else
                str += "0" + Hour;
            str += ":";
            if (Minute >= 10)
                str += Minute;
            else
                str += "0" + Minute;
            str += ":";
            if (Second >= 10)
                str += Second;
            else
                str += "0" + Second;
            return str;
        }
    }


}
