using UnityEngine;

namespace NORDEREN{
    public class ImageTextArray{
        int Num;
        //ImageText从左到右的结构
        public ImageText[] texts;

        /// <summary>
        /// Each child of vGO must carry an ImageText; children are read in hierarchy order,
        /// leftmost first, so the last child holds the ones digit.
        /// </summary>
        public ImageTextArray(GameObject vGO){
            texts = new ImageText[vGO.transform.childCount]; 
            for(int i = 0; i < vGO.transform.childCount; i++){
                texts[i] = vGO.transform.GetChild(i).GetComponent<ImageText>();
            }
        }

        public int GetNum(){
            return Num;
        }
        /// <summary>
        /// 设置数字
        /// </summary>
        public void SetNum(int vNum, bool vHideHighOrder = false){
            string tNum = vNum.ToString();
            // A number with more digits than slots is rejected and nothing is redrawn; Num keeps
            // the number shown. A negative number's minus sign counts as a digit here and would
            // fail int.Parse.
            if(tNum.Length > texts.Length)
            {
                Debug.LogError("set num:" + vNum + " is ilegal");
                return;
            }
            Num = vNum;
            //当前显示的第几位数
            int tCurShowNumIndex = tNum.Length - 1;
            // Digits fill from the rightmost slot leftward, so 42 in four slots sets slot 3 to 2
            // and slot 2 to 4, leaving slots 0 and 1 as leading positions.
            for(int i = texts.Length - 1; i >= 0; i--)
            {
                //数字已经显示完成
                if(tCurShowNumIndex < 0)
                {
                    // Leading slots are hidden on request; otherwise they are reset to zero, so no
                    // digit of a longer number shown before is left.
                    if(vHideHighOrder){
                        //隐藏高位
                        texts[i].gameObject.SetActive(false);
                    }
                    else{
                        texts[i].SetCharacter(0, 0);
                    }
                }
                else
                {
                    texts[i].SetCharacter(int.Parse(tNum[tCurShowNumIndex].ToString()), 0);
                    // A slot hidden by an earlier call with vHideHighOrder is shown again once a
                    // longer number reaches it.
                    if(!texts[i].gameObject.activeSelf)
                    {
                        texts[i].gameObject.SetActive(true);
                    }
                }
                tCurShowNumIndex--;
            }
        }
    }
}
