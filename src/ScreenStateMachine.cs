using Engine;

/// <summary>
/// Runs a screen's states: TransitionTo leaves the current one and enters the next.
/// </summary>
public class ScreenStateMachine
{
    public SlotsGameState CurrentState { get; private set; }

    public void TransitionTo(SlotsGameState state)
    {
        SlotsGameState old = CurrentState;
        state.StateMachine = this;
        if (old != null)
        {
            old.ExitState();
        }
        CurrentState = state;
        state.EnterState();
    }
}

public class SlotsStateMachine : ScreenStateMachine
{
    public bool Autospinning { get; set; }

    public SlotMachineView View { get; set; }

    public Spin LastSpin { get; set; }
}

/// <summary>
/// The free-spin screen's machine: it spins by itself and adds up what the spins win.
/// </summary>
public class AutoSpinSlotsStateMachine : SlotsStateMachine
{
    public double TotalWinnings { get; set; }
}
