// The engine's part for the game's scripts: builds in code the objects that the scenes hold, runs the frames, and turns
// typed commands into the button clicks that the scenes wire. Nothing here pays for a purchase.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each object as a scene would hold it, then runs one frame per typed command and prints
/// what changed.
/// </summary>
public static class Program
{
    // What each button's OnClick calls, as the scenes wire it.
    static readonly Dictionary<GameObject, Action> onClick = new Dictionary<GameObject, Action>();

    /// <summary>
    /// Index i here matches index i of the shop's currency and price Text arrays, since ShopPanel
    /// builds all three from this order.
    /// </summary>
    static readonly string[] coinButtons = { "500Coins", "3000Coins", "6000Coins", "juniorpack", "masterpack", "sounspack" };
    static readonly string[] gemButtons = { "5Gems", "30Gems", "60Gems", "juniorpack", "masterpack", "sounspack" };

    // Says on the host's output when its object is shown: the popup's part.
    public class Shown : MonoBehaviour
    {
        /// <summary>
        /// A prefab kept inactive stays silent; each clone logs when Instantiate activates it, as
        /// in "Shows NoInternetPopup(Clone)".
        /// </summary>
        void OnEnable() => Debug.Log("Shows " + name);
    }

    /// <summary>
    /// Starting inactive keeps AddComponent from running Awake or OnEnable, so the caller can fill
    /// fields first, and Awake sees them set once the caller activates the object.
    /// </summary>
    static T Made<T>(string name) where T : Component, new()
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A new GameObject is active in itself, so under a hidden parent it becomes visible to Show
    /// and Click as soon as the parent is shown.
    /// </summary>
    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    static Text Label(Transform parent, string name) => Child(parent, name).AddComponent<Text>();

    static Text[] Labels(Transform parent, string[] names, string suffix) => Array.ConvertAll(names, name => Label(parent, name + suffix));

    /// <summary>
    /// The click is keyed by this very object, so a clone from Instantiate has no entry and Click
    /// refuses its buttons.
    /// </summary>
    static GameObject Button(Transform parent, string name, Action click)
    {
        var go = Child(parent, name);
        onClick[go] = click;
        return go;
    }

    // A private [SerializeField] field, set as Unity's serializer sets it.
    static void Serialized(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    // What the scripts load from Resources, and the objects that every scene of the map holds.
    public static void BuildAlways(AudioMixer mixer)
    {
        Resources.Register("Star/tran", new Sprite { name = "tran" });
        Resources.Register("Star/star-level", new Sprite { name = "star-level" });
        // Kept inactive, as a prefab is; a script's Instantiate of it gives an active clone named
        // "Loading(Clone)".
        var loading = new GameObject("Loading");
        loading.SetActive(false);
        Child(loading.transform, "Animlogo").AddComponent<LoadingAnimation>();
        Resources.Register("Loading", loading);
        var popup = Made<Shown>("NoInternetPopup").gameObject;
        Label(popup.transform, "Message").text = "No internet connection";
        Resources.Register("NoInternetPopup", popup);

        // Its OnEnable fills EventSystem.current, which Click needs in order to select a button.
        Made<EventSystem>("EventSystem").gameObject.SetActive(true);

        // Fields are set before activation, so SoundManager.instance, set by Awake, never points
        // at a half-built manager; Show reads each played clip's name from this source.
        var sound = Made<SoundManager>("SoundManager");
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.buttonClick = new AudioClip { name = "click" };
        sound.buyIAP = new AudioClip { name = "buy" };
        sound.buttonClosed = new AudioClip { name = "closed" };
        sound.buttonPlay = new AudioClip { name = "play" };
        sound.gameObject.SetActive(true);

        var topBar = Made<TopBarMap>("TopBarMap");
        topBar.txtHeart = Label(topBar.transform, "Hearts");
        topBar.gameObject.SetActive(true);

        // Each step starts hidden, so Show lists none until TutorialMap.SetStep shows one.
        var tutorial = Made<TutorialMap>("TutorialMap");
        tutorial.steps = new GameObject[5];
        for (int i = 0; i < tutorial.steps.Length; i++)
        {
            tutorial.steps[i] = Child(tutorial.transform, "Step " + i);
            tutorial.steps[i].SetActive(false);
        }
        tutorial.gameObject.SetActive(true);

        var immortal = Made<Immortal>("Immortal");
        // This is the same mixer that Show reads "isSound" from, and it is set before Immortal's
        // Awake runs.
        Serialized(immortal, "_audioMixed", mixer);
        immortal.gameObject.SetActive(true);
    }

    // The level panel, hidden until a level is chosen.
    public static LevelScreen BuildLevelScreen()
    {
        // Left inactive: the "level" command activates it, which runs Awake and OnEnable at once
        // and Start in the frame that follows.
        var level = Made<LevelScreen>("LevelScreen");
        var panel = level.transform;
        panel.localPosition = new Vector3(-1024, 0, 0);
        Serialized(level, "txtLevel", Label(panel, "Level"));
        Serialized(level, "loading", Child(panel, "LoadingBar"));
        Serialized(level, "wave", new[] { Child(panel, "Wave 1"), Child(panel, "Wave 2"), Child(panel, "Wave 3") });
        level.blue = Child(panel, "Blue").AddComponent<Image>();
        level.buttonUpgrade = Child(panel, "Upgrade");
        level.lockUpgrade = Child(panel, "LockUpgrade");
        // Each star has an Image, so once a script sets its sprite, Show lists it as, for example,
        // "Star 1 [star-level]".
        level.star = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            level.star[i] = Child(panel, "Star " + (i + 1));
            level.star[i].AddComponent<Image>();
        }
        level._FBFunctions = Child(panel, "FBFunctions");
        level._FBFunctions.AddComponent<GS.FBManager>();
        level._FBFunctions.SetActive(false);
        level.btnFacebook = Button(panel, "Facebook", level.LoginFBFunctions);
        level.highScores = Child(panel, "HighScores");
        // It sits on the panel's own object, not on a child, so Show never lists it.
        level.audio = level.gameObject.AddComponent<AudioSource>();
        Button(panel, "Play", level.Play);
        Button(panel, "Close", level.Closed);
        Button(panel, "Continue", level.afterLoading);
        return level;
    }

