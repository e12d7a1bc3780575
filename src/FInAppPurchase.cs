using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store billing wrapper on the kept-alive manager object (FMessageBox.mb.inapp). Init sets up
/// Unity IAP with the game's product ids (FMessageBox.SetUpInappPurchase, at login); DoBuyPack
/// buys one product and hands its receipt to onSuccess (posted on to the server for checking), or
/// a reason to onFail.
/// </summary>
public class FInAppPurchase : MonoBehaviour, IStoreListener
{
	private IStoreController controller;

	private Action<string> pendingSuccess;
	private Action<string> pendingFail;

	public void Init(List<string> pProductIds)
	{
		if (controller != null)
			return;
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (string id in pProductIds)
		{
			builder.AddProduct(id, ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	public void DoBuyPack(string packId, Action<string> onSuccess, Action<string> onFail)
	{
		if (controller == null)
		{
			onFail("The store is not ready");
			return;
		}
		Product product = controller.products.WithID(packId);
		if (product == null || !product.availableToPurchase)
		{
			onFail("This pack is not available");
			return;
		}
		pendingSuccess = onSuccess;
		pendingFail = onFail;
		controller.InitiatePurchase(product);
	}

	public void OnInitialized(IStoreController pController, IExtensionProvider extensions)
	{
		controller = pController;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("IAP init failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Action<string> cb = pendingSuccess;
		ClearPending();
		if (cb != null)
		{
			cb(e.purchasedProduct.receipt);
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Action<string> cb = pendingFail;
		ClearPending();
		if (cb != null)
		{
			cb("" + reason);
		}
	}

	void ClearPending()
	{
		pendingSuccess = null;
		pendingFail = null;
	}
}
