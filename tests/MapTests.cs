/*
 * Drives the map's level panel through SceneTest: each test sets prefs or statics, builds and
 * shows the panel for one level with ShowLevel, taps its buttons with Click, and then checks the
 * panel's objects, the active scene, the shared GameSetting counts and the SoundManager clip.
 * Every test begins from the fresh prefs, scene 0 and level 1 that the SceneTest constructor sets
 * up. Any pref a test needs, such as TutorialMap1, must therefore be written before ShowLevel runs
 * the panel's first frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests : SceneTest
{
    /// <summary>
    /// Num_Levels is set before the screen is built and shown, so the panel reads the chosen level
    /// on its first frame; tests then read their results from the returned screen.
    /// </summary>
    static LevelScreen ShowLevel(int level)
    {
        GameSetting.Num_Levels = level;
        return Show(Program.BuildLevelScreen());
    }

    /// <summary>
    /// Reads the sprite name of each star's Image in star order, so three unwon stars give tran,
    /// tran, tran.
    /// </summary>
    static string[] Stars(LevelScreen screen) => screen.star.Select(star => star.GetComponent<Image>().sprite.name).ToArray();

    /// <summary>
    /// Looks up a direct child by name only, so the name must match a child of the panel itself.
    /// </summary>
    static GameObject Child(Component panel, string name) => panel.transform.FindChild(name).gameObject;

    [Fact]
    public void LevelPanelShowsTheChosenLevel()
    {
        // With the map tutorial marked done and Pan1 at 3, level 5 is expected to show the upgrade
        // button and start the upgrade tutorial.
        PlayerPrefs.SetInt("TutorialMap1", 1);
        PlayerPrefs.SetInt("Pan1", 3);

        var screen = ShowLevel(5);

        Assert.Equal("LEVEL 5", Child(screen, "Level").GetComponent<Text>().text);
        Assert.Equal(SettingSoundMusic.volumSound, screen.audio.volume);
        Assert.True(screen.blue.enabled);
        Assert.Equal(Vector3.zero, screen.transform.localPosition);
        Assert.True(screen._FBFunctions.activeSelf && screen.btnFacebook.activeSelf);
        Assert.False(screen.highScores.activeSelf);
        Assert.Equal(new[] { "tran", "tran", "tran" }, Stars(screen));
        Assert.True(screen.buttonUpgrade.activeSelf);
        Assert.False(screen.lockUpgrade.activeSelf);
        Assert.True(TutorialUpgrade.isTutorial);
        // Of the five map tutorial steps, only step 4 is expected to be active.
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, 5).Where(i => TutorialMap.instance.steps[i].activeSelf));
        // The Pan1 value of 3 is expected to reach Round_Pan_Num, while the other three counts
        // stay at 1.
        Assert.Equal((3, 1, 1, 1), (GameSetting.Round_Pan_Num, GameSetting.Dish_Bugger_Num, GameSetting.Square_Pan_Num, GameSetting.Dish_Hotdog_Num));
    }

    [Fact]
    public void LoggedInPanelShowsHighScoresAndPostsTheScore()
    {
        // The login flag is the only change from fresh prefs; the score post is read from the
        // console output that SceneTest captures.
        PlayerPrefs.SetInt("isLoginFB", 1);

        var screen = ShowLevel(4);

        Assert.True(screen.highScores.activeSelf);
        Assert.Contains("FB.API POST /me/scores score=4", log.ToString());
    }

    [Fact]
    public void FirstVisitShowsTheMapTutorialAndNoUpgrade()
    {
        // With fresh prefs, level 3 shows map tutorial step 3 and keeps the upgrade button and its
        // tutorial off.
        var screen = ShowLevel(3);

        Assert.True(TutorialMap.instance.steps[3].activeSelf);
        Assert.False(screen.buttonUpgrade.activeSelf);
        Assert.False(TutorialUpgrade.isTutorial);
    }

    [Theory]
    [InlineData(0, "tran")]
    [InlineData(3, "star-level")]
    public void StarsTurnForTheStarsWon(int stars, string sprite)
    {
        // numberStar is static and set before ShowLevel, so the panel's first frame turns all
        // three stars to one sprite; SceneTest resets it to 0 before each test.
        LevelScreen.numberStar = stars;

        var screen = ShowLevel(2);

        Assert.Equal(new[] { sprite, sprite, sprite }, Stars(screen));
        Assert.All(screen.star, star => Assert.Equal(Vector3.one, star.transform.localScale));
    }

    [Fact]
    public void PlayLoadsTheKitchenBehindTheLoadingOverlay()
    {
        var screen = ShowLevel(3);

        Click(screen, "Play");

        Assert.True(PlayerPrefs.HasKey("TutorialMap1"));
        // The loading overlay is found as a cloned object under the panel's root, and its logo is
        // expected at scale 1.2.
        var logo = screen.transform.root.FindChild("Loading(Clone)").FindChild("Animlogo");
        Assert.Equal(new Vector3(1.2f, 1.2f, 1f), logo.localScale);
        // Level 3 loads build index 3; the level 31 test expects index 6 instead.
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.All(new[] { "Wave 1", "Wave 2", "Wave 3" }, wave => Assert.False(Child(screen, wave).activeSelf));
        Assert.Equal("play", SoundManager.instance.audioSource.clip.name);
    }

    [Fact]
    public void FromLevel31TheUpgradedKitchenIsLoaded()
    {
        // Disk2Up at 4 is expected to reach Dish_Hotdog_Num once Play is tapped at level 31, with
        // Round_Pan_Num at 1.
        PlayerPrefs.SetInt("Disk2Up", 4);
        var screen = ShowLevel(31);

        Click(screen, "Play");

        Assert.Equal(6, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal((1, 4), (GameSetting.Round_Pan_Num, GameSetting.Dish_Hotdog_Num));
    }

    [Fact]
    public void PlayDoesNothingDuringTheUpgradeTutorial()
    {
        var screen = ShowLevel(5);

        Click(screen, "Play");

        // With fresh prefs at level 5 the scene stays at index 0 and the tutorial key is not
        // written, though the play clip still sounds.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.False(PlayerPrefs.HasKey("TutorialMap1"));
        Assert.Equal("play", SoundManager.instance.audioSource.clip.name);
    }

    [Fact]
    public void FacebookClicksCloseHidesThePanelAndContinueGoesBackToTheMap()
    {
        var screen = ShowLevel(2);
        Click(screen, "Facebook");
        Assert.Equal("click", SoundManager.instance.audioSource.clip.name);

        Click(screen, "Close");
        // Close is expected to hide the Facebook panel, the blue overlay and the screen itself,
        // and to move the screen 1024 units left at unit scale.
        Assert.False(screen._FBFunctions.activeSelf || screen.blue.enabled || screen.gameObject.activeSelf);
        Assert.Equal((new Vector3(-1024, 0, 0), Vector3.one), (screen.transform.localPosition, screen.transform.localScale));
        Assert.Equal("closed", SoundManager.instance.audioSource.clip.name);

        // afterLoading is called directly rather than through a button, and it loads build index
        // 2.
        screen.afterLoading();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void MuteAndUnmuteSetTheMixer()
    {
        // The mixer starts unmuted at 0, and muting drops isSound to -80.
        Assert.True(mixer.GetFloat("isSound", out var volume) && volume == 0);

        Immortal.instance.MuteSound();
        mixer.GetFloat("isSound", out volume);
        Assert.Equal(-80, volume);

        // Back on the map, its scene is loaded again: the one Immortal stays, and so does the mute.
        var immortal = Immortal.instance;
        Program.BuildAlways(mixer);
        mixer.GetFloat("isSound", out volume);
        Assert.Equal((immortal, -80f), (Immortal.instance, volume));

        Immortal.instance.UnmuteSound();
        mixer.GetFloat("isSound", out volume);
        Assert.Equal(0, volume);
    }

    [Fact]
    public void OrderListIsReadyEachTimeItIsShown()
    {
        // AddComponent runs the script's setup, which is expected to set the static instance at
        // once.
        var go = new GameObject("ListOrder");
        var list = go.AddComponent<ListOrder>();
        Assert.Same(list, ListOrder.instance);

        list.checkCus = true;
        // Disabling the object and enabling it again is expected to clear checkCus, so the list
        // starts from false each time it is shown.
        go.SetActive(false);
        go.SetActive(true);

        Assert.False(list.checkCus);
    }
}
