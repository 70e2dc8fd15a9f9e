using Engine;

public class SlotsGameState
{
    public bool Active { get; set; }

    public bool Autospinning { get; set; }

    public GameLogic GameLogic { get; set; }

    public ScreenStateMachine StateMachine { get; set; }

    public SlotMachine SlotMachine { get; set; }

    public SlotMachineView View { get; set; }

    public Spin LastSpin { get; set; }

    public User User { get; set; }

    public virtual void EnterState()
    {
    }

    public virtual void ExitState()
    {
    }

    public void AttemptSpin()
    {
    }

    public void TriggerDoubleOrNothing()
    {
    }
}

public class IdleGameState : SlotsGameState
{
}
