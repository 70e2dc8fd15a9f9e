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

    private GameLogic game;

    public GameState CurrentState { get; private set; } = new InitLoadingGameState();

    /// <summary>
    /// The machine being played; its way back to the lobby goes through here.
    /// </summary>
    public GameLogic Game
    {
        get
        {
            return game;
        }
        set
        {
            game = value;
            game.OnGotoLobby += (sender, e) =>
            {
                TransitionTo(new LobbyGameState());
                value.LoadLobby();
            };
        }
    }

    public LobbyLogic Lobby { get; set; }

    public void TransitionTo(GameState state)
    {
        CurrentState = state;
    }
}

public class GameState
{
    /// <summary>
    /// Called once the machine that the state led to has loaded: the machine's screen is ready.
    /// </summary>
    public virtual void TransitionComplete()
    {
        GameStateMachine.Instance.Game.RaiseTransitionComplete();
    }
}

public class LobbyGameState : GameState
{
}

public class InitLoadingGameState : GameState
{
}
