using UnityEngine;
using UnityEngine.Purchasing;

namespace NORDEREN
{
	/// <summary>
	/// The store: registers the treasure products with the billing SDK and buys them. A paid
	/// purchase goes to GameManager.OnPurchaseTreasure with the product (which sends it to the
	/// server); a failed or impossible one with null, which only lifts the input mask.
	/// </summary>
	public class PurchaserManager : PersistentSingleton<PurchaserManager>, IStoreListener
	{
		private IStoreController m_StoreController;
		private IExtensionProvider m_StoreExtensionProvider;

		public bool IsInitialized()
		{
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		/// <summary>
		/// Registers the products: one entry per index of the three lists, named by its default
		/// id, with its id in each store.
		/// </summary>
		public void SetProductIDs(string[] appleIDs, string[] googleIDs, string[] defaultIDs)
		{
			if (IsInitialized())
			{
				return;
			}
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			for (int i = 0; i < defaultIDs.Length; i++)
			{
				IDs ids = new IDs();
				if (i < appleIDs.Length) ids.Add(appleIDs[i], AppleAppStore.Name);
				if (i < googleIDs.Length) ids.Add(googleIDs[i], GooglePlay.Name);
				builder.AddProduct(defaultIDs[i], ProductType.Consumable, ids);
			}
			UnityPurchasing.Initialize(this, builder);
		}

		/// <summary>
		/// Every product the store knows, or null before the store is ready.
		/// </summary>
		public Product[] productMetadata()
		{
			if (!IsInitialized())
			{
				return null;
			}
			return m_StoreController.products.all;
		}

		public void BuyProductID(string productId)
		{
			if (!IsInitialized())
			{
				Debug.LogError("BuyProductID FAIL. Not initialized.");
				PersistentSingleton<GameManager>.Instance.OnPurchaseTreasure(null);
				return;
			}
			Product product = m_StoreController.products.WithID(productId);
			if (product == null)
			{
				Debug.LogError("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase: " + productId);
				PersistentSingleton<GameManager>.Instance.OnPurchaseTreasure(null);
				return;
			}
			Debug.Log("Purchasing product asychronously: " + product.definition.id);
			m_StoreController.InitiatePurchase(product);
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log("OnInitialized: PASS");
			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			Debug.Log("ProcessPurchase: PASS. Product: " + args.purchasedProduct.definition.id);
			PersistentSingleton<GameManager>.Instance.OnPurchaseTreasure(args.purchasedProduct);
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			Debug.Log("OnPurchaseFailed: " + (product != null ? product.definition.storeSpecificId : "?") + ", PurchaseFailureReason: " + failureReason);
			PersistentSingleton<GameManager>.Instance.OnPurchaseTreasure(null);
		}
	}
}
