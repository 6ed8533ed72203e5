/*
 * Draws one leaderboard row, or a tip message in its place. The RankData overload shows name and
 * score, picks the background by rank parity or the self sprite, and shows a medal image instead
 * of the number for ranks up to 3. The string overload hides rank, medal and name, zeroes the
 * score and shows the tip. ScoreNum builds its ImageTextArray from ScoreNode lazily, on first use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
    public class RankItem : MonoBehaviour
    {
        public Text Rank;
        public Text PlayerName;
        public Image Top3Img;
        public GameObject ScoreNode;
        public Image Panel;
        public Text TipDes;
        [Header("sprites")]
        [Space(10)]
        public Sprite OddSprite;
        public Sprite EvenSprite;
        public Sprite SelfSprite;
        public Sprite GoldSprite;
        public Sprite SilverSprite;
        public Sprite CopperSprite;
        protected ImageTextArray _scoreNum;

        private ImageTextArray ScoreNum
        {
            get
            {
                if (_scoreNum == null)
                {
                    _scoreNum = new ImageTextArray(ScoreNode);
                }
                return _scoreNum;
            }
        }

        public void SetData(RankData vRankData,bool self = false)
        {
            if (TipDes != null)
            {
                // The tip text is hidden first, because the same row may have shown a tip from the
                // string overload earlier.
                TipDes.gameObject.SetActive(false);
            }
            PlayerName.gameObject.SetActive(true);
            PlayerName.text = vRankData.name;
            ScoreNum.SetNum(vRankData.score, true);
            if (!self)
            {
                // Example: rank 4 gets EvenSprite and rank 7 gets OddSprite; a self row always
                // uses SelfSprite, whatever its rank.
                if (vRankData.rank % 2 == 0)
                {
                    Panel.sprite = EvenSprite;
                }
                else
                {
                    Panel.sprite = OddSprite;
                }
            }
            else
            {
                Panel.sprite = SelfSprite;
            }

            // Ranks 1, 2 and 3 get the gold, silver and copper sprites and hide the rank text. A
            // rank of 0 or below also enters this branch, and it shows the medal image with
            // whatever sprite it last held. Rank 12 shows the text "12.".
            if (vRankData.rank <= 3)
            {
                if (vRankData.rank == 1)
                {
                    Top3Img.sprite = GoldSprite;
                }
                else if (vRankData.rank == 2)
                {
                    Top3Img.sprite = SilverSprite;
                }
                else if (vRankData.rank == 3)
                {
                    Top3Img.sprite = CopperSprite;
                }
                Rank.gameObject.SetActive(false);
                Top3Img.gameObject.SetActive(true);
            }
            else
            {
                Rank.text = vRankData.rank + ".";
                Rank.gameObject.SetActive(true);
                Top3Img.gameObject.SetActive(false);
            }
        }

        public void SetData( string tipContent)
        {
            Rank.gameObject.SetActive(false);
            Top3Img.gameObject.SetActive(false);
            PlayerName.gameObject.SetActive(false);
            // The score is set to 0, not hidden, so the score node stays visible under the tip.
            ScoreNum.SetNum(0, true);
            if (TipDes != null)
            {
                TipDes.text = tipContent;
                TipDes.gameObject.SetActive(true);
            }
            
        }
    }
}
