/*
 * Runs a two-tab recharge panel: one tab lists configured products exchanged for gold, the other
 * lists store products bought for diamonds. Opening caches both lists and switches to the
 * requested tab, which tints the tab buttons and fills a pool of item views cloned from a
 * template. Clicking an item sends an exchange or a purchase request according to the active tab.
 * Closing, or reopening while open, destroys the views, clears the caches and resets the tab to
 * None so the next switch always rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NORDEREN{
public class RechargeUI : BaseUI {
	public enum RechargeTag{
		Gold = 0,
		Treasure = 1,
		None = 2
	}
	/// <summary>
	/// Caches every Image and Text under a tab button so the tab can be tinted as a whole.
	/// </summary>
	public class TagObj{
		public Image[] Imgs; 
		public Text[] Texts; 
		public TagObj(GameObject vGO){
			Imgs = vGO.GetComponentsInChildren<Image>();
			Texts = vGO.GetComponentsInChildren<Text>();
		}
		public void SetColor(Color vCol){
			if(Imgs != null && Imgs.Length > 0){
				for (int i = 0; i < Imgs.Length; i++) {
					Imgs [i].color = vCol;
				}
			}
			if(Texts != null && Texts.Length > 0){
				for (int i = 0; i < Texts.Length; i++) {
					Texts [i].color = vCol;
				}
			}
		}
	}

	public UnityEngine.UI.Button GoldBtn;
	public UnityEngine.UI.Button TreasureBtn;

	[SerializeField]
	private UnityEngine.GameObject ChargeObjPrefab;

	public Color SelectColor = new Color(0.618f,0.618f,0.618f);
	public Color UnSelectColor = Color.white;

	/// <summary>
	/// Reused across refreshes: view i shows product i of the active list, and views beyond the
	/// list's length stay hidden.
	/// </summary>
	private List<rechargeObj> _chargeObjList;

	// tag flags
	private TagObj goldTag;
	private TagObj treasureTag;
	private RechargeTag rechargeTag = RechargeTag.None;

	// Products
	// 交易购买的金币充值物品
	private List<RechargeProduct> excGoldProducts;
	// 外购的钻石充值物品
	private List<RechargeProduct> purchaseTreasureProducts;

	protected override void OnAwake ()
	{
		base.OnAwake ();

		InitListener ();
	}

	private void InitListener()
	{
		GoldBtn.onClick.AddListener (OnGoldBtnClick);
		TreasureBtn.onClick.AddListener (OnTreasureBtnClick);
	}
	private void OnGoldBtnClick(){
		PersistentSingleton<CommonSound>.Instance.PlayUIClickSound ();
		SwapPanel (RechargeTag.Gold);
	}
	private void OnTreasureBtnClick(){
		PersistentSingleton<CommonSound>.Instance.PlayUIClickSound ();
		SwapPanel (RechargeTag.Treasure);
	}
	// 取消所有tag的选择状态
	private void UnChooseAllTag(){
		goldTag.SetColor(UnSelectColor);
		treasureTag.SetColor(UnSelectColor);
	}
	/// <summary>
	/// Switching to the active tag does nothing. Otherwise both tabs are untinted, then Gold or
	/// Treasure is highlighted and the list rebuilt; None only clears the highlight.
	/// </summary>
	private void SwapPanel(RechargeTag vTag){
		if (rechargeTag == vTag) {
			return;
		}
		rechargeTag = vTag;
		UnChooseAllTag ();
		switch (vTag) {
		case RechargeTag.Gold:
			goldTag.SetColor (SelectColor);
			RefreshUI ();
			break;
		case RechargeTag.Treasure:
			treasureTag.SetColor (SelectColor);
			RefreshUI ();
			break;
		default:
			break;
		}
	}
	private void HideGridItems(){
		if (_chargeObjList != null && _chargeObjList.Count > 0) {
			foreach (rechargeObj item in _chargeObjList) {
				item.SetActive (false);
			}
		}
	}
	/// <summary>
	/// Example: with 3 pooled views and 5 products, views 0 to 2 are reused and two are cloned,
	/// each appended so it lands at index i; with 5 views and 3 products, views 3 and 4 stay
	/// hidden. An empty list, including under None, logs an error and shows nothing.
	/// </summary>
	private void RefreshUI()
	{
		HideGridItems ();
		List<RechargeProduct> _products = new List<RechargeProduct>();
		switch (rechargeTag) {
		case RechargeTag.Gold:
			_products = excGoldProducts;
			break;
		case RechargeTag.Treasure:
			_products = purchaseTreasureProducts;
			break;
		default:
			break;
		}
		if (_products.Count == 0) {
			Debug.LogError ("Products is null "+rechargeTag);
			return;
		}
		for (int i = 0; i < _products.Count; i++) {
			rechargeObj _temp = null;
			if (_chargeObjList.Count <= i) {
				_temp = CreateRechargeObj ();
			} else {
				_temp = _chargeObjList [i];
			}
			if (null == _temp) {
				Debug.LogError ("error");
				continue;
			}
			_temp.setData (_products[i]);
			_temp.item.SetOnClickListener (OnChargeItemClick);
			_temp.SetActive (true);
		}
	}
	/// <summary>
	/// Recovers the product by matching the clicked GameObject against the pooled views.
	/// </summary>
	private void OnChargeItemClick(GameObject vItemGO){
		for (int i = 0; i < _chargeObjList.Count; i++) {
			if (_chargeObjList [i].item.gameObject == vItemGO) {
				// 触发充值
				ChargeSend(_chargeObjList [i].product);
				break;
			}
		}
	}
	/// <summary>
	/// Returns null when no template is assigned, which RefreshUI logs and skips.
	/// </summary>
	private rechargeObj CreateRechargeObj()
	{
		rechargeObj vTempObj = null;
		GameObject go = null;
		if (ChargeObjPrefab != null) {
			go = GameObject.Instantiate (ChargeObjPrefab);
			if (go != null) {
				go.transform.parent = ChargeObjPrefab.transform.parent;
				go.transform.localScale = ChargeObjPrefab.transform.localScale;
				go.SetActive (true);

				vTempObj = new rechargeObj (go.GetComponent<RechargeItem> ());
				_chargeObjList.Add (vTempObj);
			}
		}
		return vTempObj;
	}
	public override void open (object[] obj = null)
	{
		bool wasOpen = base.isOpen;
		base.open (obj);
		if (wasOpen) {
			DeleteItems ();
			ClearCacheData ();
			rechargeTag = RechargeTag.None;
		}
		else{
			InitialUI();
		}
		CacheData ();
		// The first argument must be a boxed int; without one the panel opens on Treasure (1).
		int tag = (null != obj && obj.Length>0)?(int)obj [0]:1;
		SwapPanel((RechargeTag)tag);
	}
	private void InitialUI()
	{		
		// 缩放至0.5倍，等比例缩放
		if(UIPanel != null){
			Utils.ScaleTo(UIPanel.gameObject, 0.5f);
		}
		if(null == goldTag){
			goldTag = new TagObj(GoldBtn.gameObject);
		}
		if(null == treasureTag){
			treasureTag = new TagObj(TreasureBtn.gameObject);
		}
	}
	/// <summary>
	/// Must run before SwapPanel, since RefreshUI reads these lists; the pool starts empty and is
	/// filled on demand.
	/// </summary>
	private void CacheData()
	{
		excGoldProducts = new List<RechargeProduct>();
		purchaseTreasureProducts = new List<RechargeProduct> ();
		_chargeObjList = new List<rechargeObj> ();

		// 1、缓存兑换金币物品
		CacheGoldProducts();
		// 2、缓存购买钻石物品
		CacheTreasureProducts();
	}
	/// <summary>
	/// Every configured product whose type is not 0 goes here, with no store product attached.
	/// </summary>
	private void CacheGoldProducts()
	{
		List<ProductsData> items = PersistentSingleton<ConfigManager>.Instance.getProductsList();
		if(null != items && items.Count>0){
			for (int i = 0; i < items.Count; i++) {
				ProductsData Item = items [i];
				if (Item.type == 0) {
					continue;
				}
				excGoldProducts.Add (new RechargeProduct (Item));
			}
		}
	}
	/// <summary>
	/// For each store product, adds every configured entry of a type other than 1 whose ProductID
	/// equals the store id, so the list follows store order and unmatched entries are left out.
	/// </summary>
	private void CacheTreasureProducts()
	{
		List<ProductsData> _items = PersistentSingleton<ConfigManager>.Instance.getProductsList ();
		// 注：需要在initiaized之后才能访问
		UnityEngine.Purchasing.Product[] _pItems = PersistentSingleton<PurchaserManager>.Instance.productMetadata();
		if (null != _pItems && _pItems.Length > 0) {
			for (int i = 0; i < _pItems.Length; i++) {
				UnityEngine.Purchasing.Product _item = _pItems [i];
				for (int j = 0; j < _items.Count; j++) {
					ProductsData PItem = _items [j];
					if (PItem.type == 1) {
						continue;
					}
					if (PItem.ProductID == _item.definition.id) {
						purchaseTreasureProducts.Add (new RechargeProduct (PItem, _item));
					}
				}
			}
		}
	}
	/// <summary>
	/// 充值调用
	/// </summary>
	/// <param name="product">点击充值的item.</param>
	private void ChargeSend(RechargeProduct product)
	{
		// The request depends on the active tab: gold sends the config entry, treasure sends the
		// store product.
		switch (rechargeTag) {
		case RechargeTag.Gold:				
			PersistentSingleton<GameManager>.Instance.SendExchangeGold(product.configProduct);
			break;
		case RechargeTag.Treasure:
			PersistentSingleton<GameManager>.Instance.SendPurchaseTreasure(product.inAppProduct);
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// 处理结果返回
	/// </summary>
	public void OnChargeReceive()
	{
		// Only redraws existing views; the product lists are not reloaded.
		if (_chargeObjList != null && _chargeObjList.Count > 0) {
			// 刷新UI显示	
			for (int i = 0; i < _chargeObjList.Count; i++) {
				_chargeObjList [i].item.RefreshItem ();
			}
		}
	}
	public override void close ()
	{
		base.close ();
		DeleteItems();
		ClearCacheData ();
		rechargeTag = RechargeTag.None;
	}
	protected override void onCloseBtnClick ()
	{
		this.close ();
	}
	// 清除缓存数据
	private void ClearCacheData()
	{
		if (excGoldProducts != null) {
			excGoldProducts.Clear ();
		}
		if (purchaseTreasureProducts != null) {
			purchaseTreasureProducts.Clear ();
		}
	}
	/// <summary>
	/// Walks backward so removals don't shift entries still to visit.
	/// </summary>
	private void DeleteItems()
	{
		if (_chargeObjList != null && _chargeObjList.Count > 0) {
			for (int i = _chargeObjList.Count-1; i >=0 ; i--) {
				rechargeObj _tempObj = _chargeObjList [i];
				_tempObj.setData (null);
				GameObject.Destroy (_tempObj.item.gameObject);
				_chargeObjList.Remove (_tempObj);
			}
		}
	}
	public override string UIName {
		get {
			return "RechargeUI";
		}
	}
}
}
