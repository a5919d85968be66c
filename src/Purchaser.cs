/*
 * Wraps Unity IAP: it registers three consumable coin packs and one non-consumable, starts store
 * initialization and purchases, and turns completed purchases into events for the rest of the
 * game. StartCustom or InitializePurchasing must run first, because until OnInitialized stores the
 * controller and extension provider, every buy, restore or receipt check returns without doing
 * anything. A purchase goes from BuyProductID through InitiatePurchase to the store, which calls
 * ProcessPurchase back. There each known ID raises eventBuyCach with a coin amount, or raises
 * eventBuyADSSkip. CheckADSSkip raises eventBuyADSSkip again at startup when an Android receipt
 * shows the non-consumable as purchased.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Linq;
using System.Globalization;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These are static, so the controller stored by one instance's OnInitialized is shared by
    /// every Purchaser. IsInitialized needs both this and the extension provider to be set.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Store product IDs. ProcessPurchase compares against them ordinally, so case matters.
    /// </summary>
    public static string kProductIDConsumable1 = "donatelow";
    public static string kProductIDConsumable2 = "donatemidle";
    public static string kProductIDConsumable3 = "donatultra";
    public static string kProductIDNonConsumableCustom = "adsdelete";
    
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";


    /// <summary>
    /// Raised from ProcessPurchase with the coin amount of a consumable pack: 250, 500 or 1000.
    /// Subscribers run synchronously inside the store callback.
    /// </summary>
    public event System.Action<int> eventBuyCach;
    /// <summary>
    /// Raised on a new purchase of the non-consumable, and again from CheckADSSkip when an existing
    /// Android receipt is found, so handlers should tolerate being called more than once.
    /// </summary>
    public event System.Action eventBuyADSSkip;


    /// <summary>
    /// JSON keys used to dig into the nested layers of the receipt.
    /// </summary>
    string INAPP_PURCHASE_DATA = "INAPP_PURCHASE_DATA";
    string purchaseState = "purchaseState";

    public void StartCustom()
    {
		// Skips the Initialize call once a controller has been stored.
		if(m_StoreController==null) InitializePurchasing();
    }

    static Action<bool> ck;

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // Only the four products added below are registered with the store, so BuyProductID and
        // WithID work only with those IDs.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(kProductIDConsumable1, ProductType.Consumable);
        builder.AddProduct(kProductIDConsumable2, ProductType.Consumable);
        builder.AddProduct(kProductIDConsumable3, ProductType.Consumable);

    	builder.AddProduct(kProductIDNonConsumableCustom, ProductType.NonConsumable);

        // Initialization is asynchronous: the result arrives later through OnInitialized or
        // OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);

    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyConsumable1()
    {
        BuyProductID(kProductIDConsumable1);
    }

    public void BuyConsumable2()
    {
        BuyProductID(kProductIDConsumable2);
    }

    public void BuyConsumable3()
    {
        BuyProductID(kProductIDConsumable3);
    }

	public void BuyNonConsumable()
    {
        BuyProductID(kProductIDNonConsumableCustom);
    }



	/// <summary>
	/// Walks a receipt loaded from Resources through the same nesting that CheckADSSkip uses: the
	/// outer object, then Payload, then json, then the purchase data and state. Each level is a
	/// JSON string that is decoded again.
	/// </summary>
	void TestJson()
    {
        TextAsset textAsset = GameObject.Instantiate(Resources.Load<TextAsset>("abc"));
        string str = textAsset.text;
        Dictionary<string, object> dic = (Dictionary<string, object>)MiniJson.JsonDecode (str);
        Dictionary<string, object> Payload = (Dictionary<string, object>)MiniJson.JsonDecode(dic["Payload"].ToString());
        Dictionary<string, object> json = (Dictionary<string, object>)MiniJson.JsonDecode(Payload["json"].ToString());
        Dictionary<string, object> purchaseData = (Dictionary<string, object>)MiniJson.JsonDecode(json[INAPP_PURCHASE_DATA].ToString());
        Dictionary<string, object> purchaseStateInfo = (Dictionary<string, object>)MiniJson.JsonDecode(json[purchaseState].ToString());
    }

    public void CheckADSSkip()
    {
        if (IsInitialized())
        {
            // A non-consumable has a receipt only once it has been bought, so an unbought product
            // falls through with no event.
            var product = m_StoreController.products.WithID(kProductIDNonConsumableCustom);

            if (product != null && product.hasReceipt)
            {
                Dictionary<string, object> dicReceipt = MiniJson.JsonDecode(product.receipt) as Dictionary<string, object>;
                if (dicReceipt == null)
                    return;

                // The receipt is JSON whose Payload field is itself a JSON string. On Android that
                // string holds a json field, a third level of JSON, which carries purchaseState.
                string Payload = (string)dicReceipt["Payload"];

                if(Application.platform == RuntimePlatform.Android)
                {
                    Dictionary<string, object> dicPayload = MiniJson.JsonDecode(Payload) as Dictionary<string, object>;
                    string json = (string)dicPayload["json"];

                    Dictionary<string, object> dicPurchaseInfo = MiniJson.JsonDecode(json) as Dictionary<string, object>;
                    int tempPurchaseState = -1;
                    // Parsed with the en-US culture, so the state reads the same whatever the
                    // device locale is.
                    int.TryParse(dicPurchaseInfo[purchaseState].ToString()
                    , NumberStyles.Any
                    , new CultureInfo("en-US"), out tempPurchaseState);

                    // A state of 0 raises the ad-skip event; any other state raises nothing.
                    if(tempPurchaseState == 0)
                    {
                        if (eventBuyADSSkip != null) eventBuyADSSkip();
                    }
                }
            }
        }
    }

    void BuyProductID( string productId )
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            // Unknown or unavailable products, and calls made before initialization, are dropped
            // with no callback. The caller then gets neither ProcessPurchase nor OnPurchaseFailed.
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                
            }
        }
        else
        {
            
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            return;
        }

        // Restore runs only on Apple platforms, and the result callback ignores whether it
        // succeeded. Restored transactions arrive again through ProcessPurchase, which raises the
        // matching events.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                return;
            });
        }
        else
        {
			return ;
			
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // Called only after the controller is stored, because CheckADSSkip returns early until
        // IsInitialized is true.
        CheckADSSkip();
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Returning Complete for every ID, unrecognized ones included, tells the store the transaction
    /// is finished. Rewards go out only through the events, so handlers need to be subscribed
    /// before the store can deliver a purchase.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable1, StringComparison.Ordinal))
        {

            if(eventBuyCach != null) eventBuyCach(250);
            
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable2, StringComparison.Ordinal))
        {
            if(eventBuyCach != null) eventBuyCach(500);
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable3, StringComparison.Ordinal))
        {
            if (eventBuyCach != null) eventBuyCach(1000);
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumableCustom, StringComparison.Ordinal))
        {
            if (eventBuyADSSkip != null) eventBuyADSSkip();
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific ID and the reason only. No event is raised, so a failure is
        // visible only in the log.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
