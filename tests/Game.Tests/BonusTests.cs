/*
 * Plays the GoldRush bonus features through the simulated player: free spins on their own screen,
 * a pachinko bonus reached during them, pachinko bucket payouts, double or nothing with its
 * experiment groups, and the flash transition's timing. Each test seeds SlotMachine.Random after
 * the machine has started, so the spin tapped next lands the outcome the asserts expect. Credit
 * checks add LevelGrantsAbove, because a level-up during play grants credits that are neither a
 * bet nor a win.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;
using Xunit;

public class BonusTests
{
    /// <summary>
    /// GoldRush, a spin that lands free spins, and the player's touch that begins them; the FTUE
    /// bonus group is kept out.
    /// </summary>
    private static GameLogic StartFreeSpins()
    {
        GameLogic logic = Fresh.StartMachine("GoldRush");
        // Seeded only after the machine has started, so this generator decides the spin tapped
        // next; with 100 it lands the ten free spins checked below.
        SlotMachine.Random = new System.Random(100);
        UserManager.Instance.User.Experiments["FTUEBonus"] = 0;
        Player.Tap("SpinButton");
        // Waits out the spin and its notification before looking at the screen.
        Player.Wait(4.5f);
        Assert.Contains("text LargeNotif: 10 Free Power Spins!", Player.Look());
        Player.Tap("TransitionConfirm");
        return logic;
    }

    private static double LevelGrantsAbove(int level)
    {
        // Sums CreditGrant for the levels passed since level, up to and including the current one;
        // going from 3 to 5 adds the grants of levels 4 and 5, and no level-up gives 0.
        return GameConfig.Instance.Levels.Where(l => l.LevelNum > level && l.LevelNum <= UserManager.Instance.User.LevelNum).Sum(l => l.CreditGrant);
    }

    [Fact]
    public void FreeSpinsRunOnTheirOwnScreenAndPayTheirTotalBackOnTheMainSlot()
    {
        GameLogic logic = StartFreeSpins();
        User user = UserManager.Instance.User;
        Player.Wait(2f);
        Assert.Same(logic.FreeSpinSlot, logic.CurrentScreen);
        double credits = user.Credits;
        int level = user.LevelNum;
        // A minute lets the free spins run themselves out and hand back to the main slot.
        Player.Wait(60f);
        // The level-up dialog is dismissed only when a level was gained, since only then is there
        // one to tap.
        if (user.LevelNum > level)
        {
            Player.Tap("LevelUpOK");
        }
        Player.Wait(5f);

        double total = ((AutoSpinSlotsStateMachine)logic.FreeSpinSlot.GetStateMachine()).TotalWinnings;
        Assert.Same(logic.MainSlot, logic.CurrentScreen);
        Assert.Equal(0, user.GetResource("FreeSpin").Count);
        // Free spins take no bet, so credits grow by exactly their total plus any level grants.
        Assert.Equal(credits + total + LevelGrantsAbove(level), user.Credits);
        Assert.IsType<IdleGameState>(logic.MainSlot.GetStateMachine().CurrentState);
    }

    [Fact]
    public void ABonusDuringFreeSpinsReturnsToThemAndTheirTotalCountsEverySpin()
    {
        GameLogic logic = StartFreeSpins();
        User user = UserManager.Instance.User;
        // Reseeded after the free spins begin, so their draws give a 20-credit total and then the
        // bonus pick.
        SlotMachine.Random = new System.Random(36);
        double credits = user.Credits;
        int level = user.LevelNum;

        Player.Wait(10f);
        Assert.Equal(20, ((AutoSpinSlotsStateMachine)logic.FreeSpinSlot.GetStateMachine()).TotalWinnings);
        Player.Tap("Pick1");
        Player.Wait(0.5f);
        Assert.Same(logic.Bonus, logic.CurrentScreen);
        double beforePrize = user.Credits;
        // Three balls into the same bucket end the bonus; the prize is read from the change in
        // credits, since it also depends on each ball's multiplier.
        Player.Collide("Ball1", "Bucket100");
        Player.Collide("Ball2", "Bucket100");
        Player.Collide("Ball3", "Bucket100");
        double prize = user.Credits - beforePrize;
        Player.Wait(5f);
        Assert.Same(logic.FreeSpinSlot, logic.CurrentScreen);
        Player.Wait(60f);

        double total = ((AutoSpinSlotsStateMachine)logic.FreeSpinSlot.GetStateMachine()).TotalWinnings;
        Assert.Same(logic.MainSlot, logic.CurrentScreen);
        // The bonus prize is paid on its own and is not part of the free spins' TotalWinnings.
        Assert.Equal(credits + prize + total + LevelGrantsAbove(level), user.Credits);
    }

    [Fact]
    public void APachinkoBucketPaysItsPrizeTimesTheBallsMultiplier()
    {
        GameLogic logic = Fresh.StartMachine("GoldRush");
        SlotMachine.Random = new System.Random(14);
        User user = UserManager.Instance.User;

        Player.Tap("SpinButton");
        Player.Wait(4.5f);
        Player.Tap("Pick2");
        Player.Tap("Pick3");
        Assert.Contains("sprite Pick3Sprite: pick", Player.Look());
        Player.Wait(1f);
        Assert.Same(logic.Bonus, logic.CurrentScreen);
        // The multiplier is read before the ball lands, since the bucket pays its prize times
        // this.
        PachinkoBall ball = ((PachinkoBonusView)logic.Bonus).Balls[0];
        int multiplier = ball.Multiplier;
        double credits = user.Credits;

        // Striking a peg first changes nothing: only the bucket's 400 counts, so a multiplier of 2
        // would add 800.
        Player.Collide("Ball1", "Peg1");
        Player.Collide("Ball1", "Bucket400");

        Assert.Equal(credits + 400 * multiplier, user.Credits);
        Assert.Contains("text Credits: " + user.Credits.ToString("N0"), Player.Look());
        // A ball that has landed is switched off.
        Assert.False(ball.gameObject.activeSelf);
        Player.Collide("Ball2", "Bucket100");
        Player.Collide("Ball3", "Bucket900");
        Player.Wait(5f);
        Assert.Same(logic.MainSlot, logic.CurrentScreen);
        // Playing the last two balls ends the bonus and uses up the Bonus resource.
        Assert.Equal(0, user.GetResource("Bonus").Count);

        // Same seed, same spin: the pick screen comes back with all three picks shown fresh,
        // nothing kept from the last bonus.
        SlotMachine.Random = new System.Random(14);
        Player.Tap("SpinButton");
        Player.Wait(4.5f);
        Assert.Equal(3, Player.Look().Count(line => line.StartsWith("sprite Pick") && line.EndsWith(": pick")));
    }

    [Theory]
    [InlineData(3, 12)]
    [InlineData(2, 0)]
    public void DoubleOrNothingDoublesOrLosesTheWin(int seed, double won)
    {
        GameLogic logic = Fresh.StartMachine("GoldRush");
        // Group 0 of the DON experiment is shown the double or nothing button.
        UserManager.Instance.User.Experiments["DON"] = 0;
        SlotMachine.Random = new System.Random(1);
        Player.Tap("SpinButton");
        Player.Wait(1.5f);
        // The seeded spin wins 6 credits; taking them off gives the balance with that win at
        // stake, so a double ends at credits + 12 and a loss at credits + 0.
        double credits = UserManager.Instance.User.Credits - 6;

        // Seed 3 turns up a winning card and seed 2 a losing one.
        SlotMachine.Random = new System.Random(seed);
        Player.Tap("DoubleOrNothingButton");
        Player.Wait(1f);
        Assert.Same(logic.DoubleOrNothing, logic.CurrentScreen);
        Player.Tap("Card1");
        Player.Wait(6f);

        Assert.Equal(credits + won, UserManager.Instance.User.Credits);
        Assert.Same(logic.MainSlot, logic.CurrentScreen);
        // The spin's recorded winnings are replaced by the gamble's result, 12 or 0.
        Assert.Equal(won, ((SlotsStateMachine)logic.MainSlot.GetStateMachine()).LastSpin.AllWinnings().SumResource("Credits"));
        Assert.Equal(won > 0, Player.Look().Contains("text Notif: You won 12 credits!"));
        // The gamble's net flow is the result less the 6 staked: 12 - 6 = 6 on a win, 0 - 6 = -6
        // on a loss.
        Assert.Equal(won - 6, UserManager.Instance.User.Stats.CreditInflow.GetValueOrDefault("DoubleOrNothing") - UserManager.Instance.User.Stats.CreditOutflow.GetValueOrDefault("DoubleOrNothing"));
    }

    [Fact]
    public void TheNoButtonGroupNeverSeesDoubleOrNothing()
    {
        Fresh.StartMachine("GoldRush");
        UserManager.Instance.User.Experiments["DON"] = DoubleOrNothingExperimentType.NoButton;
        SlotMachine.Random = new System.Random(1);

        Player.Tap("SpinButton");
        Player.Wait(1.5f);

        // After the same winning spin, the button sprite never appears for this group.
        Assert.DoesNotContain("sprite DoubleOrNothingButtonSprite: button_double", Player.Look());
    }

    [Fact]
    public void AFlashTransitionSwapsScreensMidwayAndCompletesAfterItsFadeOut()
    {
        GameLogic logic = Fresh.StartMachine("GoldRush");
        float midway = 0, complete = 0;
        // Each handler stores the game time at which its event fired.
        logic.TransitionMidway += (sender, e) => midway = Time.time;
        logic.TransitionComplete += (sender, e) => complete = Time.time;
        float start = Time.time;

        logic.CompleteTransition(logic.Bonus, TransitionType.FlashWhite);
        Player.Wait(5f);

        // The screen swaps about 0.1 to 0.2 seconds after the call, and the transition finishes
        // about 4.1 to 4.3 seconds after it.
        Assert.InRange(midway - start, 0.1f, 0.2f);
        Assert.InRange(complete - start, 4.1f, 4.3f);
        Assert.Same(logic.Bonus, logic.CurrentScreen);
    }
}
