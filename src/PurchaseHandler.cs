/*
 * Runs one Android purchase on its own GameObject, which destroys itself when the purchase ends.
 * NewPurchaseHandler creates the object with the item ID and callback. PurchaseItem listens for
 * the purchased event and buys; a successful purchase shows the waiting message and consumes the
 * item, and the consume result ends the flow. The callback receives 0 after a successful consume,
 * -1 when the purchase fails and -2 when the consume fails, and the object is destroyed in each
 * case.
 */
using UnityEngine;
using UnionAssets.FLE;

public class PurchaseHandler : MonoBehaviour {

	public string itemID;

    public System.Action<int> purchaseComplete;

    private int ttlRepeat = 1;

	public void PurchaseItem(){
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);
        AndroidInAppPurchaseManager.instance.purchase(itemID);
	}

	private void OnProductPurchased(CEvent e){
		BillingResult result = e.data as BillingResult;
		// Events for other SKUs return here with the listener still registered, so handlers for
		// different items can wait at the same time.
		if(result.purchase.SKU != itemID)
        {
			return;
		}

        AndroidInAppPurchaseManager.instance.removeEventListener("on_product_purchased", OnProductPurchased);

        if (result.isSuccess)
        {
            GameObjectProvider.Instance.StartupObject("waitingMsg", null);
			ConsumeItem();
			return;
		}
        else
        {
            AndroidMessage.Create("Product Purchase Failed", result.response.ToString() + " " + result.message);
            purchaseComplete(-1);
            KillThis();
        }

		
	}

	public void ConsumeItem(){
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumed);
        AndroidInAppPurchaseManager.instance.consume(itemID);
	}
	
	
	private void OnProductConsumed(CEvent e){
		BillingResult result = e.data as BillingResult; 
		// Same SKU filter as the purchase step, keeping this handler's consume listener until its
		// own item reports back.
		if(result.purchase.SKU != itemID)
        {
			return;
		}

        AndroidInAppPurchaseManager.instance.removeEventListener("on_product_consumed", OnProductConsumed);

        if (result.isSuccess == true)
        {
            purchaseComplete(0);
            KillThis();
			return;
		}
        else
        {
            AndroidMessage.Create("Product Recieve Failed", result.response.ToString() + " " + result.message);
            purchaseComplete(-2);
            KillThis();
        }

        
	}

    public static PurchaseHandler NewPurchaseHandler(string _itemID, System.Action<int> _purchaseComplete)
    {
        GameObject go = new GameObject("PurchaseHandler");
        PurchaseHandler handler = go.AddComponent<PurchaseHandler>();

        handler.itemID = _itemID;
        handler.purchaseComplete = _purchaseComplete;
        return handler;
    }

	 private void KillThis() {
		Destroy(this.gameObject);
	 }

}
