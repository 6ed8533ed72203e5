/*
 * Pairs a configuration-table product entry with an optional in-app store product, so recharge
 * lists can carry both for requests.
 */
using UnityEngine;

namespace NORDEREN{
public class RechargeProduct{
    /// <summary>
    /// 内购的物品
    /// </summary>
	public UnityEngine.Purchasing.Product inAppProduct;
    /// <summary>
    /// 配置表中的物品
    /// </summary>
	public ProductsData configProduct;
	public RechargeProduct(ProductsData VcProduct, UnityEngine.Purchasing.Product ViProduct = null)
    {
        configProduct = VcProduct;
        inAppProduct = ViProduct;
	}
}
}
