/*
 * Shows one shop product as a clickable tile. FreshUI takes the product's config and, by product
 * type, sets the title colour, icon, reward amount, price and sale badge. When an in-app product
 * is attached, its localized description and price text replace the configured ones. RefreshItem
 * turns the price red when the player has too little treasure. A click passes this GameObject to
 * the listener set by SetOnClickListener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NORDEREN
{
    public class RechargeItem : MonoBehaviour
    {
        public Sprite gold;
        public Sprite treasure;
        public Outline outLine;

        public Color goldColor;
        public Color treasureColor;
        public Color OutLineCol_Treasure;
        public Color OutLineCol_Gold;

        [SerializeField]
        private Text title;
        [SerializeField]
        private Image goodsImg;
        [SerializeField]
        private Text goodsNum;              

        [SerializeField]
        private Image priceImg;
        [SerializeField]
        private Text priceNum;

        [SerializeField]
        private Image showImg;              

        public Image saleImg;
        public Text saleText;

        private ProductsData configProduct = null;

        private UnityAction<GameObject> OnClick;
        /// <summary>
        /// 初始化 点击委托
        /// </summary>
        private void Awake()
        {
            // The lambda reads OnClick at click time, so a listener set or cleared later takes
            // effect without registering again; with none set, clicks are ignored. A Button
            // component is required on this object.
            GetComponent<Button>().onClick.AddListener(() =>
            {
                if (OnClick != null)
                {
                    OnClick(this.gameObject);
                }
            });
        }

        /// <summary>
        /// 设置rechargeItem点击委托
        /// </summary>
        /// <param name="listener"></param>
        public void SetOnClickListener(UnityAction<GameObject> listener = null)
        {
            // Passing null clears the listener, so later clicks do nothing.
            if (listener != null)
            {
                if (OnClick != listener)
                {
                    OnClick = listener;
                }
            }
            else
            {
                if (OnClick != null)
                {
                    OnClick = null;
                }
            }
        }

        /// <summary>
        /// refresh pay btn ,
        /// if player's treasure is not enough to pay,change the color of the pay btn
        /// </summary>
        public void RefreshItem()
        {
            // configProduct must already be set by FreshUI. Example: treasureCost 50 with 30
            // treasure gives red; a treasureCost of 0 always stays white.
            PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
            if (null != player)
            {
                Color tPriceCol = Color.white;
                if (configProduct.treasureCost > 0 && player.treasure < configProduct.treasureCost)
                {
                    tPriceCol = Color.red;
                }
                priceNum.color = tPriceCol;
            }
        }

        /// <summary>
        /// refresh the info of this item
        /// </summary>
        public void FreshUI(RechargeProduct product)
        {
            configProduct = product.configProduct;

            Sprite sprImg =  null;
            int amountReward = 0;
            int priceText = 0;
            // Called before the price text is written; it sets only the colour, which survives the
            // text changes below.
            RefreshItem();
            // Type 1 rewards gold, shows the price icon and treasureCost as the price. Type 0
            // rewards treasure, hides the price icon, and leaves the price at 0 unless an in-app
            // product replaces it. Any other type leaves the sprite null and the amounts 0. A
            // non-empty img is loaded from Resources, and otherwise the default sprite is used.
            switch (configProduct.type)
            {
                case 1:
                    title.color = goldColor;
                    sprImg = string.IsNullOrEmpty(configProduct.img) ? gold : (Resources.Load(configProduct.img, typeof(Sprite)) as Sprite);
                    amountReward = configProduct.goldReward;
                    priceImg.gameObject.SetActive(true);
                    priceText = configProduct.treasureCost;
                    outLine.effectColor = OutLineCol_Gold;
                    break;
                case 0:
                    title.color = treasureColor;
                    sprImg = string.IsNullOrEmpty(configProduct.img) ? treasure : (Resources.Load(configProduct.img, typeof(Sprite)) as Sprite);
                    amountReward = configProduct.treasureReward;
                    priceImg.gameObject.SetActive(false);
                    outLine.effectColor = OutLineCol_Treasure;
                    break;
                default:
                    break;
            }

            showImg.sprite = sprImg;
            RectTransform tTrans = showImg.GetComponent<RectTransform>();
            // Icon position and size come from the product config through its conversion helpers.
            tTrans.anchoredPosition = configProduct.SwithToVector3(configProduct.imgPos);
            tTrans.sizeDelta = configProduct.SwitchToVector2(configProduct.imgSize);
            title.text = amountReward.ToString();
            priceNum.text = priceText.ToString();
            // A sale of 25 shows the badge with "25%"; 0 or below hides it.
            if( configProduct.sale > 0)
            {
                saleImg.gameObject.SetActive(true);
                saleText.text = configProduct.sale + "%";
            }
            else
            {
                saleImg.gameObject.SetActive(false);
            }
            if (null != product.inAppProduct)
            {
                // The localized store strings override the configured price text written just
                // above, so the store price is what shows for in-app products.
                goodsNum.text = product.inAppProduct.metadata.localizedDescription;
                priceNum.text = product.inAppProduct.metadata.localizedPriceString;
            }
        }
    }
}
