using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Purchasing;
using UnityEngine.UI;





/// <summary>
/// Store listener for the gem and pack products. It registers seven products plus a subscription,
/// fills six currency labels and six price labels, and grants rewards from ProcessPurchase through
/// addCoinGem.
/// </summary>
public class IAPManagerGem : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set in Awake with no check for an existing instance, so the last IAPManagerGem to wake is
    /// the one this refers to.
    /// </summary>
    public static IAPManagerGem instance { get; set; }


    /// <summary>
    /// Both arrays need at least six entries. Start and OnInitialized write indices 0 to 5 without
    /// bounds checks, so a shorter array throws IndexOutOfRangeException.
    /// </summary>
    public Text[] arrayCurrencyText;
    public Text[] arrayPriceText;
    private string[] arrayCurrency;   
    /// <summary>
    /// Holds the ISO currency code of the last available product seen in OnInitialized. All six
    /// currency labels show this single code.
    /// </summary>
    private string _Currency;   

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The fixed count of six matches the six labels. These cached GameSetting values stay on
        // screen until the store reports real ones in OnInitialized.
        for (int i = 0; i < 6; i++)
        {
            arrayCurrencyText[i].text = GameSetting.IAP_Currency;
        }


        // Reads fixed slots of the shared GameSetting.localPriceArray, which must hold at least
        // eight entries because index 7 is read.
        arrayPriceText[0].text = GameSetting.localPriceArray[0];
        arrayPriceText[1].text = GameSetting.localPriceArray[1];
        arrayPriceText[2].text = GameSetting.localPriceArray[2];
        arrayPriceText[3].text = GameSetting.localPriceArray[6];
        arrayPriceText[4].text = GameSetting.localPriceArray[7];
        arrayPriceText[5].text = GameSetting.localPriceArray[7];
    }

    /// <summary>
    /// Static, so these are shared by every IAPManagerGem instance. IAPManagerStarterPack keeps its
    /// own separate pair.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    // Product identifiers for all products capable of being purchased: 
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

    // General product identifiers for the consumable, non-consumable, and subscription products.
    // Use these handles in the code to reference which product to purchase. Also use these values 
    // when defining the Product Identifiers on the store. Except, for illustration purposes, the 
    // kProductIDSubscription - it has custom Apple and Google identifiers. We declare their store-
    // specific mapping to Unity Purchasing's AddProduct, below.
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";

    public static string kProductIDSubscription = "subscription";

    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription = "com.kitchen.cookinggame";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription = "com.kitchen.cookinggame";

    /// <summary>
    /// Clearing the controller makes IsInitialized false, so every enable rebuilds the
    /// configuration and calls UnityPurchasing.Initialize again, even after an earlier success.
    /// </summary>
    void OnEnable()
    {
        m_StoreController = null;
        InitializePurchasing();


    }



    /// <summary>
    /// Initialization is asynchronous. Until OnInitialized runs, BuyProductID and RestorePurchases
    /// only log and return.
    /// </summary>
    public void InitializePurchasing()
    {

        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct("com.kitchen.cookinggame.5gems", ProductType.Consumable);
        // Each identifier registered here must match the strings in buyIAPs, addCoinGem and
        // ProcessPurchase character for character, because all of those comparisons are ordinal
        // and case-sensitive.
        builder.AddProduct("com.kitchen.cookinggame.45gems", ProductType.Consumable);
        builder.AddProduct("com.kitchen.cookinggame.100gems", ProductType.Consumable);

        builder.AddProduct("com.kitchen.cookinggame.kitchenpack", ProductType.Consumable);
        builder.AddProduct("com.kitchen.cookinggame.restaurantpack", ProductType.Consumable);
        builder.AddProduct("com.kitchen.cookinggame.megachefpack", ProductType.Consumable);
        // Registered as NonConsumable. Every delivery of it to ProcessPurchase, restores included,
        // runs addCoinGem and grants its coins and gems again.
        builder.AddProduct("com.kitchen.cookinggame.beginnerpack", ProductType.NonConsumable);



        // And finish adding the subscription product. Notice this uses store-specific IDs, illustrating
        // if the Product ID was configured differently between Apple and Google stores. Also note that
        // one uses the general kProductIDSubscription handle inside the game - the store-specific IDs 
        // must only be referenced here. 
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){
			{ kProductNameAppleSubscription, AppleAppStore.Name },
            { kProductNameGooglePlaySubscription, GooglePlay.Name },
        });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);


    }

    /// <summary>
    /// Both references are set only in OnInitialized. OnEnable clears the controller, so this stays
    /// false until the next OnInitialized.
    /// </summary>
    private bool IsInitialized()

    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// The name parameter is not used. The product is chosen by the name of the GameObject
    /// currently selected in the EventSystem, so button GameObjects must carry these exact names.
    /// An object must be selected when this runs. An unmatched name plays the click sound and buys
    /// nothing. This switch is the only place that links button names to product identifiers.
    /// </summary>
    public void buyIAPs(string name)
    {       
        SoundManager.instance.SoundButtonClick();
        string btn = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
        switch (btn)
        {
            case "5Gems":
                BuyProductID("com.kitchen.cookinggame.5gems");
                break;
            case "30Gems":
                BuyProductID("com.kitchen.cookinggame.45gems");
                break;
            case "60Gems":
                BuyProductID("com.kitchen.cookinggame.100gems");
                break;
            case "juniorpack":
                BuyProductID("com.kitchen.cookinggame.kitchenpack");
                break;
            case "masterpack":
                BuyProductID("com.kitchen.cookinggame.restaurantpack");
                break;
            case "sounspack":
                BuyProductID("com.kitchen.cookinggame.megachefpack");
                break;

            case "btnBuyStarterPack":
                BuyProductID("com.kitchen.cookinggame.beginnerpack");
                break;
        }
    }

    /// <summary>
    /// Grants the reward for a product identifier using an ordinal switch. For example, the
    /// restaurant pack adds 100000 coins and 1000 gems. An identifier with no case grants nothing.
    /// </summary>
    public void addCoinGem(string name)
    {
        switch (name)
        {
            case "com.kitchen.cookinggame.5gems":
               
                GameConstan.AddGem(5);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.kitchen.cookinggame.45gems":
               
                GameConstan.AddGem(45);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.kitchen.cookinggame.100gems":
                
                GameConstan.AddGem(100);
                SoundManager.instance.Sound_BuyIAP();
                break;          


            case "com.kitchen.cookinggame.kitchenpack":                
                GameConstan.AddCoin(50000);
                GameConstan.AddGem(500);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.kitchen.cookinggame.restaurantpack":                
                GameConstan.AddCoin(100000);
                GameConstan.AddGem(1000);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.kitchen.cookinggame.megachefpack":                
                GameConstan.AddCoin(200000);
                GameConstan.AddGem(1000);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.kitchen.cookinggame.beginnerpack":
                GameConstan.AddCoin(4000);
                GameConstan.AddGem(25);
                // Same PlayerPrefs key and value that IAPManagerStarterPack.addCoinGem writes, so
                // either manager marks the starter pack as bought.
                PlayerPrefs.SetInt("is_buy_starter_pack", 1);
                SoundManager.instance.Sound_BuyIAP();
                break;
        }

        // Runs after the switch for every name, including unmatched ones, so buyAnyThing is 1
        // after any call.
        PlayerPrefs.SetInt("buyAnyThing", 1);
    }


    /// <summary>
    /// Public entry point for callers that already hold a product identifier, for example a UI
    /// event with a string argument.
    /// </summary>
    public void BuyProductWithID(string id)
    {
        BuyProductID(id);
    }

    /// <summary>
    /// Only starts the purchase. Rewards arrive later through ProcessPurchase, and failures arrive
    /// through OnPurchaseFailed. When the store is not initialized or the product is unavailable,
    /// this only logs, and the caller gets no signal.
    /// </summary>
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
                Debug.Log(string.Format("Purchasing product id : '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("Product failed");

            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("Product init failed.");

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
            Debug.Log("RestorePurchases failed.");
            // Nothing is queued. The caller has to call again after OnInitialized has run.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases starting");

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
            Debug.Log("RestorePurchases failed. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Prices are appended in products.all order, and only for available products. The list is
        // never cleared, so a repeated OnInitialized appends a second set after the first while
        // the labels keep reading indices 0 to 5. With fewer than six available products, the
        // reads below throw ArgumentOutOfRangeException.
        foreach (Product p in controller.products.all)
        {
            if (p.availableToPurchase)
            {
                // Overwritten for each available product, so the last one in the enumeration wins.
                _Currency = p.metadata.isoCurrencyCode;

                // localizedPrice is a decimal. ToString formats it with the current thread
                // culture, and the currency is shown separately.
                localPriceArray.Add(p.metadata.localizedPrice.ToString());
            }

        }

        // Same six labels that Start filled. Store values now replace the cached GameSetting ones.
        for (int i = 0; i < 6; i++)
        {
            arrayCurrencyText[i].text = _Currency;
        }


        // The mapping is by position: label i shows the i-th available product in products.all
        // order. It is not a lookup by product identifier.
        arrayPriceText[0].text = localPriceArray[0];
        arrayPriceText[1].text = localPriceArray[1];
        arrayPriceText[2].text = localPriceArray[2];
        arrayPriceText[3].text = localPriceArray[3];
        arrayPriceText[4].text = localPriceArray[4];
        arrayPriceText[5].text = localPriceArray[5];

    }

    /// <summary>
    /// Filled only by OnInitialized. It lives as long as this component.
    /// </summary>
    private List<string> localPriceArray = new List<string>();




    /// <summary>
    /// No retry happens here. The next OnEnable starts a fresh initialization.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Called by Unity Purchasing for each completed purchase and for each restored transaction.
    /// Every branch hands a fixed identifier to addCoinGem, so its switch decides what is granted.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {




        // Ordinal comparison, so case and spelling must match the registered identifier exactly.
        if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.5gems", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.kitchen.cookinggame.5gems");


        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.45gems", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.kitchen.cookinggame.45gems");


        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.100gems", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.kitchen.cookinggame.100gems");

        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.2500coins", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.kitchen.cookinggame.2500coins");

        }

        else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.4500coins", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.kitchen.cookinggame.4500coins");

        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.10000coins", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.kitchen.cookinggame.10000coins");

        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.kitchenpack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.kitchen.cookinggame.kitchenpack");

        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.restaurantpack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.kitchen.cookinggame.restaurantpack");

        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.megachefpack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.kitchen.cookinggame.megachefpack");

        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.beginnerpack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.kitchen.cookinggame.beginnerpack");
        }
        else
        {
            // An unknown identifier grants nothing. Complete is still returned, so the store does
            // not deliver this purchase again.
            Debug.Log("Error no product !");
        }



        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Logs the store-specific identifier, not the general one used everywhere else in this class.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

}