    // The shop panels, hidden until opened.
    public static IAPManager BuildCoinShop()
    {
        var shop = Made<IAPManager>("CoinShop");
        (shop.arrayCurrencyText, shop.arrayPriceText) = ShopPanel(shop.transform, coinButtons, shop.buyIAPs, shop.RestorePurchases);
        return shop;
    }

    public static IAPManagerGem BuildGemShop()
    {
        var shop = Made<IAPManagerGem>("GemShop");
        (shop.arrayCurrencyText, shop.arrayPriceText) = ShopPanel(shop.transform, gemButtons, shop.buyIAPs, shop.RestorePurchases);
        return shop;
    }

    // A shop's six currency and price Texts, its product buttons, the starter pack's and Restore.
    static (Text[], Text[]) ShopPanel(Transform shop, string[] products, Action<string> buy, Action restore)
    {
        var texts = (Labels(shop, products, " currency"), Labels(shop, products, " price"));
        // Each closure captures its own loop variable, so clicking "3000Coins" calls
        // buy("3000Coins").
        foreach (var name in products) Button(shop, name, () => buy(name));
        Button(shop, "btnBuyStarterPack", () => buy("btnBuyStarterPack"));
        Button(shop, "Restore", restore);
        return texts;
    }

    public static IAPManagerStarterPack BuildStarterPack()
    {
        var offer = Made<IAPManagerStarterPack>("StarterPack");
        offer.startPackPrice = Label(offer.transform, "Price");
        Button(offer.transform, "btnBuyStarterPack", offer.buyIAPs);
        Button(offer.transform, "Restore", offer.RestorePurchases);
        return offer;
    }

    public static IAPManagerBuyLife BuildBuyLife()
    {
        var life = Made<IAPManagerBuyLife>("BuyLife");
        life.lifeCurrency = Label(life.transform, "Life currency");
        life.lifePrice = Label(life.transform, "Life price");
        life.numberLife = Label(life.transform, "Lives");
        // The same object is both buttonBuy and the clicked child, so a script that hides
        // buttonBuy also makes Click refuse it.
        life.buttonBuy = Button(life.transform, "ButtonBuy", () => life.buyIAPs("ButtonBuy"));
        life.startPackPrice = Label(life.transform, "Starter pack price");
        Button(life.transform, "btnBuyStarterPack", () => life.buyIAPs("btnBuyStarterPack"));
        Button(life.transform, "Restore", life.RestorePurchases);
        return life;
    }

    // A tap on the shown button NAME of the panel: selects it and calls its OnClick. False when there is none.
    public static bool Click(GameObject panel, string name)
    {
        // A null or destroyed panel tests false; FindChild matches only a direct child with
        // exactly this name.
        var button = panel ? panel.transform.FindChild(name) : null;
        // A hidden button, a button under a hidden panel, or one with no registered click counts
        // as absent; an exception from the click goes up to Main's catch.
        if (button == null || !button.gameObject.activeInHierarchy || !onClick.TryGetValue(button.gameObject, out var click)) return false;
        EventSystem.current.SetSelectedGameObject(button.gameObject);
        click();
        return true;
    }

