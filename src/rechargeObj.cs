/*
 * Pairs a RechargeItem view with the RechargeProduct it shows. setData with a product stores it
 * and refreshes the view, while null clears the product and the click listener. SetActive toggles
 * the view and clears data when hiding.
 */
namespace NORDEREN
{
    public class rechargeObj
    {
        public RechargeProduct product;
        public RechargeItem item;
        public rechargeObj(RechargeItem vItem)
        {
            item = vItem;
        }
        /// <summary>
        /// Calling with no argument takes the reset path.
        /// </summary>
        public void setData(RechargeProduct vProduct = null)
        {
            if (vProduct != null)
            {
                product = vProduct;
                item.FreshUI(product);
            }
            else
            {
                if (product != null)
                {
                    product = null;
                }
                item.SetOnClickListener(null);
            }
        }
        public void setOnClick()
        {
        }
        public void SetActive(bool active)
        {
            // With no item, nothing happens, including no data reset.
            if (item != null)
            {
                item.gameObject.SetActive(active);
                // Hiding clears the data so a reused item keeps no old product or listener.
                if (!active)
                {
                    setData(null);
                }
            }
        }
    }
}
