/*
 * Runs in-app purchasing through Unity IAP. Start registers ten products with the same id on both
 * stores, and the store reports back through the IStoreListener callbacks. BuyProductID shows a
 * loading indicator, waits one second, then starts a purchase. ProcessPurchase validates the
 * receipt, logs it, grants gold, ad removal or an album through PurchaseItem, and fires the
 * one-shot OnComplete. The store controller, extension provider and init flag are static, so every
 * instance shares one store connection.
 */
using UnityEngine;
using System;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

#region IN-APP PURCHASING
public class InApp_Manager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set only in OnInitialized. Together with storeController it marks the store as ready.
    /// </summary>
    static IExtensionProvider extensionProvider;
    /// <summary>
    /// Static, so only the first instance to run Start calls InitializePurchasing, even when more
    /// instances are created later.
    /// </summary>
    static bool isInitialized = false;
    /// <summary>
    /// One-shot callback. ProcessPurchase invokes it after a validated purchase and then clears it,
    /// so callers set it again before each purchase.
    /// </summary>
    public static System.Action OnComplete;
    public const string productId1 = "gold_2500";
    public const string productId2 = "gold_7000";
    public const string productId3 = "gold_20000";
    public const string productId4 = "gold_50000";
    public const string productId5 = "remove_ad";
    public const string productId6 = "music_02";
    public const string productId7 = "music_03";
    public const string productId8 = "music_04";
    public const string productId9 = "music_05";
    public const string productId10 = "gold_300000";

    /// <summary>
    /// Indexed by (int)INAPPITEM, so the order must match that enum. For example, ITEM_300000 is 4
    /// and productList[4] is productId10, "gold_300000". REMOVE_ADS is 5 and maps to productId5.
    /// </summary>
    string[] productList = new string[]
    {
        productId1,
        productId2,
        productId3,
        productId4,
        productId10,
        productId5,
        productId6,
        productId7,
        productId8,
        productId9,
    };
    
    static IStoreController storeController = null;
    
    /// <summary>
    /// Assigned only by the Instance getter. A component placed in a scene some other way is not
    /// returned by Instance.
    /// </summary>
    private static InApp_Manager _instance;

    /// <summary>
    /// Calls InitializePurchasing only once per process, guarded by the static flag. Readiness then
    /// waits for the asynchronous OnInitialized.
    /// </summary>
    private void Start()
    {
        if (!isInitialized)
        {
            isInitialized = true;
            InitializePurchasing();
        }
    }
    
    public void Init()
    {
        
    }
    

    
    /// <summary>
    /// True only after OnInitialized has stored both references. After OnInitializeFailed it stays
    /// false.
    /// </summary>
    private bool IsInitialized()
    {
        return (storeController != null && extensionProvider != null);
    }
    /// <summary>
    /// Returns early if a controller already exists. Otherwise it builds the product catalog and
    /// starts the asynchronous initialization.
    /// </summary>
    public void InitializePurchasing() {
        
        if (IsInitialized())
        {
            return;
        }

        var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(module);
        // Each product maps the same id to both the Apple and Google stores, so the store-specific
        // id in a receipt equals the product id. GetItemCategory and PurchaseItem rely on that
        // when they switch on receipt ids.
        builder.AddProduct(productId1, ProductType.Consumable, new IDs(){{productId1, AppleAppStore.Name},{productId1, GooglePlay.Name},});
        builder.AddProduct(productId2, ProductType.Consumable, new IDs(){{productId2, AppleAppStore.Name},{productId2, GooglePlay.Name},});
        builder.AddProduct(productId3, ProductType.Consumable, new IDs(){{productId3, AppleAppStore.Name},{productId3, GooglePlay.Name},});
        builder.AddProduct(productId4, ProductType.Consumable, new IDs(){{productId4, AppleAppStore.Name},{productId4, GooglePlay.Name},});
        // The gold packs are Consumable and can be bought repeatedly. remove_ad and the four music
        // albums are NonConsumable.
        builder.AddProduct(productId5, ProductType.NonConsumable, new IDs(){{productId5, AppleAppStore.Name},{productId5, GooglePlay.Name},});
        builder.AddProduct(productId6, ProductType.NonConsumable, new IDs(){{productId6, AppleAppStore.Name},{productId6, GooglePlay.Name},});
        builder.AddProduct(productId7, ProductType.NonConsumable, new IDs(){{productId7, AppleAppStore.Name},{productId7, GooglePlay.Name},});
        builder.AddProduct(productId8, ProductType.NonConsumable, new IDs(){{productId8, AppleAppStore.Name},{productId8, GooglePlay.Name},});
        builder.AddProduct(productId9, ProductType.NonConsumable, new IDs(){{productId9, AppleAppStore.Name},{productId9, GooglePlay.Name},});
        builder.AddProduct(productId10, ProductType.Consumable, new IDs(){{productId10, AppleAppStore.Name},{productId10, GooglePlay.Name},});

		// Completes later through OnInitialized or OnInitializeFailed, passing this component as
		// the listener.
		UnityPurchasing.Initialize(this, builder);
    }
    
    
    
    
    /// <summary>
    /// The loading indicator goes up at once. Every failure path inside the delayed call hides it
    /// again. On a started purchase it stays up until ProcessPurchase or OnPurchaseFailed hides it.
    /// </summary>
    public void BuyProductID(INAPPITEM Item)
    {
        string productId = productList[(int)Item];
        
        if (Data_Manager.Instance != null)
        {
            Data_Manager.Instance.ShowLoadingIndicator();
        }

        // The purchase attempt runs one second later through LeanTween, so BuyProductID itself
        // returns immediately.
        LeanTween.delayedCall(1, () =>
        {
            try
            {
                if (IsInitialized())
                {
                    Product p = storeController.products.WithID(productId);

                    // The purchase starts only if the product exists in the catalog and the store
                    // marks it available. Otherwise it falls through to the failure branch.
                    if (p != null && p.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", p.definition.id));
                        storeController.InitiatePurchase(p);
                    }
                    else
                    {
                        if (Data_Manager.Instance != null)
                        {
                            Data_Manager.Instance.HideLoadingIndicator();
                        }
                        
                        Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    }
                }
                else
                {
                    if (Data_Manager.Instance != null)
                    {
                        Data_Manager.Instance.HideLoadingIndicator();
                    }
                    Debug.Log("BuyProductID FAIL. Not initialized.");
                }
            }
            catch (Exception e)
            {
                if (Data_Manager.Instance != null)
                {
                    Data_Manager.Instance.HideLoadingIndicator();
                }
                Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            }
        });
    }
    
    
    
    
    /// <summary>
    /// Runs only on iPhone or macOS players through the Apple extension. Elsewhere it just logs.
    /// The restore callback records and logs the result.
    /// </summary>
    public void RestorePurchase()
    {
        
        
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = extensionProvider.GetExtension<IAppleExtensions>();
            bool re = false;
            apple.RestoreTransactions((result) => {
                re = result;
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    
    

    
    /// <summary>
    /// Store callback on success. It fills the shared static references, and from then on
    /// IsInitialized is true.
    /// </summary>
    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        Debug.Log("OnInitialized : PASS");
        storeController = sc;
        extensionProvider = ep;
    }

    
    /// <summary>
    /// Only logs. The controller stays null, so later BuyProductID calls take the "Not initialized"
    /// path.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
    }
    
    
    
    
    /// <summary>
    /// Validates the receipt. Only if validation passes does it grant content and fire OnComplete.
    /// It then hides the indicator and returns Complete, even when validation failed and nothing
    /// was granted.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        var validPurchase = true;
        // The validator is built from the Google and Apple tangle data and the application
        // identifier. A receipt that fails the check raises IAPSecurityException, caught below.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
            Debug.Log("Receipt is valid. Contents:");
            IPurchaseReceipt productReceipt = null;
            // Only the first receipt is used. The loop breaks after logging it.
            foreach (IPurchaseReceipt purchaseReceipt in result)
            {
                productReceipt = purchaseReceipt;
                Debug.Log(purchaseReceipt.productID);
                Debug.Log(purchaseReceipt.purchaseDate);
                Debug.Log(purchaseReceipt.transactionID);                
                break;
            }

            // Looks up the catalog product by the receipt's store id to read its localized price
            // and currency for the purchase log.
            var product = storeController.products.WithStoreSpecificID(productReceipt.productID);
            // Logs one unit. The localized price is converted to double, and the category comes
            // from GetItemCategory.
            Native_Manager.PurchaseLog(productReceipt.productID, args.purchasedProduct.definition.id, GetItemCategory(productReceipt.productID), quantity: 1, amount: Convert.ToDouble(product.metadata.localizedPrice), product.metadata.isoCurrencyCode, productReceipt.transactionID);
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }


        if (validPurchase)
        {
            PurchaseItem(args.purchasedProduct.definition.id);
            // The callback fires at most once per assignment, because it is cleared right after
            // the call.
            if (OnComplete != null)
            {
                OnComplete();
                OnComplete = null;
            }
        }

        if (Data_Manager.Instance != null)
        {
            Data_Manager.Instance.HideLoadingIndicator();
        }
        return PurchaseProcessingResult.Complete;
    }
    
    /// <summary>
    /// Maps a product id to a log category. For example, "music_03" gives "MUSIC" and "gold_300000"
    /// gives "GOLD". An unknown id is returned unchanged as its own category.
    /// </summary>
    static string GetItemCategory(string itemID)
    {
        string category = itemID;
        switch (itemID)
        {
            case productId1:
            case productId2:
            case productId3:
            case productId4:
                category = "GOLD";
                break;
            
            case productId5:
                category = "RemoveAD";
                break;
            
            case productId6:
            case productId7:
            case productId8:
            case productId9:
                category = "MUSIC";
                break;
            
            case productId10:
                category = "GOLD";
                break;
                
        }

        return category;
    }
    
    /// <summary>
    /// Grants content by product id. For example, "gold_7000" sets goldVal to 7000, and that is
    /// added to the coins. The non-gold cases leave goldVal at 0, and AddCoin is still called with
    /// 0.
    /// </summary>
    static void PurchaseItem(string itemID)
    {
        int goldVal = 0;
        switch (itemID)
        {
            case productId1:
                goldVal = 2500;
                break;
            
            case productId2:
                goldVal = 7000;
                break;
            
            case productId3:
                goldVal = 20000;
                break;
            
            case productId4:
                goldVal = 50000;
                break;
            
            case productId10:
                goldVal = 300000;
                break;
            
            case productId5:
                // Saves the ad-free flag in PlayerPrefs. GameObject.Find only finds active
                // objects, so the popup is hidden only if it is currently showing.
                PlayerPrefs.SetInt("RemoveAds", 1);
                var popup = GameObject.Find("AdFreePopup");
                if (popup)
                {
                    GameObject.Find("AdFreePopup").SetActive(false);
                }
                break;
            
			
            // Album ids are offset by one from the product ids: music_02 unlocks ALBUM_2 through
            // PlayerData.
            case productId6:
                PlayerData.instance.AddMusicItem("ALBUM_2");
                break;
            
			case productId7:
                PlayerData.instance.AddMusicItem("ALBUM_3");
                break;
			
			case productId8:
                PlayerData.instance.AddMusicItem("ALBUM_4");
                break;
			
			case productId9:
                PlayerData.instance.AddMusicItem("ALBUM_5");
                break;
			
        }
        if (Data_Manager.Instance != null)
        {
            Data_Manager.Instance.AddCoin(goldVal);
        }
        

    }
    
    
    
    
    /// <summary>
    /// Store callback for a failed or cancelled purchase. It hides the indicator BuyProductID
    /// showed and logs the product and reason.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (Data_Manager.Instance != null)
        {
            Data_Manager.Instance.HideLoadingIndicator();
        }
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Returns null until the store has initialized, so callers must handle null. The item index
    /// follows the same productList mapping as BuyProductID.
    /// </summary>
    public Product GetProduct(INAPPITEM Item)
    {
        if (IsInitialized())
        {
            string productId = productList[(int)Item];
            return storeController.products.WithID(productId);
        }
        else
        {
            return null;
        }
    }

   
    


    /// <summary>
    /// Lazily creates a persistent GameObject carrying this component. Its Start then runs the
    /// one-time initialization.
    /// </summary>
    public static InApp_Manager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("InApp_Manager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<InApp_Manager>();
            }

            return _instance;
        }
    }
    
}
#endregion
