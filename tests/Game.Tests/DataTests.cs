/*
 * Checks the user's saved data, level-ups, bet lists, experiment groups and the stats sent to
 * Amplitude. xUnit builds a new instance for each test, so the constructor gives each one a fresh
 * start in its own data folder. Tests of saving call Save and then Start with keepData, which
 * keeps that folder so that the next start reads what was written. Analytics are checked as the
 * event strings recorded in Amplitude.Events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;
using Xunit;

public class DataTests
{
    public DataTests()
    {
        Fresh.Start();
    }

    [Fact]
    public void ANewUserIsSavedAndLoadedAtTheNextStart()
    {
        User user = UserManager.Instance.User;
        Assert.Equal(2500, user.Credits);
        // Credits reads this resource, so the balance goes from 2500 to 2490.
        user.GetResource("Credits").Count -= 10;
        UserManager.Instance.Save(true);

        // keepData leaves the data folder as it was, so the user is loaded rather than made new.
        Fresh.Start(keepData: true);

        Assert.Equal(user.UserID, UserManager.Instance.User.UserID);
        Assert.Equal(2490, UserManager.Instance.User.Credits);
        Assert.False(UserManager.Instance.LoadFailed);
    }

    [Fact]
    public void CheckLevelUpMovesUpOnlyOnceTheNextLevelsExperienceIsReachedAndTheMachinesHudShowsTheNewLevel()
    {
        User user = UserManager.Instance.User;
        user.GetResource("Exp").Count = 99;
        // 99 experience is one short of level 2's 100.
        Assert.False(user.CheckLevelUp(false));

        user.GetResource("Exp").Count = 100;
        Assert.True(user.CheckLevelUp(false));
        Assert.Equal(2, user.Level.LevelNum);
        // Reaching level 2 grants 500, taking 2500 to 3000.
        Assert.Equal(3000, user.Credits);
        // A second call at the same experience does nothing, since 100 is short of level 3.
        Assert.False(user.CheckLevelUp(false));

        Fresh.StartMachine("GoldRush");
        user = UserManager.Instance.User;
        user.LevelNum = 2;
        // From level 2 with 245 experience, the seeded spin's experience reaches level 3, whose
        // dialog offers 750 credits.
        user.GetResource("Exp").Count = 245;
        SlotMachine.Random = new System.Random(3);
        Player.Tap("SpinButton");
        Player.Wait(3f);
        Assert.Contains("text LevelUpText: Level 3! You get 750 credits.", Player.Look());
        Player.Tap("LevelUpOK");
        // The HUD shows the new level once the dialog is closed.
        Assert.Contains("text Exp: Level 3, " + user.Exp + " XP", Player.Look());
    }

    [Fact]
    public void GetBetsForLevelGivesTheOpenBetsLowestFirst()
    {
        Assert.Equal(new double[] { 5, 10, 25 }, GameConfig.Instance.GetBetsForLevel(1).Select(b => b.BetAmount));
        // Level 6 opens 50 and 100 on top of level 1's three bets.
        Assert.Equal(new double[] { 5, 10, 25, 50, 100 }, GameConfig.Instance.GetBetsForLevel(6).Select(b => b.BetAmount));
    }

    [Fact]
    public void TheExperimentGroupStaysTheSameAcrossLoads()
    {
        List<int> groups = UserManager.Instance.GetAllExperimentNames().Select(UserManager.Instance.GetExperiment).ToList();
        UserManager.Instance.Save(true);

        Fresh.Start(keepData: true);

        Assert.Equal(groups, UserManager.Instance.GetAllExperimentNames().Select(UserManager.Instance.GetExperiment));
        // An experiment name that is not configured gives group 0.
        Assert.Equal(0, UserManager.Instance.GetExperiment("NotConfigured"));
    }

    [Fact]
    public void ANewInstallLogsInstallAndLevelUpOnce()
    {
        StatsManager.Instance.SessionStart();
        // The first session start of a new install logs install and one levelUp.
        Assert.Single(Amplitude.Events, e => e.StartsWith("logEvent install "));
        Assert.Single(Amplitude.Events, e => e.StartsWith("logEvent levelUp "));

        StatsManager.Instance.SessionEnd();
        Fresh.Start(keepData: true);
        // Moving the last session end 31 seconds back makes this start a new session, which still
        // must not log install again.
        UserManager.Instance.User.Stats.LastPossibleSessionEnd = DateTime.UtcNow.AddSeconds(-31);
        StatsManager.Instance.SessionStart();

        Assert.DoesNotContain(Amplitude.Events, e => e.StartsWith("logEvent install "));
    }

    [Theory]
    [InlineData(29, false)]
    [InlineData(31, true)]
    public void ASessionStartMoreThan30SecondsAfterSessionEndIsANewSession(int seconds, bool newSession)
    {
        StatsManager.Instance.SessionStart();
        User user = UserManager.Instance.User;
        double sessions = user.GetResource("Sessions").Count;
        // 29 seconds stays within the 30-second limit and counts as the same session; 31 passes
        // it, logging startSessionPlayerInfo and adding one to Sessions.
        user.Stats.LastPossibleSessionEnd = DateTime.UtcNow.AddSeconds(-seconds);
        // Cleared so that only events from the second start are counted.
        Amplitude.Events.Clear();

        StatsManager.Instance.SessionStart();

        Assert.Equal(newSession, Amplitude.Events.Any(e => e.StartsWith("logEvent startSessionPlayerInfo ")));
        Assert.Equal(sessions + (newSession ? 1 : 0), user.GetResource("Sessions").Count);
    }

    [Fact]
    public void SendSessionEndDataSendsTheNetFlowOfEachSourceAndClearsThem()
    {
        StatsManager.Instance.SessionStart();
        Stats stats = UserManager.Instance.User.Stats;
        stats.TrackInflow("Machine", 100);
        stats.TrackInflow("Machine", 20);
        stats.TrackInflow("levelUp", 50);
        // Machine nets 100 + 20 - 80 = 40, levelUp only gains 50 and Sale only loses 10.
        stats.CreditOutflow["Machine"] = 80;
        stats.CreditOutflow["Sale"] = 10;
        Amplitude.Events.Clear();

        StatsManager.Instance.SendSessionEndData();

        List<string> flows = Amplitude.Events.Where(e => e.StartsWith("logEvent economyCreditFlow ")).ToList();
        // One event per source, in the order the asserts index them; afterwards both flow maps are
        // empty and the session data is marked flushed.
        Assert.Equal(3, flows.Count);
        Assert.Contains("source=Machine, quantity=40,", flows[0]);
        Assert.Contains("source=levelUp, quantity=50,", flows[1]);
        Assert.Contains("source=Sale, quantity=-10,", flows[2]);
        Assert.Empty(stats.CreditInflow);
        Assert.Empty(stats.CreditOutflow);
        Assert.True(stats.SessionDataFlushed);
    }

    [Fact]
    public void FTUECreditsFiresEach500CreditMilestoneOnce()
    {
        StatsManager.Instance.SessionStart();
        Resource credits = UserManager.Instance.User.GetResource("Credits");
        // Cleared so that the list holds only what the calls below fire.
        StatsManager.Instance.TrackedFTUEMilestones.Clear();

        // 1600 passes 500, 1000 and 1500 in one call.
        credits.Count = 1600;
        StatsManager.Instance.FTUECredits();
        // Dropping to 900 fires nothing new, and rising to 2100 then adds only 2000.
        credits.Count = 900;
        StatsManager.Instance.FTUECredits();
        credits.Count = 2100;
        StatsManager.Instance.FTUECredits();

        Assert.Equal(new[] { "ftue_credits_500", "ftue_credits_1000", "ftue_credits_1500", "ftue_credits_2000" }, StatsManager.Instance.TrackedFTUEMilestones);
    }
}
