/// <summary>
/// The games service's leaderboards.
/// </summary>
public class LeaderboardManager
{
    /// <summary>
    /// Holds the one shared instance; it stays null until Instance is first read.
    /// </summary>
    private static LeaderboardManager instance;

    /// <summary>
    /// Creates the instance on the first read and returns that same object on every later read.
    /// </summary>
    public static LeaderboardManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LeaderboardManager();
            }
            return instance;
        }
    }

    public bool CanShowLeaderboard()
    {
        return GamesService.IsAvailable;
    }

    public void Init()
    {
        GamesService.SignIn();
    }

    public void ShowLeaderboard(string board)
    {
        GamesService.ShowLeaderboard(board);
    }

    /// <summary>
    /// Takes score before board, but passes them to GamesService the other way round, board first.
    /// </summary>
    public void ReportScore(int score, string board)
    {
        GamesService.ReportScore(board, score);
    }
}
