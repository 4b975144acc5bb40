using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through Unity IAP. Product 0 is the monthly VIP subscription, product 1 the
/// non-consumable ad removal. receiptInfor holds the subscription's state from its receipt and is
/// null without one; autoRenewingFinish is raised once the store has answered the initialisation.
/// </summary>
public class Purchaser : IStoreListener {
	private static readonly string[] productIds = { "vip_monthly", "remove_ads" };
	private static readonly ProductType[] productTypes = { ProductType.Subscription, ProductType.NonConsumable };

	private IStoreController storeController;
	private Action<int> purchaseState;

	public SubscriptionInfo receiptInfor;

	public event CommonWorkFlow.Callback autoRenewingFinish;

	public Purchaser()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for (int i = 0; i < productIds.Length; i++)
		{
			builder.AddProduct(productIds[i], productTypes[i]);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// state gets 1 once the product is paid, 0 when the store is not ready or the purchase
	/// fails. A new purchase replaces a callback still waiting.
	/// </summary>
	public void DoIapPurchase(int index, Action<int> state)
	{
		Product product = null;
		if (storeController != null && index >= 0 && index < productIds.Length)
		{
			product = storeController.products.WithID(productIds[index]);
		}
		if (product == null || !product.availableToPurchase)
		{
			Debug.Log(">>>>>>>>>>>>>>>iap not ready:" + index);
			state(0);
			return;
		}
		purchaseState = state;
		storeController.InitiatePurchase(product);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		updateReceiptInfor();
		sendAutoRenewingFinish();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log(">>>>>>>>>>>>>>>iap init failed:" + error);
		sendAutoRenewingFinish();
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		Debug.Log(">>>>>>>>>>>>>>>iap paid:" + args.purchasedProduct.definition.id);
		if (args.purchasedProduct.definition.id == productIds[0])
		{
			updateReceiptInfor();
		}
		finishPurchase(1);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(">>>>>>>>>>>>>>>iap failed:" + product.definition.id + " " + failureReason);
		finishPurchase(0);
	}

	private void finishPurchase(int state)
	{
		Action<int> callBack = purchaseState;
		purchaseState = null;
		if (callBack != null)
		{
			callBack(state);
		}
	}

	private void updateReceiptInfor()
	{
		Product product = storeController.products.WithID(productIds[0]);
		if (product != null && product.hasReceipt)
		{
			receiptInfor = new SubscriptionManager(product, null).getSubscriptionInfo();
		}
		else
		{
			receiptInfor = null;
		}
	}

	private void sendAutoRenewingFinish()
	{
		if (autoRenewingFinish != null)
		{
			autoRenewingFinish();
		}
	}
}
