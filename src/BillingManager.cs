/*
 * Connects to Android in-app billing when the scene starts and records when product details have
 * loaded. Start subscribes OnBillingConnected and calls loadStore. On a successful setup, that
 * handler requests product details and subscribes OnRetrieveProductsFinised. That handler sets
 * isInited, sets state to -1 on the DiaItemData of each product the inventory reports as
 * purchased, and shows a dialog with their count. Each handler unsubscribes itself on entry, so it
 * runs once per subscription.
 */
using UnityEngine;

public class BillingManager : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance replaces any earlier one.
    /// </summary>
    public static BillingManager Instance = null;

    private static bool _isInited = false;

    public static bool isInited
    {
        get
        {
            return _isInited;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        InitBilling();
    }


    private void InitBilling()
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        AndroidInAppPurchaseManager.instance.loadStore();
    }


    private static void OnBillingConnected(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        if (result.isSuccess)
        {

            AndroidInAppPurchaseManager.instance.retrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;

        }
    }

    private static void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
        if (result.isSuccess)
        {
            _isInited = true;
            
            
            int count = 0;
            foreach (GoogleProductTemplate tpl in AndroidInAppPurchaseManager.instance.inventory.products)
            {
                if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(tpl.SKU))
                {
                    DataClass.Instance.appData.GetDiaItemById(tpl.SKU).state = -1;
                    count++;
                }

            }

            if(count > 0)
            {
                AndroidMessage.Create("Connection Responce", "You still did not receive the ( " + count.ToString() + " )item in the store.");
            }
            

        }
    }
}
