public class GameStateMachine
{
    public GameLogic Game { get; set; }

    public GameState CurrentState { get; set; }

    public LobbyLogic Lobby { get; set; }

    public static GameStateMachine Instance { get; set; }

    public void TransitionTo(GameState gameState)
    {
    }
}

public class GameState
{
    public void TransitionComplete()
    {
    }
}

public class LobbyGameState : GameState
{
}

public class InitLoadingGameState : GameState
{
}
