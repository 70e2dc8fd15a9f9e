public class LeaderboardManager
{
    public bool CanShowLeaderboard()
    {
        return default;
    }

    private static LeaderboardManager instance;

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

    public void Init()
    {
    }

    public void ReportScore(int count, string name)
    {
    }

    public void ShowLeaderboard(string name)
    {
    }
}
