using System.Collections.Generic;
using Engine;

/// <summary>
/// A step of a slot screen's spin. The state machine hands each state its screen; the rest is
/// read from there.
/// </summary>
public class SlotsGameState
{
    public ScreenStateMachine StateMachine { get; set; }

    public SlotMachineView View
    {
        get
        {
            return (StateMachine as SlotsStateMachine).View;
        }
    }

    public SlotMachine SlotMachine
    {
        get
        {
            return View.SlotMachine;
        }
    }

    public Spin LastSpin
    {
        get
        {
            return (StateMachine as SlotsStateMachine).LastSpin;
        }
    }

    public User User
    {
        get
        {
            return UserManager.Instance.User;
        }
    }

    public GameLogic GameLogic
    {
        get
        {
            return GameStateMachine.Instance.Game;
        }
    }

    public bool Autospinning
    {
        get
        {
            return (StateMachine as SlotsStateMachine).Autospinning;
        }
    }

    /// <summary>
    /// False once the machine has moved on to another state.
    /// </summary>
    public bool Active
    {
        get
        {
            return StateMachine.CurrentState == this;
        }
    }

    public virtual void EnterState()
    {
    }

    public virtual void ExitState()
    {
    }

    /// <summary>
    /// Spins when the user can pay the bet; otherwise autospin stops and the screen goes idle.
    /// </summary>
    public void AttemptSpin()
    {
        if (SlotMachine.CanSpin(User.BetAmount, User))
        {
            StateMachine.TransitionTo(new SpinningGameState());
            return;
        }
        GameLogic.Autospinning = false;
        View.RaiseCannotAffordSpin();
        StateMachine.TransitionTo(new IdleGameState());
    }

    /// <summary>
    /// Takes the player to double or nothing; the spin goes on once the main slot is back.
    /// </summary>
    public void TriggerDoubleOrNothing()
    {
        GameLogic.ToggleDoubleOrNothing(false);
        StateMachine.TransitionTo(new WaitGameState(new CheckForBigWinAnimationState()));
        GameLogic.Transition(TransitionTarget.Double, TransitionType.FlashWhiteFast, null);
    }
}

/// <summary>
/// Waits for the player's spin.
/// </summary>
public class IdleGameState : SlotsGameState
{
    public override void EnterState()
    {
        if (User.BuffManager.GetValidActiveBuffs(SlotMachine.Config.Name, SlotMachine.Config.BetResource).Find(b => (b is MeltingStickySymbolBuff)) == null)
        {
            GameLogic.SecondaryUIEnabled = true;
        }
        View.DragModeEnabled = true;
        // The free-spin screen spins by itself; a tap during its exit would start the exit again.
        if (!(StateMachine is AutoSpinSlotsStateMachine))
        {
            View.OnSpin += View_OnSpin;
        }
    }

    public override void ExitState()
    {
        View.OnSpin -= View_OnSpin;
    }

    private void View_OnSpin(object sender, System.EventArgs e)
    {
        AttemptSpin();
    }
}

/// <summary>
/// Takes the bet, spins the machine and turns the reels; when they stop, the spin's animations
/// begin.
/// </summary>
public class SpinningGameState : SlotsGameState
{
    public override void EnterState()
    {
        double bet = User.BetAmount;
        GameLogic.ToggleDoubleOrNothing(false);
        (StateMachine as SlotsStateMachine).LastSpin = SlotMachine.Spin(User, bet);
        User.Stats.SpinCount++;
        User.Stats.HasSpunOnceThisSession = true;
        if (!SlotMachine.FreeSpins)
        {
            User.Stats.BetCount++;
            User.Stats.SumBets += bet;
            User.Stats.TrackOutflow(SlotMachine.Config.Name, bet);
        }
        StatsManager.Instance.FTUESpin();
        StatsManager.Instance.FTUECredits();
        if (StatsManager.Instance.ShouldTriggerFTUEBonus())
        {
            User.GetResource("Bonus").Count += 1;
        }
        GameLogic.UI.UpdateCredits(User.Credits - LastSpin.AllWinnings().SumResource("Credits"), true);
        View.DragModeEnabled = false;
        View.SpinReels(LastSpin.Result, () => StateMachine.TransitionTo(new PlayPreBonusCheckAnimationGameState(new List<SlotAnimation>())));
    }
}
