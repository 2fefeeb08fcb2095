/*
 * Checks the coin, gem, life and starter-pack panels against the store: each test builds a panel,
 * shows it so its first frame runs, and taps a product button. A tap through Click leaves the
 * purchase unapproved, so it fails, while Buy approves the pending purchase before the next frame.
 * Rewards are then read from the Coins, Gems and Hearts prefs that SceneTest exposes and from the
 * console output it captures.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ShopTests : SceneTest
{
    [Fact]
    public void CoinShopShowsTheCataloguePrices()
    {
        var shop = Show(Program.BuildCoinShop());

        // Every currency label is expected to read USD, and the six price labels to show the
        // catalogue prices in button order.
        Assert.All(shop.arrayCurrencyText, text => Assert.Equal("USD", text.text));
        Assert.Equal(new[] { "1.99", "3.49", "6.99", "19.99", "39.99", "79.99" }, shop.arrayPriceText.Select(text => text.text));
    }

    [Fact]
    public void UnpaidPurchaseAddsNothing()
    {
        var shop = Show(Program.BuildCoinShop());

        // Click does not approve the purchase, so the store reports it as declined and neither
        // coins nor the buyAnyThing flag are written.
        Click(shop, "500Coins");

        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.kitchen.cookinggame.2500coins', PurchaseFailureReason: PaymentDeclined", log.ToString());
        Assert.Equal(0, Coins);
        Assert.False(PlayerPrefs.HasKey("buyAnyThing"));
    }

    [Fact]
    public void CoinShopGivesWhatEachPaidProductGives()
    {
        var shop = Show(Program.BuildCoinShop());

        // Rewards add up across purchases in one test: the first gives 2500 coins, then the
        // starter pack adds 4000 coins and 25 gems for 6500 and 25.
        Buy(shop, "500Coins");
        Assert.Equal((2500, 0), (Coins, Gems));
        Assert.Equal(1, PlayerPrefs.GetInt("buyAnyThing"));

        Buy(shop, "btnBuyStarterPack");
        Assert.Equal((6500, 25), (Coins, Gems));
        Assert.Equal(1, PlayerPrefs.GetInt("is_buy_starter_pack"));
    }

    [Fact]
    public void GemShopShowsPricesAndGivesWhatEachPaidProductGives()
    {
        var shop = Show(Program.BuildGemShop());
        Assert.Equal(new[] { "0.99", "4.99", "9.99", "19.99", "39.99", "79.99" }, shop.arrayPriceText.Select(text => text.text));

        // Gems start at 0 and this product gives 45; the starter pack then adds 4000 coins and 25
        // gems for 4000 and 70.
        Buy(shop, "30Gems");
        Assert.Equal((0, 45), (Coins, Gems));

        Buy(shop, "btnBuyStarterPack");
        Assert.Equal((4000, 70), (Coins, Gems));
        Assert.Equal(1, PlayerPrefs.GetInt("is_buy_starter_pack"));
    }

    [Fact]
    public void PaidLifeUpgradeGivesFiveHearts()
    {
        var life = Show(Program.BuildBuyLife());
        Assert.Equal(("USD", "1.49", "USD 2.99"), (life.lifeCurrency.text, life.lifePrice.text, life.startPackPrice.text));

        // After the paid upgrade the panel shows 5 lives and hides its buy button, both flags are
        // set, and 5 is written to the Hearts pref and the top bar.
        Buy(life, "ButtonBuy");

        Assert.Equal("5", life.numberLife.text);
        Assert.False(life.buttonBuy.activeSelf);
        Assert.True(PlayerPrefs.HasKey("is_buy_life") && PlayerPrefs.HasKey("BoostShopHeart"));
        Assert.Equal(5, Hearts);
        Assert.Equal("5", TopBarMap.instance.txtHeart.text);
    }

    [Fact]
    public void PaidStarterPackOnTheLifePanelClosesItAndLeavesALostGame()
    {
        // A game manager with a hidden win screen and a lose screen, plus a GameLost object, make
        // up the lost game that the life panel is shown over.
        var game = new GameObject("GameManage").AddComponent<GameManage>();
        game._gameWin = new GameObject("Win");
        game._gameWin.SetActive(false);
        game._gameLose = new GameObject("Lose");
        new GameObject("GameLost").AddComponent<GameLost>();
        var life = Show(Program.BuildBuyLife());

        Buy(life, "btnBuyStarterPack");
        // The game manager is destroyed only after Buy has run its frame, so it is present during
        // the purchase.
        Object.Destroy(game.gameObject);

        Assert.Equal((4000, 25), (Coins, Gems));
        Assert.Equal(1, PlayerPrefs.GetInt("is_buy_starter_pack"));
        // A destroyed Unity object converts to false, so this checks that the panel closed itself.
        Assert.False(life);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void WithoutInternetTheLifePanelBuysNothingAndShowsThePopup()
    {
        var life = Show(Program.BuildBuyLife());
        // Internet is cut after the panel's first frame, so only the tap sees no connection: no
        // purchase is logged and the no-internet popup is shown.
        Application.internetReachability = NetworkReachability.NotReachable;

        Click(life, "ButtonBuy");

        Assert.DoesNotContain("Purchasing product id", log.ToString());
        Assert.Contains("Shows NoInternetPopup(Clone)", log.ToString());
    }

    [Fact]
    public void PaidStarterPackOfferGivesItsPackAndCloses()
    {
        var offer = Show(Program.BuildStarterPack());
        Assert.Equal("USD 2.99", offer.startPackPrice.text);

        Buy(offer, "btnBuyStarterPack");

        Assert.Equal((4000, 25), (Coins, Gems));
        Assert.Equal(1, PlayerPrefs.GetInt("is_buy_starter_pack"));
        Assert.False(offer);
    }

    [Fact]
    public void PurchaseAndRestoreWaitForTheStore()
    {
        // The panel is activated without Show, so no frame runs and the store is not yet
        // initialized when the tap and the first restore happen.
        var shop = Program.BuildCoinShop();
        shop.gameObject.SetActive(true);

        Assert.True(Program.Click(shop.gameObject, "500Coins"));
        shop.RestorePurchases();
        Assert.Contains("BuyProductID FAIL. Not initialized.", log.ToString());
        Assert.Contains("RestorePurchases FAIL. Not initialized.", log.ToString());

        // One frame later the store is ready, and restore then depends only on the platform: Linux
        // is refused and iPhone continues.
        EngineLoop.RunFrame();
        shop.RestorePurchases();
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", log.ToString());

        Application.platform = RuntimePlatform.IPhonePlayer;
        shop.RestorePurchases();
        Assert.Contains("RestorePurchases continuing: True", log.ToString());
    }

    [Fact]
    public void ProductTheCatalogueLacksIsNotBought()
    {
        var shop = Show(Program.BuildCoinShop());

        // The subscription id is not in the catalogue, so the store refuses to buy it.
        shop.BuyProductWithID(IAPManager.kProductIDSubscription);

        Assert.Contains("BuyProductID: FAIL. Not purchasing product", log.ToString());
    }
}
