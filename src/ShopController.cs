/*
 * Sells six consumable packs through Unity IAP: four gem packs and two money packs. Start
 * registers the component as the shared instance and calls InitializePurchasing. That method maps
 * each pack to its Apple and Google Play IDs and hands the builder to UnityPurchasing. The store
 * answers with OnInitialized or OnInitializeFailed, and both set the flag that SystemLoaded
 * returns. BuyProductID starts a purchase, and the store reports the result later through
 * ProcessPurchase, which grants the reward, or OnPurchaseFailed, which shows a message. getPrice,
 * RestorePurchases and BuyProductID act only after both store handles are set.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;

public class ShopController : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set only by the first Start to run, so a later ShopController does not replace it. Other
    /// components reach the shop through this field; SocialController.Update, for example, waits on
    /// SystemLoaded.
    /// </summary>
    public static ShopController instance;

    /// <summary>
    /// Both handles are assigned together in OnInitialized, and IsInitialized requires both to be
    /// non-null.
    /// </summary>
    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Generic product IDs. The builder registers these, and ProcessPurchase compares against them
    /// with ordinal, case-sensitive equality.
    /// </summary>
    private string kProductID_25Coins = "25_gems";
    private string kProductID_100Coins = "100_gems";
    private string kProductID_500Coins = "500_gems";
    private string kProductID_999Coins = "999_gems";

    private string kProductID_20000Money = "20000_money";
    private string kProductID_300000Money = "300000_money";

    private string kProductIDNonConsumable = "nonconsumable";
    private string kProductIDSubscription = "subscription";

    /// <summary>
    /// Store-specific IDs that InitializePurchasing pairs with the generic IDs. The Apple money IDs
    /// differ from the generic money IDs, while the Google ones match them.
    /// </summary>
    private string kProductNameApple_25Coins = "25_gems";
    private string kProductNameApple_100Coins = "100_gems";
    private string kProductNameApple_500Coins = "500_gems";
    private string kProductNameApple_999Coins = "999_gems";
    private string kProductNameApple_20000Money = "20000_coins";
    private string kProductNameApple_300000Money = "300000_coins";
    private string kProductNameAppleNonConsumable = "com.unity3d.test.services.purchasing.nonconsumable";
    private string kProductNameAppleSubscription = "com.unity3d.test.services.purchasing.subscription";

    private string kProductNameGooglePlay_25Coins = "25_gems";
    private string kProductNameGooglePlay_100Coins = "100_gems";
    private string kProductNameGooglePlay_500Coins = "500_gems";
    private string kProductNameGooglePlay_999Coins = "999_gems";
    private string kProductNameGooglePlay_20000Money = "20000_money";
    private string kProductNameGooglePlay_300000Money = "300000_money";
    private string kProductNameGooglePlayNonConsumable = "com.unity3d.test.services.purchasing.nonconsumable";
    private string kProductNameGooglePlaySubscription = "com.unity3d.test.services.purchasing.subscription";

    /// <summary>
    /// Becomes true once the store answers initialization, whether it succeeds or fails. It means
    /// initialization has finished, not that the store is usable.
    /// </summary>
    private bool loaded;

    void Start()
    {
        if (!instance)
        {
            instance = this;
        }

        Debug.Log("Starting Shop");

        // Initializes only while no store controller has arrived yet.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // This guard applies only after OnInitialized has run. A call made while initialization is
        // still pending passes through.
        if (IsInitialized())
        {
            return;
        }

        // StandardPurchasingModule selects the platform store, and each AddProduct maps one
        // generic ID to per-store IDs through IDs.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(kProductID_25Coins, ProductType.Consumable, new IDs
        {
            { kProductNameApple_25Coins, AppleAppStore.Name},
            { kProductNameGooglePlay_25Coins, GooglePlay.Name }
        });
        builder.AddProduct(kProductID_100Coins, ProductType.Consumable, new IDs
        {
            { kProductNameApple_100Coins, AppleAppStore.Name},
            { kProductNameGooglePlay_100Coins, GooglePlay.Name }
        });
        builder.AddProduct(kProductID_500Coins, ProductType.Consumable, new IDs
        {
            { kProductNameApple_500Coins, AppleAppStore.Name},
            { kProductNameGooglePlay_500Coins, GooglePlay.Name }
        });
        builder.AddProduct(kProductID_999Coins, ProductType.Consumable, new IDs
        {
            { kProductNameApple_999Coins, AppleAppStore.Name},
            { kProductNameGooglePlay_999Coins, GooglePlay.Name }
        });
        builder.AddProduct(kProductID_20000Money, ProductType.Consumable, new IDs
        {
            { kProductNameApple_20000Money, AppleAppStore.Name},
            { kProductNameGooglePlay_20000Money, GooglePlay.Name }
        });
        builder.AddProduct(kProductID_300000Money, ProductType.Consumable, new IDs
        {
            { kProductNameApple_300000Money, AppleAppStore.Name},
            { kProductNameGooglePlay_300000Money, GooglePlay.Name }
        });

        // Initialization runs asynchronously, and this object receives the callbacks as the
        // IStoreListener.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        loaded = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // The loaded flag is set here as well, so components waiting on SystemLoaded carry on.
        // IsInitialized stays false, so BuyProductID shows the system-failure message.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        Analytics.LogException("OnInitializeFailed InitializationFailureReason:" + error, false);
        loaded = true;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Example: a purchase of "500_gems" matches the third branch and calls
        // OnPurchaseCoin(500), which grants 500 and increments the gems event by 500.
        if (string.Equals(args.purchasedProduct.definition.id, kProductID_25Coins, StringComparison.Ordinal))
        {
            Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
            OnPurchaseCoin(25);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, kProductID_100Coins, StringComparison.Ordinal))
        {
            Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
            OnPurchaseCoin(100);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, kProductID_500Coins, StringComparison.Ordinal))
        {
            Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
            OnPurchaseCoin(500);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, kProductID_999Coins, StringComparison.Ordinal))
        {
            Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
            OnPurchaseCoin(999);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, kProductID_20000Money, StringComparison.Ordinal))
        {
            Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
            OnPurchaseMoney(20000);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, kProductID_300000Money, StringComparison.Ordinal))
        {
            Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
            OnPurchaseMoney(300000);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
        {
            // The nonconsumable and subscription IDs are only logged, and no reward is granted for
            // them.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else if (string.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else
        {
            // An unrecognized ID shows the failure message and is logged to analytics.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            MsgManager.show(TextLang.get("purchase_failed_try_again"), true);
            Analytics.LogException(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id), false);
        }
        // Every branch, including an unrecognized product, returns Complete, so Unity IAP treats
        // the transaction as finished.
        return PurchaseProcessingResult.Complete;
    }

    private void OnPurchaseCoin(int coins)
    {
        // A coin flag of true marks this as a gem reward. process() runs before the reward screen
        // shows the same attr.
        MissionRewardAttr attr = new MissionRewardAttr();
        attr.coin = true;
        attr.value = coins;
        attr.process();
        RewardScreen.show(TextLang.get("earned"), attr, Color.black, Color.white);

        // The event count is the pack size cast to uint, for example 999 for the largest gem pack.
        SocialController.instance.sendEvent("EVENT_ID_GEMS", (uint) coins);
        Analytics.LogEvent("IAp_buy_package", "Gems", 0);
    }

    private void OnPurchaseMoney(int money)
    {
        // This mirrors OnPurchaseCoin, but the coin flag is false and a separate money event name
        // is used.
        MissionRewardAttr attr = new MissionRewardAttr();
        attr.coin = false;
        attr.value = money;
        attr.process();
        RewardScreen.show(TextLang.get("earned"), attr, Color.black, Color.white);

        SocialController.instance.sendEvent("EVENT_ID_COINS", (uint)money);
        Analytics.LogEvent("IAp_buy_package", "Coins", 0);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific ID, not the generic ID.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        MsgManager.show(TextLang.get("purchase_failed") + ", " + failureReason.ToString(), true);
        Analytics.LogException(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason), false);
    }

    public string getPrice(string productId)
    {
        // Example: before initialization, or when the ID is unknown or unavailable, the caller
        // receives the "not_initialized" text instead of a price.
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                return product.metadata.localizedPriceString;
            }
        }
        return TextLang.get("not_initialized");
    }

    /// <summary>
    /// A return of true only means that a restore request was sent on iOS or macOS. Any restored
    /// transactions arrive through ProcessPurchase. Every other platform returns false.
    /// </summary>
    public bool RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            Analytics.LogException("RestorePurchases FAIL. Not initialized.", false);
            return false;
        }


        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var appleButia = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback's result is only logged; rewards for restored items come from
            // ProcessPurchase.
            appleButia.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            Analytics.LogException("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform, false);
            return false;
        }
        return true;
    }

    public void BuyProductID(string productId)
    {
        try
        {

            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // The purchase completes asynchronously. The result arrives in ProcessPurchase
                    // or OnPurchaseFailed, not here.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    MsgManager.show(TextLang.get("purchase_failed_not_available"), true);
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    Analytics.LogException("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase " + productId, false);
                }
            }
            else
            {
                MsgManager.show(TextLang.get("purchase_failed_system"), true);
                Debug.Log("BuyProductID FAIL. Not initialized.");
                Analytics.LogException("BuyProductID FAIL. System Not initialized, product " + productId, false);
            }
        }
        catch (Exception e)
        {
            // Any exception from the product lookup or the purchase start is turned into a message
            // and an analytics entry instead of being rethrown.
            MsgManager.show(TextLang.get("purchase_failed_exception"), true);
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            Analytics.LogException("BuyProductID: FAIL. Exception during purchase " + productId, false);
        }
    }

    /// <summary>
    /// Other components poll this to wait until the store has answered initialization.
    /// </summary>
    public bool SystemLoaded()
    {
        return loaded;
    }
}
