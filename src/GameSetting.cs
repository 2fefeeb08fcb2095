using UnityEngine;

public class GameSetting
{
    // The store's currency and its prices, by index: 5gems, 45gems, 100gems, 2500coins, 4500coins, 10000coins,
    // kitchenpack, restaurantpack, megachefpack, beginnerpack, upgradelifes.
    public static string IAP_Currency;
    public static string[] localPriceArray = new string[11];

    public static int Num_Levels = 1;

    public static int Round_Pan_Num;
    public static int Dish_Bugger_Num;
    public static int Square_Pan_Num;
    public static int Dish_Hotdog_Num;

    public static void showNoInternetPopup()
    {
        Object.Instantiate(Resources.Load("NoInternetPopup") as GameObject);
    }
}
