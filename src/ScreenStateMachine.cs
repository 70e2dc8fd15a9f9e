public class ScreenStateMachine
{
    public void TransitionTo(SlotsGameState slotsGameState)
    {
    }
}

public class SlotsStateMachine : ScreenStateMachine
{
    public bool Autospinning { get; set; }

    public SlotMachineView View { get; set; }
}

public class AutoSpinSlotsStateMachine : SlotsStateMachine
{
    public double TotalWinnings { get; set; }
}
