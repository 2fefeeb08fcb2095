// Stand-in for PlayerPrefsX, an outside script that extends PlayerPrefs: the one call the scripts make, read from PlayerPrefs.
using UnityEngine;

public class PlayerPrefsX
{
    public static int GetInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);
}
