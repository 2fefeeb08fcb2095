/*
 * Sells the life upgrade and the starter pack through Unity IAP, using its own static store
 * controller, separate from the one in IAPManager. OnEnable clears that controller and calls
 * InitializePurchasing, which registers the products and makes this component the store listener.
 * OnInitialized then keeps the controller and fills whichever price labels are assigned. A click
 * goes through buyIAPs, which checks connectivity and picks the product from the clicked object's
 * name. ProcessPurchase later passes the confirmed ID to addCoinGem, which grants hearts or the
 * pack and updates the open game screens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using System;
using UnityEngine.Purchasing.Extension;
using System.Collections.Generic;

public class IAPManagerBuyLife : MonoBehaviour, IStoreListener
{
	public static string kProductIDConsumable = "consumable";
	public static string kProductIDNonConsumable = "nonconsumable";
	public static string kProductIDSubscription = "subscription";

	private static string kProductNameAppleSubscription = "com.kitchen.cookinggame";
	private static string kProductNameGooglePlaySubscription = "com.kitchen.cookinggame";

	/// <summary>
	/// Static per class, so every IAPManagerBuyLife shares it, but it is separate from IAPManager's
	/// controller.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

    private String _Currency;
	public static IAPManagerBuyLife instance { get; set; }

    /// <summary>
    /// Optional label; it and the other Text fields are null-checked before use, so a scene may
    /// assign only some of them.
    /// </summary>
    public Text lifePrice;
	private List<string> localPriceArray = new List<string>();

	public Text lifeCurrency;

	public Text numberLife;
	/// <summary>
	/// Not null-checked in addCoinGem, so it must be assigned wherever the life upgrade can be
	/// bought.
	/// </summary>
	public GameObject buttonBuy;
    /// <summary>
    /// Besides showing the price, its presence decides in addCoinGem whether this object is
    /// destroyed after the starter pack is bought.
    /// </summary>
    public Text startPackPrice;
	
	void Awake()
    {
        instance = this;    
    }

    void Start()
    {
		// Cached life prices from GameSetting are shown only when a connection is available; the
		// starter-pack label is filled either way. OnInitialized later replaces these with store
		// prices.
		if (SkeletonIRVExample.HasInternet ()) {
			if (lifeCurrency) {
				lifeCurrency.text = GameSetting.IAP_Currency;

			}
			if (lifePrice) {
				lifePrice.text = GameSetting.localPriceArray [10];
			}
		}
        if (startPackPrice)
        {
            startPackPrice.text = GameSetting.IAP_Currency+ " " + GameSetting.localPriceArray[9];
        }
	}

	void OnEnable()
    {
        // Forces a fresh store initialization on each enable, since IsInitialized is false once
        // the controller is cleared.
        m_StoreController = null;
        InitializePurchasing();
	}

	public void InitializePurchasing()
	{
		if (IsInitialized())
		{
			return;
		}

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// Both products are NonConsumable, so the store keeps them as owned after purchase.
		builder.AddProduct("com.kitchen.cookinggame.upgradelifes", ProductType.NonConsumable);
        builder.AddProduct("com.kitchen.cookinggame.beginnerpack", ProductType.NonConsumable);
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs() { { kProductNameAppleSubscription, AppleAppStore.Name }, { kProductNameGooglePlaySubscription, GooglePlay.Name }, });
        UnityPurchasing.Initialize(this, builder);
	}

	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void buyIAPs(string name)
	{
        SoundManager.instance.SoundButtonClick();
        // Without a connection, the no-internet popup is shown and no purchase is attempted.
        if (!SkeletonIRVExample.HasInternet())
        {
            GameSetting.showNoInternetPopup();
            return;
        }
        // The clicked object's name picks the product, so the button must be named ButtonBuy or
        // btnBuyStarterPack.
        string nameButton = EventSystem.current.currentSelectedGameObject.name;

        switch (nameButton)
        {
			case "ButtonBuy":
				BuyProductID ("com.kitchen.cookinggame.upgradelifes");
				break;
			case "btnBuyStarterPack":
				BuyProductID("com.kitchen.cookinggame.beginnerpack");
				break;
        }
	}

    public void addCoinGem(string name)
    {
        switch (name)
        {
			case "com.kitchen.cookinggame.upgradelifes":
				// The upgrade sets the shown life count to 5, hides the buy button, saves both
				// flags and adds 5 hearts. It then refreshes the map top bar if one exists.
				if (numberLife) {
					numberLife.text = "5";

				}

				buttonBuy.SetActive (false);
				PlayerPrefs.SetInt ("is_buy_life", 1);
				SoundManager.instance.Sound_BuyIAP ();

				PlayerPrefs.SetInt ("BoostShopHeart", 1);
				GameConstan.AddHeart (5); 
				if (TopBarMap.instance) {
					TopBarMap.instance.updateHeart ();
				}
				break;
        case "com.kitchen.cookinggame.beginnerpack":
                GameConstan.AddCoin(4000);
                GameConstan.AddGem(25);
                PlayerPrefs.SetInt("is_buy_starter_pack", 1);
                SoundManager.instance.Sound_BuyIAP();
                if (startPackPrice)
                {
                    // Destroy is deferred to the end of the frame, so the win or lose handling
                    // below still runs in this call.
                    Destroy(gameObject);
                }
                // If the win panel is active, GameWin is called. Otherwise an active lose panel
                // sends the player back to the map, and with neither active nothing more happens.
                if (GameManage.instance && GameManage.instance._gameWin.activeInHierarchy)
                {
                    GameManage.instance.GameWin();
                }
                else if (GameManage.instance && GameManage.instance._gameLose.activeInHierarchy)
                {
                    GameLost.intance.BackMap();
                }
                break;
        }
    }

    public void BuyProductWithID(string id)
	{
		BuyProductID(id);
	}

	void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product id : '{0}'", product.definition.id));
				// This only starts the store transaction; the result arrives in ProcessPurchase or
				// OnPurchaseFailed.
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

		// Only iOS and macOS players restore; restored items come back through ProcessPurchase.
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

		// Prices are appended for available products in the order the collection yields them. The
		// code below reads slot 0 for the life label and slot 1 for the starter pack, so an
		// unavailable product shifts these slots.
		foreach (var product in controller.products.all) {

			if (product.availableToPurchase) {

				_Currency = product.metadata.isoCurrencyCode;

				localPriceArray.Add (product.metadata.localizedPrice.ToString ());
			}
		}
        if (lifeCurrency)
        {
            lifeCurrency.text = _Currency;
        }
        if (lifePrice)
        {
            // Needs at least one available product; the starter-pack line below needs two, or the
            // list index throws.
            lifePrice.text = localPriceArray[0];
        }
        if (startPackPrice)
        {
            startPackPrice.text = _Currency + " " + localPriceArray[1];
        }
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Matches the exact product ID with an ordinal compare and passes the same ID to
		// addCoinGem.
		if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.upgradelifes", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem ("com.kitchen.cookinggame.upgradelifes");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.kitchen.cookinggame.beginnerpack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.kitchen.cookinggame.beginnerpack");
        }
		else
		{
			// Unknown IDs are logged and still returned as Complete below.
			Debug.Log (args.purchasedProduct.definition.id);
			Debug.Log ("Error no product !");
		}
        
		// Return a flag indicating whether this product has completely been received, or if the application needs
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}
    

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// Only logs; no reward or state change follows a failed purchase.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
			product.definition.storeSpecificId, failureReason));
	}
	
}
