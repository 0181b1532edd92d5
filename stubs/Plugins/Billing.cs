// Stand-in for the Android in-app billing plug-in (no store here: only what a test marks paid is owned).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

public class GoogleProductTemplate
{
	public string SKU;
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public const int RESPONSE_OK = 0;
	public const int RESPONSE_USER_CANCELED = 1;
	public const int RESPONSE_ITEM_NOT_OWNED = 8;

	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;
	public bool isSuccess { get { return response == RESPONSE_OK; } }

	public BillingResult(int response, string message, string sku = null)
	{
		this.response = response;
		this.message = message;
		if (sku != null) purchase = new GooglePurchaseTemplate { SKU = sku };
	}
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	public HashSet<string> owned = new HashSet<string>();

	public bool IsProductPurchased(string sku) { return owned.Contains(sku); }

	public void AddProduct(string sku)
	{
		if (!products.Exists(p => p.SKU == sku)) products.Add(new GoogleProductTemplate { SKU = sku });
	}
}

/// Owned = paid and not yet consumed. Setup and purchases answer at once; the product query
/// answers on the next frame (callers subscribe after asking).
public class AndroidInAppPurchaseManager : EventDispatcher
{
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	static AndroidInAppPurchaseManager _instance;
	static AndroidInventory _inventory = new AndroidInventory();
	bool retrievePending;

	static AndroidInAppPurchaseManager()
	{
		EngineHost.Cleared += () => {
			_instance = null;
			_inventory = new AndroidInventory();
			ActionBillingSetupFinished = null;
			ActionRetrieveProducsFinished = null;
		};
	}

	public static AndroidInAppPurchaseManager instance {
		get {
			if (_instance == null)
				_instance = new GameObject("AndroidInAppPurchaseManager").AddComponent<AndroidInAppPurchaseManager>();
			return _instance;
		}
	}

	public AndroidInventory inventory { get { return _inventory; } }

	/// Test hook: the product is paid for (owned until consumed) and known to the store.
	public void SetProductPaidForTest(string sku)
	{
		_inventory.AddProduct(sku);
		_inventory.owned.Add(sku);
	}


	public void loadStore()
	{
		if (ActionBillingSetupFinished != null)
			ActionBillingSetupFinished(new BillingResult(BillingResult.RESPONSE_OK, "Setup successful."));
	}

	/// <summary>
	/// Nothing is filled in: the inventory's products hold only SKUs given to
	/// SetProductPaidForTest, where a store query would load the requested products' details.
	/// </summary>
	public void retrieveProducDetails() { retrievePending = true; }

	void Update()
	{
		if (!retrievePending) return;
		retrievePending = false;
		if (ActionRetrieveProducsFinished != null)
			ActionRetrieveProducsFinished(new BillingResult(BillingResult.RESPONSE_OK, "Inventory refresh successful."));
	}

	public void purchase(string sku)
	{
		// Where Google Play would open its payment flow, this answers at once. A SKU marked paid
		// succeeds, and any other fails with the user-canceled code.
		BillingResult r = _inventory.IsProductPurchased(sku)
			? new BillingResult(BillingResult.RESPONSE_OK, "Purchase successful.", sku)
			: new BillingResult(BillingResult.RESPONSE_USER_CANCELED, "The item was not paid for.", sku);
		dispatch("on_product_purchased", r);
	}

	public void consume(string sku)
	{
		BillingResult r = _inventory.owned.Remove(sku)
			? new BillingResult(BillingResult.RESPONSE_OK, "Consume successful.", sku)
			: new BillingResult(BillingResult.RESPONSE_ITEM_NOT_OWNED, "The item is not owned.", sku);
		dispatch("on_product_consumed", r);
	}
}

/// Shows nothing: keeps the last message for the host.
public class AndroidMessage
{
	public static string lastMessage;

	static AndroidMessage()
	{
		EngineHost.Cleared += () => { lastMessage = null; };
	}

	public static AndroidMessage Create(string title, string message)
	{
		lastMessage = message;
		return new AndroidMessage();
	}
}
