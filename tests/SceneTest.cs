using System;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// The scripts share static state, as in one running game: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on the map as the example builds it, with fresh prefs, and reads what the scripts log.
public abstract class SceneTest : IDisposable
{
    protected readonly AudioMixer mixer = new AudioMixer();
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        EngineLoop.RunFrame();
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(0);
        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameSetting.Num_Levels = 1;
        LevelScreen.numberStar = 0;
        Immortal.instance = null;
        Console.SetOut(log);
        Program.BuildAlways(mixer);
    }

    public void Dispose() => Console.SetOut(console);

    protected static T Show<T>(T script) where T : Component
    {
        script.gameObject.SetActive(true);
        EngineLoop.RunFrame();
        return script;
    }

    protected static void Click(Component panel, string button)
    {
        Assert.True(Program.Click(panel.gameObject, button));
        EngineLoop.RunFrame();
    }

    // A tap that the store is told to approve, as a test alone may.
    protected static void Buy(Component panel, string button)
    {
        Assert.True(Program.Click(panel.gameObject, button));
        StandInStore.ApprovePending();
        EngineLoop.RunFrame();
    }

    protected static int Coins => PlayerPrefs.GetInt(GameConstan.COIN);
    protected static int Gems => PlayerPrefs.GetInt(GameConstan.GEM);
    protected static int Hearts => PlayerPrefs.GetInt(GameConstan.HEART);
}
