/// <summary>
/// Where the game as a whole is: loading, in the lobby, or on the way to a machine.
/// </summary>
public class GameStateMachine
{
    private static GameStateMachine instance;

    public static GameStateMachine Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameStateMachine();
            }
            return instance;
        }
    }

    public GameState CurrentState { get; private set; } = new InitLoadingGameState();

    public GameLogic Game { get; set; }

    public LobbyLogic Lobby { get; set; }

    public void TransitionTo(GameState state)
    {
        CurrentState = state;
    }
}

public class GameState
{
    /// <summary>
    /// Called once the screen that the state led to has loaded.
    /// </summary>
    public virtual void TransitionComplete()
    {
    }
}

public class LobbyGameState : GameState
{
}

public class InitLoadingGameState : GameState
{
}
