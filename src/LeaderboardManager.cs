public class LeaderboardManager
{
    public bool CanShowLeaderboard()
    {
        return default;
    }

    public static LeaderboardManager Instance { get; set; }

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
