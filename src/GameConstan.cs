/*
 * Names the PlayerPrefs keys of the coin, gem and heart totals and adds a signed amount to one of
 * them, reading a total that was never saved as zero.
 */
using UnityEngine;

public class GameConstan
{
    public const string COIN = "Coin";
    public const string GEM = "Gem";
    public const string HEART = "Heart";

    public static void AddCoin(int value)
    {
        PlayerPrefs.SetInt(COIN, PlayerPrefs.GetInt(COIN) + value);
    }

    public static void AddGem(int value)
    {
        PlayerPrefs.SetInt(GEM, PlayerPrefs.GetInt(GEM) + value);
    }

    public static void AddHeart(int value)
    {
        PlayerPrefs.SetInt(HEART, PlayerPrefs.GetInt(HEART) + value);
    }
}
