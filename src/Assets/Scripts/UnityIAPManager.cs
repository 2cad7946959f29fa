/*
 * Registers the products set in the inspector with Unity IAP at Start and routes purchases through
 * it. A request, by array index or by product id, first waits in a coroutine for initialization,
 * which counts as done once OnInitialized has stored both the controller and the extensions. The
 * purchase then starts only if the store lists the product as available. The store reports back
 * through ProcessPurchase, which runs the matching product's OnPurchaseComplete, or through
 * OnPurchaseFailed, which runs OnPurchaseFailedDelegate. That delegate also runs when the
 * initialization wait times out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Util;

/// <summary>
/// One store item as set in the inspector; OnPurchaseComplete is assigned in code and runs when the
/// store confirms this product.
/// </summary>
[Serializable]
public class PurchaseProduct
{
	[SerializeField] private string AndroidId;

	[SerializeField] private string IOSId;

	[SerializeField] private UnityEngine.Purchasing.ProductType productType;

	public string PurchaseProductId { get { return AndroidId; } }

	public ProductType ProductType { get { return productType; } }

	public Action OnPurchaseComplete { get; set; }
}

public class UnityIAPManager : SingletonMonoBehaviour<UnityIAPManager>, IStoreListener
{
	private IStoreController m_StoreController;
	private IExtensionProvider m_StoreExtensionProvider;

	private const string ProductNameAppleSubscription = "com.unity3d.subscription.new";
	private const string ProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

	[SerializeField, Tooltip("初期化待ち時間(秒) 0未満なら無制限")]
	private int waitTime = -1;

	[Tooltip("課金アイテム")]
	public PurchaseProduct[] PurchaseProductArray;

	public Action OnPurchaseFailedDelegate { get; set; }

	private void Start()
	{
		initializePurchasing();
	}

	private void initializePurchasing()
	{
		if (!isInitialized) {
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			// Subscriptions are registered with store-specific ids for Apple and Google Play,
			// consumables and non-consumables with the single id, and any other type is skipped.
			foreach (var product in PurchaseProductArray) {
				switch (product.ProductType) {
					case ProductType.Consumable:
					case ProductType.NonConsumable:
						builder.AddProduct(product.PurchaseProductId, product.ProductType);
						break;

					case ProductType.Subscription:
						builder.AddProduct(
							product.PurchaseProductId, product.ProductType,
							new IDs()
							{
								{ ProductNameAppleSubscription, AppleAppStore.Name },
								{ ProductNameGooglePlaySubscription, GooglePlay.Name },
							});
						break;
				}
			}

			UnityPurchasing.Initialize(this, builder);
		}
	}

	private bool isInitialized { get { return m_StoreController != null && m_StoreExtensionProvider != null; } }

	private IEnumerator waitInitialized()
	{
		var count = 0;
		while (!isInitialized) {
			// Trace with waitTime = 3: the check passes at count 0, 1 and 2, each followed by a
			// one-second wait, and at count 3 it reports failure, about three seconds in. With
			// waitTime = 0 it fails at once.
			if (0 <= waitTime && waitTime <= count) {
				OnPurchaseFailedDelegate?.Invoke();
				yield return false;
				yield break;
			}

			yield return new WaitForSeconds(1f);
			++count;
		}

		yield return true;
	}

	// IAPのButtonからはこっち
	public void Purchase(int index)
	{
		StartCoroutine(purchase(index));
	}

	public void Purchase(string purchaseProductId)
	{
		for (var i = 0; i < PurchaseProductArray.Length; ++i) {
			// The first matching id wins; with no match nothing is bought and only an error is
			// logged.
			if (PurchaseProductArray[i].PurchaseProductId.Equals(purchaseProductId)) {
				Purchase(i);
				return;
			}
		}
		Debug.LogError(string.Format("該当なし : {0}", purchaseProductId));
	}

	private IEnumerator purchase(int index)
	{
		var waitInitialized = this.waitInitialized();
		// Running the wait as a nested coroutine leaves its last yielded bool in Current, which
		// tells whether initialization finished.
		yield return StartCoroutine(waitInitialized);

		if ((bool)waitInitialized.Current) {
			var product = m_StoreController.products.WithID(PurchaseProductArray[index].PurchaseProductId);
			if (product != null && product.availableToPurchase) {
				Debug.Log(string.Format("購入処理開始 : {0}", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			} else {
				Debug.LogError(string.Format("購入失敗 : {0}", PurchaseProductArray[index].PurchaseProductId));
			}
		}
	}

	public void RestorePurchases()
	{
		StartCoroutine(restorePurchases());
	}

	private IEnumerator restorePurchases()
	{
		Debug.Log("課金復元");
		yield return null;
	}

	/// <summary>
	/// initialize成功時に呼ばれる
	/// </summary>
	/// <param name="controller"></param>
	/// <param name="extensions"></param>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("課金処理の初期化成功");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	/// <summary>
	/// initialize失敗時に呼ばれる
	/// </summary>
	/// <param name="error"></param>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.LogError(string.Format("課金処理の初期化失敗\n{0}", error));
	}

	/// <summary>
	/// 購入完了時に呼ばれる
	/// </summary>
	/// <param name="args"></param>
	/// <returns></returns>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		foreach (var product in PurchaseProductArray) {
			if (args.purchasedProduct.definition.id.Equals(product.PurchaseProductId)) {
				product.OnPurchaseComplete?.Invoke();

				// Complete tells Unity IAP the purchase is finished and need not be delivered
				// again; unknown ids are also completed, after logging.
				return PurchaseProcessingResult.Complete;
			}
		}

		Debug.LogError(string.Format("購入処理失敗　設定されていないid : {0}", args.purchasedProduct.definition.id));
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// 購入失敗時に呼ばれる
	/// </summary>
	/// <param name="product"></param>
	/// <param name="failureReason"></param>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		OnPurchaseFailedDelegate?.Invoke();

		Debug.LogError(string.Format("購入処理失敗 : {0}, PurchaseFailureReason : {1}",
			product.definition.storeSpecificId, failureReason));
	}
}
