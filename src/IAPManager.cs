/*
 * Sells coin bundles, item packs and a starter pack through Unity IAP, and credits the player when
 * the store confirms a purchase. OnEnable clears the shared static store controller and calls
 * InitializePurchasing, which registers the product IDs and hands this component to
 * UnityPurchasing as the listener. OnInitialized then keeps the controller and extension provider
 * and fills the price and currency labels. A button click goes through buyIAPs, which picks a
 * product from the clicked object's name and asks the controller to start a purchase.
 * ProcessPurchase later receives the confirmed product and routes its ID to addCoinGem, which adds
 * the rewards and sets PlayerPrefs flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using System;
using UnityEngine.Purchasing.Extension;
using System.Collections.Generic;

public class IAPManager : MonoBehaviour, IStoreListener
{
	public static string kProductIDConsumable = "consumable";
	public static string kProductIDNonConsumable = "nonconsumable";
	/// <summary>
	/// Used as the cross-store product ID of the subscription; its per-store IDs come from the two
	/// names below.
	/// </summary>
	public static string kProductIDSubscription = "subscription";

	/// <summary>
	/// Store-specific IDs that InitializePurchasing maps to kProductIDSubscription for Apple App
	/// Store and Google Play.
	/// </summary>
	private static string kProductNameAppleSubscription = "com.kitchen.cookinggame";
	private static string kProductNameGooglePlaySubscription = "com.kitchen.cookinggame";

	/// <summary>
	/// Static, so every IAPManager shares one controller. IsInitialized treats this and the
	/// extension provider both being non-null as ready, and OnEnable clears it.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;


	/// <summary>
	/// Set in Awake to the most recently awakened instance.
	/// </summary>
	public static IAPManager instance { get; set; }

	/// <summary>
	/// Six labels are expected, because Start and OnInitialized write indices 0 to 5 without a
	/// length check.
	/// </summary>
	public Text[] arrayCurrencyText;

	public Text[] arrayPriceText;

	/// <summary>
	/// Filled by OnInitialized with one localized price string per available product, in the order
	/// the store's product collection yields them.
	/// </summary>
	private List<string> localPriceArray = new List<string>();

	private String[] arrayCurrency;

	/// <summary>
	/// Holds the ISO currency code of the last available product seen in OnInitialized; all six
	/// currency labels share it.
	/// </summary>
	private String _Currency;

	public Text startPackPrice;

    private void Awake()
    {
        instance = this;    
    }

    // Start is called before the first frame update
    void Start()
    {	
		//IAP
		for (int i = 0; i < 6; i++)
		{
			// Shows the values cached in GameSetting until the store reports; OnInitialized
			// overwrites these labels with live prices. Unity runs Start after Awake and OnEnable,
			// so store initialization has already been requested by this point.
			arrayCurrencyText[i].text = GameSetting.IAP_Currency;
		}
		// These labels read cached slots 3 to 7 of GameSetting.localPriceArray, so that shared
		// list must hold at least eight entries.
		arrayPriceText[0].text = GameSetting.localPriceArray[3];
		arrayPriceText[1].text = GameSetting.localPriceArray[4];
		arrayPriceText[2].text = GameSetting.localPriceArray[5];

		arrayPriceText[3].text = GameSetting.localPriceArray[6];
		arrayPriceText[4].text = GameSetting.localPriceArray[7];
		arrayPriceText[5].text = GameSetting.localPriceArray[7];
	}


	void OnEnable()
	{
		// Clearing the controller makes IsInitialized false, so every enable rebuilds the
		// configuration and calls UnityPurchasing.Initialize again instead of reusing the earlier
		// store connection.
		m_StoreController = null;
		InitializePurchasing();
	}
	//--------------------------------------------IAP

	public void InitializePurchasing()
	{
		if (IsInitialized())
		{
			return;
		}

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// AddProduct() takes two mandatory arguments: the product identifier, and
		// the type of product. Valid product types are:
		// - ProductType.Consumable
		// - ProductType.NonConsumable
		// - ProductType.Subscription

		//coins
		builder.AddProduct("com.kitchen.cookinggame.2500coins", ProductType.Consumable);
        builder.AddProduct("com.kitchen.cookinggame.4500coins", ProductType.Consumable);
		builder.AddProduct("com.kitchen.cookinggame.10000coins", ProductType.Consumable);

        builder.AddProduct("com.kitchen.cookinggame.kitchenpack", ProductType.Consumable);
        builder.AddProduct("com.kitchen.cookinggame.restaurantpack", ProductType.Consumable);
        builder.AddProduct("com.kitchen.cookinggame.megachefpack", ProductType.Consumable);
		// The starter pack is registered as NonConsumable, so the store records it as owned once
		// bought, unlike the consumable coin bundles and packs above.
		builder.AddProduct("com.kitchen.cookinggame.beginnerpack", ProductType.NonConsumable);

        // IDs maps the store-specific names to the generic kProductIDSubscription, so the same
        // subscription resolves on both Apple App Store and Google Play.
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs() { { kProductNameAppleSubscription, AppleAppStore.Name }, { kProductNameGooglePlaySubscription, GooglePlay.Name }, });
        // Initialization is asynchronous; the result comes back through OnInitialized or
        // OnInitializeFailed on this component.
        UnityPurchasing.Initialize(this, builder);
	}

	private bool IsInitialized()
	{
		// Both references are set together in OnInitialized; if either is null, purchases and
		// restores are refused.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void buyIAPs(string name)
	{
        SoundManager.instance.SoundButtonClick();
		// The product is chosen from the name of the UI object the EventSystem currently has
		// selected. This must therefore run from a button click, and the button's GameObject name
		// must match a case exactly; any other name starts no purchase.
		string nameButton = EventSystem.current.currentSelectedGameObject.name;
		switch (nameButton)
        {
			case "500Coins":
				BuyProductID("com.kitchen.cookinggame.2500coins");
				break;
			case "3000Coins":
				BuyProductID("com.kitchen.cookinggame.4500coins");
				break;
			case "6000Coins":
				BuyProductID("com.kitchen.cookinggame.10000coins");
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
    /// Credits the reward for one name. For example, the kitchen pack case adds 50000 coins and 500
    /// gems and plays the purchase sound. A name with no case still reaches the flag below.
    /// </summary>
    public void addCoinGem(string name)
    {
        switch (name)
        {
            case "com.kitchen.cookinggame.2500coins":
				GameConstan.AddCoin (2500);
				SoundManager.instance.Sound_BuyIAP();
				break;
			case "com.kitchen.cookinggame.4500coins":
				GameConstan.AddCoin(4500);
                SoundManager.instance.Sound_BuyIAP();
                break;
			case "com.kitchen.cookinggame.10000coins":
				GameConstan.AddCoin(10000);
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
            // ProcessPurchase passes this button name, not the product ID, for the beginner pack;
            // the is_buy_starter_pack flag records the purchase.
            case "btnBuyStarterPack":
                GameConstan.AddCoin(4000);
                GameConstan.AddGem(25);
                PlayerPrefs.SetInt("is_buy_starter_pack", 1);
                SoundManager.instance.Sound_BuyIAP();
                break;
        }
        // Runs after the switch for every name, including names with no matching case.
        PlayerPrefs.SetInt("buyAnyThing", 1);
    }

	/// <summary>
	/// Public entry for callers that already know the product ID, bypassing the button-name lookup
	/// in buyIAPs.
	/// </summary>
	public void BuyProductWithID(string id)
	{
		BuyProductID(id);
	}

	void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			// WithID gives null for an ID not registered in InitializePurchasing, and the check
			// below catches that case.
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product id : '{0}'", product.definition.id));
				// This only starts the transaction; the outcome arrives later in ProcessPurchase
				// or OnPurchaseFailed.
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

	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Restore runs only on iOS and macOS players, where the Apple extension is available.
		// Restored items are delivered again through ProcessPurchase, and the callback only
		// reports whether the restore request finished.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");

			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			apple.RestoreTransactions((result) =>
			{
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;


		// Collects a price for each product the store marks available, in the order the collection
		// yields them. Unavailable products are skipped, so later prices move up one slot, and the
		// label indices below shift with them.
		foreach (var product in controller.products.all) {

			if (product.availableToPurchase) {

				_Currency = product.metadata.isoCurrencyCode;

				localPriceArray.Add (product.metadata.localizedPrice.ToString ());
			}
		}


		// The price labels below read slots 0 to 5, so at least six products must be available.
		// With fewer, the list index throws, and the remaining labels keep their Start values.
		for (int i = 0; i < 6; i++) {
			arrayCurrencyText [i].text = _Currency;
		}
		arrayPriceText [0].text = localPriceArray [0];
		arrayPriceText [1].text = localPriceArray [1];
		arrayPriceText [2].text = localPriceArray [2];

		arrayPriceText [3].text = localPriceArray [3];
        arrayPriceText[4].text = localPriceArray[4];
        arrayPriceText[5].text = localPriceArray[5];
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// On failure the controller stays null, so BuyProductID and RestorePurchases only log and
		// return.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Called by Unity IAP for each successful or restored purchase. It matches the exact product
	/// ID with an ordinal compare and hands a name to addCoinGem.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{

		if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.5gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.kitchen.cookinggame.5gems");
           
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.45gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.kitchen.cookinggame.45gems");

            
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.100gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.kitchen.cookinggame.100gems");

            
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.2500coins", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.kitchen.cookinggame.2500coins");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.4500coins", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.kitchen.cookinggame.4500coins");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.10000coins", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.kitchen.cookinggame.10000coins");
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
            addCoinGem("btnBuyStarterPack");
        }
		else
		{
			Debug.Log ("Error no product !");
		}
		// Complete tells the store that the purchase is finished, in every branch including
		// unknown IDs, so it is not delivered again at the next launch.
		return PurchaseProcessingResult.Complete;
	}

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// Logs the store-specific ID and the reason; no reward is given and nothing is retried.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
			product.definition.storeSpecificId, failureReason));
	}
	
}
