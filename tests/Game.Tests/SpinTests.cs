/*
 * Drives the GoldRush slot machine with simulated taps, presses and waits. It then checks the
 * rendered view text, the main state machine's current state, the user's credits and experience,
 * and logged analytics events. Each test starts a fresh machine, and most set SlotMachine.Random
 * to a fixed seed so the reel outcomes repeat from run to run.
 */
using System.Linq;
using Engine;
using UnityEngine;
using Xunit;

public class SpinTests
{
    /// <summary>
    /// Casts the main slot's state machine so tests can read CurrentState; the cast throws if the
    /// machine is of another type.
    /// </summary>
    private static SlotsStateMachine MainStateMachine(GameLogic logic)
    {
        return (SlotsStateMachine)logic.MainSlot.GetStateMachine();
    }

    [Fact]
    public void ATapSpinsPaysAndEndsIdle()
    {
        GameLogic logic = Fresh.StartMachine("GoldRush");
        // Seed 1 fixes the outcome that pays 6 further down.
        SlotMachine.Random = new System.Random(1);

        Player.Tap("SpinButton");
        // The bet comes off as soon as the spin starts, and the win of 6 arrives later, so 2,490 +
        // 6 gives the 2,496 checked below.
        Assert.Contains("text Credits: 2,490", Player.Look());
        Player.Wait(1.5f);
        Assert.IsType<PlayPostSpinAnimationGameState>(MainStateMachine(logic).CurrentState);
        Player.Wait(2f);
        Assert.Contains("text Notif: 3 Lamp pays 6", Player.Look());
        Assert.Contains("sprite Effect00: win_glow", Player.Look());
        // This tap ends the post-spin sequence instead of starting a new spin, since the state
        // returns to idle and no second bet is deducted.
        Player.Tap("SpinButton");

        Assert.IsType<IdleGameState>(MainStateMachine(logic).CurrentState);
        Assert.Equal(2496, UserManager.Instance.User.Credits);
        Assert.Equal(12, UserManager.Instance.User.Exp);
        Assert.Contains("text Credits: 2,496", Player.Look());
        Player.Tap("BetUpButton");
        Assert.Contains("text Bet: 25", Player.Look());
    }

    [Fact]
    public void AFreshPlayersFirstSpinLogsItsCreditMilestoneOnce()
    {
        Fresh.StartMachine("GoldRush");

        Player.Tap("SpinButton");

        // Assert.Single requires the milestone event to appear exactly once, not once per reel or
        // state change.
        Assert.Single(Amplitude.Events, e => e.StartsWith("logEvent ftue_credits_2000 "));
    }

    /// <summary>
    /// Each seed makes the first spin land in the named win tier, and the tier text is read 2.5
    /// seconds after the tap.
    /// </summary>
    [Theory]
    [InlineData(47, "BigWin")]
    [InlineData(4693, "MegaWin")]
    [InlineData(1027, "EpicWin")]
    [InlineData(64, "FiveOfAKind")]
    public void ABigWinShowsItsTier(int seed, string tier)
    {
        Fresh.StartMachine("GoldRush");
        SlotMachine.Random = new System.Random(seed);

        Player.Tap("SpinButton");
        Player.Wait(2.5f);

        Assert.Contains("text BigWin: " + tier, Player.Look());
    }

    [Fact]
    public void AutospinRunsUntilTheBetCannotBePaid()
    {
        GameLogic logic = Fresh.StartMachine("GoldRush");
        SlotMachine.Random = new System.Random(0);
        // With 35 credits and a bet of 10, the run has to end on its own once credits fall below
        // the bet.
        UserManager.Instance.User.GetResource("Credits").Count = 35;

        // Holding the button past 1.1 seconds switches autospin on, and releasing it afterwards
        // does not switch it off.
        Player.Press("SpinButton");
        Player.Wait(1.1f);
        Assert.True(logic.Autospinning);
        Player.Release("SpinButton");
        Player.Wait(30f);

        Assert.False(logic.Autospinning);
        Assert.IsType<IdleGameState>(MainStateMachine(logic).CurrentState);
        Assert.True(UserManager.Instance.User.Credits < 10);
        Assert.Contains("text Notif: Not enough credits for a bet of 10", Player.Look());
        Assert.Contains("sprite SpinButtonSprite: slotmachine_button_spin", Player.Look());
    }

    [Fact]
    public void TheReelsReuseTheSymbolViewsThatTheyGiveBack()
    {
        GameLogic logic = Fresh.StartMachine("GoldRush");
        SlotMachine.Random = new System.Random(0);
        // Takes a snapshot of every SymbolView before the spin, to compare with the set left after
        // the reels stop.
        Object[] before = Object.FindObjectsOfType(typeof(SymbolView));

        Player.Tap("SpinButton");
        Player.Wait(1.5f);

        Object[] after = Object.FindObjectsOfType(typeof(SymbolView));
        Assert.Equal(15, after.Length);
        // Sorting both arrays by hash code puts them in one order, so equal sequences mean the
        // spin neither created nor destroyed any symbol view.
        Assert.Equal(before.OrderBy(v => v.GetHashCode()), after.OrderBy(v => v.GetHashCode()));
    }
}
