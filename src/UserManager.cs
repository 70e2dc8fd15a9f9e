using System.Collections.Generic;
using Engine;

public class UserManager
{
    public bool LoadFailed { get; set; }

    public bool UpdatedThisSession { get; set; }

    public double GetExpMultiplier()
    {
        return default;
    }

    public double SetBet(double amount)
    {
        return default;
    }

    public int GetExperiment(string name)
    {
        return default;
    }

    public List<string> GetAllExperimentNames()
    {
        return default;
    }

    public static UserManager Instance { get; set; }

    public string CurrentTheme { get; set; }

    public User User { get; set; }

    public void BackupSave()
    {
    }

    public void CheckAndRunPostInitActions()
    {
    }

    public void CheckForCompletedAchievements()
    {
    }

    public void CheckForCompleteQuests()
    {
    }

    public void ResetBonuses()
    {
    }

    public void Save(bool flag)
    {
    }

    public void SetQuestResource(string name, double amount, bool flag)
    {
    }
}
