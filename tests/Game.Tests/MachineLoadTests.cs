/*
 * Loads machines from the lobby: a local one behind its help dialog, and a remote one downloaded
 * and then reloaded from the cache. Also covers a missing bundle's retries, the preload loop's
 * level rule, its skipping of a machine already downloading, and stepping the bet. Object here is
 * UnityEngine.Object.
 */
using System.Linq;
using Engine;
using UnityEngine;
using Xunit;

public class MachineLoadTests
{
    [Fact]
    public void ALocalMachineStartsBehindItsHelpAndPlaysAfterIt()
    {
        Fresh.StartGame();
        Player.Tap("GoldRush");
        Player.Wait(2f);
        GameLogic logic = (GameLogic)Object.FindObjectOfType(typeof(GameLogic));
        Assert.Same(logic.MainSlot, logic.CurrentScreen);
        Assert.Contains("dialog HelpDialog", Player.Look());
        // The slot stays inactive until the help's play button is tapped.
        Assert.False(logic.MainSlot.gameObject.activeSelf);

        Player.Tap("HelpPlay");

        Assert.True(logic.MainSlot.gameObject.activeSelf);
        Assert.Contains("text Notif: Playing 9 lines - Good Luck!", Player.Look());
        Assert.Contains("text Credits: 2,500", Player.Look());
        Assert.Contains("text Bet: 10", Player.Look());
    }

    [Fact]
    public void ARemoteMachineDownloadsOnceAndThenLoadsFromTheCache()
    {
        Fresh.StartGame();
        BundleDescription garden = UserManager.Instance.User.LastBundleConfig.GetBundle("ChineseGarden");
        Assert.False(Caching.IsVersionCached(garden.GetURL("Android/", "1.0/"), garden.Version));

        Player.Tap("ChineseGarden");
        Player.Wait(0.3f);
        Assert.False(Caching.IsVersionCached(garden.GetURL("Android/", "1.0/"), garden.Version));
        // After 0.3 seconds the download is under way but not finished: the bar shows a fraction
        // above zero and nothing is cached yet.
        Assert.Contains(Player.Look(), l => l.StartsWith("bar DownloadBar: 0.") && l != "bar DownloadBar: 0.00");
        Player.Wait(2f);
        Assert.Contains(Amplitude.Events, e => e.StartsWith("logEvent MachinePreLoadedFromNet "));
        // Loading the remote machine switches the theme to FarEast.
        Assert.Equal("FarEast", UserManager.Instance.CurrentTheme);
        Assert.NotNull(Object.FindObjectOfType(typeof(GameLogic)));

        Player.Tap("HelpPlay");
        Player.Tap("MenuButton");
        // Back to the lobby; events are cleared so that the second load's events are seen alone.
        Player.Tap("LobbyButton");
        Player.Wait(1f);
        Amplitude.Events.Clear();
        Player.Tap("ChineseGarden");
        Player.Wait(2f);
        // The second load starts no download and reports loading from the cache.
        Assert.DoesNotContain(Amplitude.Events, e => e.StartsWith("logEvent MachinePreLoadStart "));
        Assert.Contains(Amplitude.Events, e => e.StartsWith("logEvent MachineLoadedFromCache "));
        Assert.NotNull(Object.FindObjectOfType(typeof(GameLogic)));
    }

    [Fact]
    public void AMissingBundleIsTriedThreeTimesMoreAndThenFails()
    {
        Fresh.Start();
        AssetBundleLoader loader = new AssetBundleLoader();
        // MovingBarrel only hosts the coroutine here.
        new GameObject("Runner").AddComponent<MovingBarrel>().StartCoroutine(
            loader.LoadBundle(PlatformConstants.S3_BASE + "/Content/1.0/Android/Nowhere.unity3d", 1, "NowhereMachine", ""));
        Player.Wait(1f);

        // Three retries after the first try, then one failure, leaving no machine.
        Assert.Equal(3, Amplitude.Events.Count(e => e.StartsWith("logEvent MachineLoadRetry ")));
        Assert.Single(Amplitude.Events, e => e.StartsWith("logEvent MachineLoadFail "));
        Assert.Null(loader.Machine);
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void ThePreloadLoopCachesRemoteMachinesUpToThePlayersLevel(int level, bool cached)
    {
        Fresh.StartGame();
        // At level 1, ChineseGarden is not cached within the 1.5 seconds; at level 2 it is.
        UserManager.Instance.User.LevelNum = level;
        AssetBundleManager.Instance.RefreshBundleConfig();
        AssetBundleManager.Instance.StartCoroutine(AssetBundleManager.Instance.PreloadLoop(0f, 1f));
        Player.Wait(1.5f);

        Assert.Equal(cached, AssetBundleManager.Instance.IsMachineLoaded("ChineseGarden"));
    }

    [Fact]
    public void ThePreloadLoopSkipsAMachineThatAPromotedDownloadFetches()
    {
        Fresh.StartGame();
        UserManager.Instance.User.LevelNum = 2;
        // Tapping starts ChineseGarden's download before the loop runs; only one preload start is
        // logged, so the loop does not fetch it again.
        Player.Tap("ChineseGarden");
        AssetBundleManager.Instance.RefreshBundleConfig();
        AssetBundleManager.Instance.StartCoroutine(AssetBundleManager.Instance.PreloadLoop(0f, 1f));
        Player.Wait(2f);

        Assert.Single(Amplitude.Events, e => e.StartsWith("logEvent MachinePreLoadStart "));
        Assert.NotNull(Object.FindObjectOfType(typeof(GameLogic)));
    }

    [Fact]
    public void BetUpAndDownStepThroughTheOpenBetsAndStopAtBothEnds()
    {
        Fresh.StartMachine("GoldRush");
        User user = UserManager.Instance.User;

        Player.Tap("BetUpButton");
        // From the default bet of 10, one step up reaches 25, the top bet at level 1, and a
        // further step stays there.
        Assert.Equal(25, user.BetAmount);
        Player.Tap("BetUpButton");
        Assert.Equal(25, user.BetAmount);
        Player.Tap("BetDownButton");
        Player.Tap("BetDownButton");
        // Two steps down reach 5, the lowest; a further step changes nothing, and the HUD shows 5.
        Assert.Equal(5, user.BetAmount);
        Player.Tap("BetDownButton");
        Assert.Equal(5, user.BetAmount);
        Assert.Contains("text Bet: 5", Player.Look());
    }
}
