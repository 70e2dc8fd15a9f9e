/*
 * Starts the game into the lobby and checks the map, the daily bonus, the rewards granted on
 * loading, switching between lobbies, the bundle config's lookups and user mods. Expected balances
 * start from the new user's 2500 credits.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Engine;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void TheLobbyMapShowsItsMachinesInLevelOrderWithDotsForTheEmptyLevels()
    {
        LobbyLogic lobby = Fresh.StartGame();

        Assert.Equal(new[] { "GoldRush", "ChineseGarden" }, lobby.Cards.Select(c => c.MachineName));
        // Dots stand for levels without a machine; they are sorted so the test does not depend on
        // the order FindObjectsOfType returns them in.
        Assert.Equal(new[] { 2, 4, 5 }, UnityEngine.Object.FindObjectsOfType(typeof(MapDot)).Select(d => ((MapDot)d).Level).OrderBy(l => l));
        Assert.Contains("text Credits: 2,500.00", Player.Look());
        Assert.Contains("text Level: Level 1", Player.Look());
        Assert.Contains("sprite NextLobbyButtonSprite: button_next_lobby", Player.Look());
        // The first lobby has none before it, so it shows no last button.
        Assert.DoesNotContain("sprite LastLobbyButtonSprite: button_last_lobby", Player.Look());
    }

    [Fact]
    public void TheDailyBonusIsGrantedOnceEveryFourHours()
    {
        Fresh.StartGame();
        User user = UserManager.Instance.User;

        Player.Tap("CollectButton");
        // The first collection adds 1000; tapping again at once adds nothing.
        Assert.Equal(3500, user.Credits);
        Player.Tap("CollectButton");
        Assert.Equal(3500, user.Credits);

        // 3.99 hours after the last collection is still inside the four-hour wait; 4.01 hours is
        // past it and pays 1000 more.
        user.LastCollection = DateTime.Now - TimeSpan.FromHours(3.99);
        Player.Tap("CollectButton");
        Assert.Equal(3500, user.Credits);
        user.LastCollection = DateTime.Now - TimeSpan.FromHours(4.01);
        Player.Tap("CollectButton");
        Assert.Equal(4500, user.Credits);
    }

    [Fact]
    public void TheRewardsGrantedAtTheStartAreShown()
    {
        Fresh.Start();
        // Set before the lobby loads so that the rewards granted on loading see them; the wait
        // lets those rewards arrive, bringing 2500 up to 3300.
        UserManager.Instance.User.GetResource("Sessions").Count = 4;
        UserManager.Instance.User.GetResource("Daily_Bonus_Collected").Count = 3;

        Player.LoadScene("LobbyLoader");
        Player.Wait(6f);

        Assert.Contains("text Credits: 3,300.00", Player.Look());
    }

    [Fact]
    public void TheNextAndLastButtonsSwitchLobbiesWithTheRemoteBackground()
    {
        Fresh.StartGame();

        Player.Tap("NextLobbyButton");
        Player.Wait(0.5f);
        LobbyLogic lobby = (LobbyLogic)UnityEngine.Object.FindObjectOfType(typeof(LobbyLogic));
        // Lobby 2 shows its own machines and its background fetched remotely.
        Assert.Equal(2, UserManager.Instance.User.CurrentLobby);
        Assert.Equal(new[] { "PharaohsTomb", "LuckySevens" }, lobby.Cards.Select(c => c.MachineName));
        Assert.Contains("sprite Lobby2BG: lobby2_background", Player.Look());

        Player.Tap("LastLobbyButton");
        Player.Wait(0.5f);
        Assert.Equal(1, UserManager.Instance.User.CurrentLobby);
        // Going back to lobby 1 drops the remote background.
        Assert.DoesNotContain("sprite Lobby2BG: lobby2_background", Player.Look());
    }

    [Fact]
    public void BundleConfigFindsBundlesLobbiesAndUnclickedPromotions()
    {
        Fresh.Start();
        BundleConfig config = new BundleConfig(new MemoryStream(((TextAsset)Resources.Load("Bundles")).bytes));
        User user = UserManager.Instance.User;

        Assert.Equal("Remote", config.GetBundle("ChineseGarden").LoadType);
        // A machine or lobby with no entry gives null.
        Assert.Null(config.GetBundle("Nowhere"));
        Assert.True(config.GetLobbyConfig(2).IsRemote);
        Assert.Null(config.GetLobbyConfig(3));
        // The Lobby promotion is offered on Android but not on iOS, and once its click is
        // registered it is no longer offered.
        CrossPromotion promo = config.GetCrossPromotion(user, "Lobby", "Android");
        Assert.Null(config.GetCrossPromotion(user, "Lobby", "iOS"));
        config.RegisterCrossPromoClick(user, promo);
        Assert.Null(config.GetCrossPromotion(user, "Lobby", "Android"));
    }

    [Fact]
    public void AUserModRunsOncePerVersion()
    {
        Fresh.Start();
        User user = UserManager.Instance.User;
        Func<int, UserMod> mod = version => new UserMod(new MemoryStream(Encoding.UTF8.GetBytes(
            "{ \"Version\": " + version + ", \"Message\": \"Hi\", \"Resources\": [ { \"Name\": \"Credits\", \"Count\": 100 } ] }")));

        // Version 1 runs once and is refused the second time; version 2 runs, so 100 credits are
        // added twice: 2500 + 200 = 2700.
        Assert.True(mod(1).TryExecuteMod(user));
        Assert.False(mod(1).TryExecuteMod(user));
        Assert.True(mod(2).TryExecuteMod(user));
        Assert.Equal(2700, user.Credits);
    }
}