/// <summary>
/// Separate listener for the beginner pack only. It keeps its own static controller and runs its
/// own Unity Purchasing initialization on every enable, independent of IAPManagerGem.
/// </summary>
public class IAPManagerStarterPack : MonoBehaviour, IStoreListener
{
    public static IAPManagerStarterPack instance { get; set; }

    /// <summary>
    /// Static to this class alone and not shared with IAPManagerGem, so each manager checks only
    /// its own initialization.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    // Product identifiers for all products capable of being purchased: 
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

    // General product identifiers for the consumable, non-consumable, and subscription products.
    // Use these handles in the code to reference which product to purchase. Also use these values 
    // when defining the Product Identifiers on the store. Except, for illustration purposes, the 
    // kProductIDSubscription - it has custom Apple and Google identifiers. We declare their store-
    // specific mapping to Unity Purchasing's AddProduct, below.
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";

    public static string kProductIDSubscription = "subscription";

    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription = "com.kitchen.cookinggame";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription = "com.kitchen.cookinggame";

    /// <summary>
    /// Optional. Start and OnInitialized both test it before writing.
    /// </summary>
    public Text startPackPrice;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {

        if (startPackPrice)
        {
            // Shows the cached price from slot 9 of GameSetting.localPriceArray, which therefore
            // needs at least ten entries. OnInitialized replaces it with the store value.
            startPackPrice.text = GameSetting.IAP_Currency + " " + GameSetting.localPriceArray[9];
        }

    }

