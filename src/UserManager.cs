using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Engine;
using UnityEngine;

/// <summary>
/// Holds the player: loaded from the data folder at first use, or made new from the game config.
/// </summary>
public class UserManager
{
    private static UserManager instance;
    private static readonly System.Random random = new System.Random();
    private User user;

    public static UserManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UserManager();
            }
            return instance;
        }
    }

    private static string SavePath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "User.json");
        }
    }

    private static string BackupPath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "User.backup.json");
        }
    }

    public User User
    {
        get
        {
            if (user == null)
            {
                Load();
            }
            return user;
        }
    }

    /// <summary>
    /// True when a saved user was there but could not be read.
    /// </summary>
    public bool LoadFailed { get; private set; }

    public bool UpdatedThisSession { get; set; }

    public string CurrentTheme { get; set; }

    private void Load()
    {
        foreach (string path in new string[] { SavePath, BackupPath })
        {
            if (!File.Exists(path))
            {
                continue;
            }
            try
            {
                user = JsonSerializer.Deserialize<User>(File.ReadAllText(path));
                return;
            }
            catch (Exception e)
            {
                LoadFailed = true;
                Debug.Log("Could not load the user from " + path + ": " + e.Message);
            }
        }
        user = new User() { UserID = Guid.NewGuid().ToString("N"), BetAmount = GameConfig.Instance.NewUserBet };
        foreach (Resource resource in GameConfig.Instance.NewUserResources)
        {
            user.GetResource(resource.Name).Count = resource.Count;
        }
    }

    public void Save(bool force)
    {
        File.WriteAllText(SavePath, JsonSerializer.Serialize(User));
    }

    public void BackupSave()
    {
        File.WriteAllText(BackupPath, JsonSerializer.Serialize(User));
    }

    public double SetBet(double bet)
    {
        User.BetAmount = bet;
        return bet;
    }

    public double GetExpMultiplier()
    {
        return GameConfig.Instance.ExpMultiplier;
    }

    /// <summary>
    /// The user's group in a configured experiment, drawn once and then kept; 0 for an experiment
    /// the config does not list.
    /// </summary>
    public int GetExperiment(string name)
    {
        int groups;
        if (!GameConfig.Instance.Experiments.TryGetValue(name, out groups))
        {
            return 0;
        }
        int group;
        if (!User.Experiments.TryGetValue(name, out group))
        {
            group = random.Next(groups);
            User.Experiments[name] = group;
        }
        return group;
    }

    public List<string> GetAllExperimentNames()
    {
        return GameConfig.Instance.Experiments.Keys.ToList();
    }

    public void SetQuestResource(string name, double value, bool add)
    {
        Resource resource = User.GetResource(name);
        resource.Count = add ? resource.Count + value : value;
    }

    /// <summary>
    /// Drops bonus rounds and free spins left over from a machine that was not played out.
    /// </summary>
    public void ResetBonuses()
    {
        User.GetResource("Bonus").Count = 0;
        User.GetResource("FreeSpin").Count = 0;
    }

    public void CheckForCompletedAchievements()
    {
        GrantGoals(GameConfig.Instance.Achievements, "Achievement_");
    }

    public void CheckForCompleteQuests()
    {
        GrantGoals(GameConfig.Instance.Quests, "Quest_");
    }

    private void GrantGoals(List<Goal> goals, string prefix)
    {
        foreach (Goal goal in goals)
        {
            string key = prefix + goal.Name;
            if (User.Resources.ContainsKey(key) || User.GetResource(goal.Resource).Count < goal.Count)
            {
                continue;
            }
            User.GetResource(key).Count = 1;
            foreach (Resource reward in goal.Reward)
            {
                User.GetResource(reward.Name).Count += reward.Count;
            }
            ((UILogic)UnityEngine.Object.FindObjectOfType(typeof(UILogic))).RewardRedeemed(key);
        }
    }

    /// <summary>
    /// Notes a new game version on a user that played an older one, for StatsManager's update event.
    /// </summary>
    public void CheckAndRunPostInitActions()
    {
        if (User.GameVersion == PlatformConstants.GAME_VERSION)
        {
            return;
        }
        UpdatedThisSession = User.GameVersion != null;
        User.GameVersion = PlatformConstants.GAME_VERSION;
    }
}
