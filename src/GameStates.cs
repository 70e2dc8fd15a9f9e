/*
 * Three slot-machine game states that each do their work on entry and pass control to another
 * state through StateMachine.TransitionTo. WaitGameState waits for the view's wait-complete event,
 * then moves to the state it was given at construction. CheckForBigWinAnimationState grades the
 * last spin's credit winnings against multiples of the bet, may report them to a leaderboard, and
 * picks a win sound. It then routes to a post-spin animation state or straight to spin
 * finalization. FinishAutoSpin stores the auto-spin total, shows a summary dialog, and returns to
 * idle when the summary's timer fires.
 */
using System;
using System.Collections.Generic;
using Engine;
using UnityEngine;
public class WaitGameState : SlotsGameState
{
    SlotsGameState Next;
    
    public WaitGameState(SlotsGameState next) : base()
    {
        Next = next;
    }
    
    public override void EnterState()
    {
        base.EnterState();
        
        View.OnWaitComplete += View_OnWaitComplete;
    }

    void View_OnWaitComplete(object sender, EventArgs e)
    {
        // Unsubscribing before the transition means the handler runs at most once for each
        // EnterState; entering this state again subscribes it again.
        View.OnWaitComplete -= View_OnWaitComplete;
        StateMachine.TransitionTo(Next);
    }
}
public class CheckForBigWinAnimationState : SlotsGameState
{
    public CheckForBigWinAnimationState() : base() { }
    public override void EnterState()
    {
        base.EnterState();
        List<SlotAnimation> postSpinAnimations = new List<SlotAnimation>();
        if (LastSpin.AllWinnings().SumResource("Credits") > 0)
        {
            BigWinType bwt = BigWinType.Not;
            double totalWinnings = LastSpin.AllWinnings().SumResource("Credits");

            // Each threshold is a multiple of the bet, and a threshold of zero or less turns that
            // tier off. The Mega and Ultra checks sit inside the BigWin branch, so they only apply
            // when BigWin is reached, and Ultra is tested last so it overrides Mega. Example: with
            // a bet of 10, BigWin 5 and MegaWin 20, winnings of 120 beat 50 but not 200, so the
            // result is BigWin.
            if ((SlotMachine.Config.BigWinThreshold > 0) && totalWinnings > (LastSpin.BetAmount * SlotMachine.Config.BigWinThreshold))
            {
                bwt = BigWinType.BigWin;
                if ((SlotMachine.Config.MegaWinThreshold > 0) && totalWinnings > (LastSpin.BetAmount * SlotMachine.Config.MegaWinThreshold))
                {
                    bwt = BigWinType.MegaWin;
                }

                if ((SlotMachine.Config.UltraWinThreshold > 0) && totalWinnings > (LastSpin.BetAmount * SlotMachine.Config.UltraWinThreshold))
                {
                    bwt = BigWinType.EpicWin;
                }
            }
            Debug.Log("Checking Big Win sending");
            if (bwt != BigWinType.Not)
            {
                Debug.Log("Sending score");
                // Convert.ToInt32 rounds the double total and throws OverflowException for totals
                // outside the int range.
                LeaderboardManager.Instance.ReportScore(Convert.ToInt32(LastSpin.AllWinnings().SumResource("Credits")), PlatformConstants.HIGHEST_WIN_LEADERBOARD_NAME);
            }
            string winSound = null;
            // don't play a sound over the megawin animation
            if (bwt != BigWinType.MegaWin && bwt != BigWinType.EpicWin)
            {
                // Go through the winning lines and available sounds to figure out which sound to play for this big win
                // the theory is that the SpinResult's Winnings is sorted in descending order by payout; and the first one in the list should
                // be the "largest" payout.
                Winning winning = null;  
                if (LastSpin.Result.Winnings.Count > 0)
                {
                    winning = LastSpin.Result.Winnings[0];
                }
                if (winning != null && winning.Payout != null && winning.Payout.Symbol != null && !String.IsNullOrEmpty(winning.Payout.Symbol.MatchSound))
                {
                    winSound = winning.Payout.Symbol.MatchSound;
                }
                else
                {
                    // If no data was set on the matchSound column in the dataset, use eps % to select the correct winning sound.
                    winSound = SlotMachine.Config.GetWinSound(LastSpin.AllWinnings().SumResource("Credits"), LastSpin.BetAmount);
                }
            }
            
            // The line and scatter lists are empty, so this animation carries only the total, the
            // win tier and the sound.
            postSpinAnimations.Add(new AllWinningLinesAnimations(
                new List<WinningLine>(),
                new List<WinningScatter>(),
                LastSpin.AllWinnings().SumResource("Credits"),
                false, bwt, winSound)
            );
        }
        
        // The list holds an animation only when credit winnings were positive; otherwise the spin
        // is finalized without one.
        if (postSpinAnimations.Count > 0)
        {
            StateMachine.TransitionTo(new PlayPostSpinAnimationGameState(postSpinAnimations));
        }
        else
        {
            StateMachine.TransitionTo(new FinalizeSpinGameState(false));
        }
    }
    public override void ExitState()
    {
        base.ExitState();
    }
}
public class FinishAutoSpin : SlotsGameState
{
    public FinishAutoSpin() : base() { }
    public override void EnterState()
    {

        // The cast assumes StateMachine is an AutoSpinSlotsStateMachine; for any other machine
        // "as" yields null and reading TotalWinnings throws.
        UserManager.Instance.SetQuestResource(SlotMachine.Config.Name+ "_Freespin_Result",(StateMachine as AutoSpinSlotsStateMachine).TotalWinnings,false);

        ShowFreeSpinSummaryDialogAnimation summary = new ShowFreeSpinSummaryDialogAnimation { TotalWinnings = (StateMachine as AutoSpinSlotsStateMachine).TotalWinnings };
        View.DisplayAnimation(summary);
        // ExitAutoSpin runs once the summary's Duration has passed, and that call is what leaves
        // this state.
        View.AddTimerEntry(summary.Duration, ExitAutoSpin);

        // Sticky symbols are cleared here only when the clear pattern is exactly "Transition".
        if (SlotMachine.Config.StickyClearPattern == "Transition")
        {
            View.UpdateStickySymbols(new List<StickySymbolBuff>(), true, false);
        }

        base.EnterState();
    }

    public void ExitAutoSpin()
    {
        View.StopAnimations(false);
        (StateMachine as SlotsStateMachine).View.RaiseCannotAffordSpin();

        StateMachine.TransitionTo(new IdleGameState());
    }

    public override void ExitState()
    {
        base.ExitState();
    }
}