    /// <summary>
    /// Clearing the controller forces a full re-initialization on every enable.
    /// </summary>
    void OnEnable()
    {
        m_StoreController = null;
        InitializePurchasing();


    }

    public void InitializePurchasing()
    {

        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct("com.kitchen.cookinggame.beginnerpack", ProductType.NonConsumable);


        // And finish adding the subscription product. Notice this uses store-specific IDs, illustrating
        // if the Product ID was configured differently between Apple and Google stores. Also note that
        // one uses the general kProductIDSubscription handle inside the game - the store-specific IDs 
        // must only be referenced here. 
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){
			{ kProductNameAppleSubscription, AppleAppStore.Name },
            { kProductNameGooglePlaySubscription, GooglePlay.Name },
        });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);


    }

    private bool IsInitialized()

    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Takes no argument and always requests the beginner pack.
    /// </summary>
    public void buyIAPs()
    {

        BuyProductID("com.kitchen.cookinggame.beginnerpack");

    }

    /// <summary>
    /// Grants 4000 coins and 25 gems, the same as IAPManagerGem's beginner pack case, and writes
    /// the same flag. Unlike that path, it does not set buyAnyThing.
    /// </summary>
    public void addCoinGem()
    {

        GameConstan.AddCoin(4000);
        GameConstan.AddGem(25);

        PlayerPrefs.SetInt("is_buy_starter_pack", 1);
        // Destroy takes effect at the end of the frame, so the sound call below still runs.
        Destroy(gameObject);
        SoundManager.instance.Sound_BuyIAP();

    }

    public void BuyProductWithID(string id)
    {
        BuyProductID(id);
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
                Debug.Log(string.Format("Purchasing product id : '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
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
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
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

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;


        // Each available product overwrites the label, so it ends up showing the last available
        // product in products.all, whichever product that is.
        foreach (Product p in controller.products.all)
        {
            if (p.availableToPurchase)
            {
                if (startPackPrice)
                {
                    startPackPrice.text = p.metadata.isoCurrencyCode + " " + p.metadata.localizedPrice.ToString();
                }

            }

        }

    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Only the beginner pack grants anything. Every other identifier still returns Complete, so
    /// the store does not redeliver it.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {

        if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.beginnerpack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem();
        }
        else
        {
            Debug.Log("Error no product !");
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Logs the store-specific identifier of the failed product.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
