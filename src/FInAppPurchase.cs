using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store billing wrapper on the kept-alive manager object (FMessageBox.mb.inapp). Init sets up
/// Unity IAP with the game's product ids (FMessageBox.SetUpInappPurchase, at login); DoBuyPack
/// buys one product and hands its receipt to onSuccess (posted on to the server for checking), or
/// a reason to onFail. One purchase runs at a time.
/// </summary>
public class FInAppPurchase : MonoBehaviour, IStoreListener
{
	private IStoreController controller;
	private bool isInitializing;

	private string pendingId;
	private Action<string> pendingSuccess;
	private Action<string> pendingFail;

	public void Init(List<string> pProductIds)
	{
		if (controller != null || isInitializing)
			return;
		isInitializing = true;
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
			if (onFail != null) onFail("The store is not ready");
			return;
		}
		if (pendingId != null)
		{
			if (onFail != null) onFail("Another purchase is in progress");
			return;
		}
		Product product = controller.products.WithID(packId);
		if (product == null || !product.availableToPurchase)
		{
			if (onFail != null) onFail("This pack is not available");
			return;
		}
		pendingId = packId;
		pendingSuccess = onSuccess;
		pendingFail = onFail;
		controller.InitiatePurchase(product);
	}

	public void OnInitialized(IStoreController pController, IExtensionProvider extensions)
	{
		controller = pController;
		isInitializing = false;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		isInitializing = false;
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
		pendingId = null;
		pendingSuccess = null;
		pendingFail = null;
	}
}