    public static void Main()
    {
        var mixer = new AudioMixer();
        BuildAlways(mixer);
        var level = BuildLevelScreen();
        var panels = new Dictionary<string, Component>
        {
            ["coins"] = BuildCoinShop(), ["gems"] = BuildGemShop(), ["starter"] = BuildStarterPack(), ["life"] = BuildBuyLife(),
        };
        string loaded = null;
        // Only the latest load is kept; the loop prints it after Show and then clears it.
        SceneManager.sceneLoaded += (scene, mode) => loaded = "  scene " + scene.buildIndex + " loaded";
        GameObject open = null;
        // Runs the Start of each script activated while building, before the first command.
        EngineLoop.RunFrame();
        Console.WriteLine("Commands: level N, stars N, open coins|gems|starter|life, close, click NAME, mute, unmute, offline");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A count of 2 keeps the rest whole: "click Wave 1" gives the argument "Wave 1", and
            // "close" alone gives an empty argument.
            var words = line.Trim().Split(' ', 2);
            var argument = words.Length > 1 ? words[1].Trim() : "";
            int number;
            try
            {
                switch (words[0])
                {
                    // A number that does not parse fails the when clause and falls to default as
                    // an unknown command.
                    case "level" when int.TryParse(argument, out number):
                        GameSetting.Num_Levels = number;
                        open = level.gameObject;
                        // SetActive returns early when the flag is unchanged, so hiding first
                        // makes OnDisable and OnEnable run again even on a panel that is already
                        // shown.
                        open.SetActive(false);
                        open.SetActive(true);
                        break;
                    case "stars" when int.TryParse(argument, out number):
                        LevelScreen.numberStar = number;
                        break;
                    case "open" when panels.ContainsKey(argument):
                        // A destroyed panel leaves the open one as it was; opening a panel never
                        // hides the one opened before.
                        if (!panels[argument]) Console.WriteLine("  " + argument + " is gone");
                        else (open = panels[argument].gameObject).SetActive(true);
                        break;
                    case "close":
                        // It stays the open panel, so Show goes on printing it as hidden.
                        if (open) open.SetActive(false);
                        break;
                    case "click":
                        if (!Click(open, argument)) Console.WriteLine("Unknown button: " + argument);
                        break;
                    case "mute":
                        Immortal.instance.MuteSound();
                        break;
                    case "unmute":
                        Immortal.instance.UnmuteSound();
                        break;
                    case "offline":
                        // No command sets it back.
                        Application.internetReachability = NetworkReachability.NotReachable;
                        break;
                    default:
                        Console.WriteLine("Unknown command: " + line);
                        // Skips the frame and Show for a mistyped command.
                        continue;
                }
                // A store answer queued for the next frame, such as a declined purchase, arrives
                // in this frame, within the same command.
                EngineLoop.RunFrame();
            }
            catch (Exception e)
            {
                // The frame is skipped when the command threw, but Show still runs.
                Console.WriteLine("Exception: " + e.Message);
            }
            Show(open, mixer);
            if (loaded != null) Console.WriteLine(loaded);
            loaded = null;
        }
    }

    // What the game shows after a frame: the open panel, the sound it played, the totals, the mixer and the tutorial.
    static void Show(GameObject open, AudioMixer mixer)
    {
        if (open) Console.WriteLine($"  {open.name} {(open.activeSelf ? "shown" : "hidden")} at {open.transform.localPosition}, scale {open.transform.localScale}");
        if (open && open.activeSelf)
        {
            var shows = new List<string>();
            // Lists only direct children, in the order they were added, and only those whose own
            // flag is set.
            foreach (Transform child in open.transform)
            {
                if (!child.gameObject.activeSelf) continue;
                var text = child.GetComponent<Text>();
                var image = child.GetComponent<Image>();
                if (text) Console.WriteLine($"  {child.name}: {text.text}");
                else shows.Add(image && image.sprite ? $"{child.name} [{image.sprite.name}]" : child.name);
            }
            if (shows.Count > 0) Console.WriteLine("  shows: " + string.Join(", ", shows));
        }
        // Clearing the clip means each sound is printed once, after the frame in which it was set.
        var sound = SoundManager.instance.audioSource;
        if (sound.clip) Console.WriteLine("  sound: " + sound.clip.name);
        sound.clip = null;
        // Until something sets "isSound", GetFloat fails and leaves volume at 0, and that 0 is
        // printed.
        mixer.GetFloat("isSound", out var volume);
        // A total that was never saved reads as 0.
        Console.WriteLine($"  coins {PlayerPrefs.GetInt(GameConstan.COIN)}, gems {PlayerPrefs.GetInt(GameConstan.GEM)}, hearts {PlayerPrefs.GetInt(GameConstan.HEART)}, mixer isSound {volume}");
        foreach (var step in TutorialMap.instance.steps)
            if (step.activeSelf) Console.WriteLine("  tutorial: " + step.name);
    }
}
