using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// A single instance that survives scene loads. Later copies destroy themselves in Start.
    /// </summary>
    public static Purchaser iap;

    // These are the Unity IAP objects that manage purchasing.
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    // General product identifiers for the non-consumable products.
    // Use these handles in the code to reference which product to purchase. Also use these values when defining the Product Identifiers on the store.

    public static string kProductIDNonConsumableAds =  "lrm.iap.ads";
    /// <summary>
    /// These IDs must match the store identifiers exactly, because ProcessPurchase compares them
    /// ordinally, which is case-sensitive.
    /// </summary>
    public static string kProductIDNonConsumableSandbox = "lmr.iap.sandbox";

    /// <summary>
    /// The first instance keeps itself across scenes and starts initialization unless the static
    /// store controller is already set.
    /// </summary>
    private void Start() 
    {
        if(iap == null)
        {
            DontDestroyOnLoad(gameObject);
            iap = this;
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }
        else
        {
            Debug.Log("KILLING PURCHASER");
            Destroy(gameObject);
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }


        // Both products are non-consumable, so the store tracks them per account and they can come
        // back through a restore.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        

        builder.AddProduct(kProductIDNonConsumableAds, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumableSandbox, ProductType.NonConsumable);


        // Initialization is asynchronous. OnInitialized or OnInitializeFailed is called later, and
        // until then the buy methods only log and return.
        UnityPurchasing.Initialize(this, builder);
    }


    public bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyIapAds()
    {
        BuyProductID(kProductIDNonConsumableAds);
    }

    public void BuyIapSandbox()
    {
        BuyProductID(kProductIDNonConsumableSandbox);
    }


    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect ProcessPurchase(...) or OnPurchaseFailed(...) to be called.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retry initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Nothing retries here. Buy and restore calls keep logging "Not initialized" until
    /// InitializePurchasing succeeds.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// New purchases and restored ones both arrive here. Each branch only sets a saved flag, so a
    /// repeat delivery sets the same flag again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (string.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumableAds, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            Debug.Log("############################ just bought ads ######################");
            // The analytics event is sent only after more than one play.
            if (GameData.gD.noPlays > 1)
            {
                GameAnalytics.NewDesignEvent("RemovedAdsEuropa", GameData.gD.europaLevel);
            }
            GameData.gD.iapAdsRemoved = true;
            GameData.gD.Save();
        }

        if (string.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumableSandbox, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            Debug.Log("############################ just bought sandbox ######################");
            if (GameData.gD.noPlays > 1)
            {
                GameAnalytics.NewDesignEvent("BoughtSandbox", GameData.gD.europaLevel);
            }

            GameData.gD.iapSandbox = true;
            GameData.gD.Save();
            // Reloads the menu so it reflects the unlocked sandbox.
            SceneManager.LoadScene("Menu");
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Nothing is saved on failure. Purchase flags change only in ProcessPurchase.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
