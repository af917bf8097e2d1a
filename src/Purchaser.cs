/*
 * Sets up Unity IAP with a list of consumable products and three non-consumable ones, starts
 * purchases, and passes each completed purchase to a coroutine that posts its details to a remote
 * endpoint and acts on the reply. The store controller and extension provider are static and are
 * filled only by the OnInitialized callback, so every static query here needs initialization to
 * have finished first. Awake publishes the instance and Start triggers initialization once.
 * BuyProductID starts a store purchase, and the store then calls ProcessPurchase, which shows a
 * spinner and runs VerifyPurchaseRemote on the game controller.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Static, so it is shared by every Purchaser instance and outlives any one of them; Start
    /// checks it to avoid initializing again.
    /// </summary>
    private static IStoreController m_StoreController;

    private static IExtensionProvider m_StoreExtensionProvider;


    /// <summary>
    /// Holds the last Purchaser to run Awake; checkStoreInitialize treats null as not ready.
    /// </summary>
    public static Purchaser Instance
    {
        get;
        set;
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }


    /// <summary>
    /// Initialization is asynchronous: UnityPurchasing.Initialize returns at once and the store
    /// later calls OnInitialized or OnInitializeFailed, so the guard below only sees an
    /// initialization that has already finished.
    /// </summary>
    public void InitializePurchasing()
    {
        Debug.Log("SWIRLYSTORE: Initialize purchasing");
        if (IsInitialized())
        {
            Debug.Log("SWIRLYSTORE: Already initialzied");
            return;
        }
        ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < IAPGameConstants.consumableIAPKeys.Length; i++)
        {
            Debug.Log("SWIRLYSTORE: Add product: " + IAPGameConstants.consumableIAPKeys[i]);
            configurationBuilder.AddProduct(IAPGameConstants.consumableIAPKeys[i], ProductType.Consumable);
        }
        // noAdskeys must hold at least three entries; each is registered as non-consumable, so its
        // receipt stays with the product and isProductPurchased can report ownership.
        configurationBuilder.AddProduct(IAPGameConstants.noAdskeys[0], ProductType.NonConsumable);
        configurationBuilder.AddProduct(IAPGameConstants.noAdskeys[1], ProductType.NonConsumable);
        configurationBuilder.AddProduct(IAPGameConstants.noAdskeys[2], ProductType.NonConsumable);
        Debug.Log("SWIRLYSTORE: Add other products");
        UnityPurchasing.Initialize(this, configurationBuilder);
        Debug.Log("SWIRLYSTORE: End initialize");
    }

    private static bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// This and the next two lookups dereference m_StoreController directly, so they need a
    /// completed initialization and an ID registered in InitializePurchasing; checkStoreInitialize
    /// can be called first.
    /// </summary>
    public static bool isProductPurchased(string ProductId)
    {
        return m_StoreController.products.WithID(ProductId).hasReceipt;
    }

    public static string GetCurrencyForRealProduct(string ProductId)
    {
        return m_StoreController.products.WithID(ProductId).metadata.isoCurrencyCode;
    }

    public static string getLocalizedPrice(string ProductId)
    {
        Debug.Log("check price for: " + ProductId + " = " + m_StoreController.products.WithID(ProductId).metadata.localizedPriceString);
        return m_StoreController.products.WithID(ProductId).metadata.localizedPriceString;
    }

    /// <summary>
    /// Returns false both when no Purchaser has woken yet and when the store callback has not
    /// arrived.
    /// </summary>
    public static bool checkStoreInitialize()
    {
        if (Instance == null)
        {
            return false;
        }
        return IsInitialized();
    }

    public static void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
        // Restore runs only on Apple platforms; everywhere else it just logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            IAppleExtensions extension = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback reports only whether the restore ran; any restored items come back
            // through ProcessPurchase.
            extension.RestoreTransactions(delegate (bool result)
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
            return;
        }
        Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        Debug.Log("SWIRLYSTORE: Even OnInitialized");
        // Both must be set before IsInitialized returns true.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// The fields stay null, so purchases and lookups remain unavailable until a later
    /// InitializePurchasing call succeeds.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        Debug.Log("SWIRLYSTORE: Error oninitializedfailed " + error);
    }

    /// <summary>
    /// Returning Complete tells the store the transaction is finished right away, before the remote
    /// check has replied; granting happens later in VerifyPurchaseRemote. The coroutine runs on the
    /// GameControllerScript found in the scene, so one must exist.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        ((GameControllerScript)FindObjectOfType(typeof(GameControllerScript))).ShowLoadingSpinner(true);
        Debug.Log("swirly ////////////////// 2   " + args.purchasedProduct.definition.id + "  " + args.purchasedProduct.transactionID + " " + args.purchasedProduct.receipt);
        // Each key becomes a form field name in the post; "sig" is sent empty.
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("store", "Android");
        dictionary.Add("android_bid", "com.zenlalin.swirly");
        dictionary.Add("pid", args.purchasedProduct.definition.id);
        dictionary.Add("tid", args.purchasedProduct.transactionID);
        dictionary.Add("rec", args.purchasedProduct.receipt);
        dictionary.Add("sig", "");
        dictionary.Add("ver", "1.9.1.0.android");
        ((GameControllerScript)FindObjectOfType(typeof(GameControllerScript))).StartCoroutine(VerifyPurchaseRemote(dictionary));

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Copies every entry of dic into a form, posts it and waits for the reply. dic must contain
    /// "pid", "rec" and "sig". The spinner is closed after each branch.
    /// </summary>
    public static IEnumerator VerifyPurchaseRemote(Dictionary<string, string> dic)
    {
        string id = dic["pid"];
        string receipt = dic["rec"];
        string signature = dic["sig"];
        Debug.Log("START VERYFY PURCHASE CO !!! " + id + " " + receipt + " " + signature);
        WWWForm form = new WWWForm();
        foreach (string key in dic.Keys)
        {
            form.AddField(key, dic[key]);
        }
        WWW www = new WWW("https://www.zenlalin.example/activate/iapverify.php", form);
        yield return www;
        // An empty error means the request completed, and the reply text is then compared with two
        // fixed codes.
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("*** Start verification");
            // This reply adds one gem, refreshes the gem display and records analytics, without
            // calling ProductPurchased.
            if (www.text == "SWFtZQUCACpico4")
            {
                Debug.Log("*** Verification failed");
                Settings.gemsValue = Settings.gemsValue + 1;
                ((GameControllerScript)FindObjectOfType(typeof(GameControllerScript))).updateGemsText();
                SwirlyUtils.RecordAnalyticsHit("MONETIZATION", "Buy IAP (FAKE)", string.Format("Buy {0} ({1})", id, "VGPCO / "), 0);
            }
            else if (www.text == "cmlnaAUCAIok3FI")
            {
                // This reply grants the product through SwirlyUtils.ProductPurchased and records a
                // successful hit.
                Debug.Log("*** Verification code and PURCHSED! cmlnaAUCAIok3FI");
                SwirlyUtils.ProductPurchased(id, "VerifyPurchaseRemote");
                SwirlyUtils.RecordAnalyticsHit("MONETIZATION", "Buy IAP (OK)", string.Format("Buy {0} ({1})", id, "VerifyPurchaseRemote"), 0);
            }
            else
            {
                // Any other reply is handled like the first code: one gem plus an analytics hit.
                Debug.Log("*** Verification bad response");
                Settings.gemsValue = Settings.gemsValue + 1;
                ((GameControllerScript)FindObjectOfType(typeof(GameControllerScript))).updateGemsText();
                SwirlyUtils.RecordAnalyticsHit("MONETIZATION", "Buy IAP (BAD RESPONSE)", string.Format("Buy {0} ({1})", id, "VGPCO / "), 0);
            }
        }
        else
        {
            // On a transport error the product is granted anyway, under its own source label.
            Debug.Log("*** Verification connection issue");
            SwirlyUtils.ProductPurchased(id, "VerifyPurchaseRemote_CONNECTIONISSUE");
            SwirlyUtils.RecordAnalyticsHit("MONETIZATION", "Buy IAP (CONNECTION ISSUE)", string.Format("Buy {0} ({1})", id, "VGPCO / "), 0);
        }
        ((GameControllerScript)FindObjectOfType(typeof(GameControllerScript))).CloseLoadingSpinner();
    }

    /// <summary>
    /// Only starts the purchase; the result comes back later through ProcessPurchase or
    /// OnPurchaseFailed.
    /// </summary>
    public void BuyProductID(string productId)
    {
        Debug.Log(" " + productId);

        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            // A null product covers IDs that were never registered in InitializePurchasing.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Only logs; ProcessPurchase is never reached, so no spinner is shown.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
