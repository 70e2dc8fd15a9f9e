using System;
using System.Collections.Generic;
using Engine;

/// <summary>
/// The user's pending incentives: rewards that are granted once they are due.
/// </summary>
public class IncentiveManager
{
    private static IncentiveManager instance;

    public static IncentiveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new IncentiveManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Grants and removes the incentives that are due, and returns them.
    /// </summary>
    public List<Incentive> CollectRewards()
    {
        User user = UserManager.Instance.User;
        List<Incentive> due = user.PendingIncentives.FindAll(i => i.Due <= DateTime.Now);
        foreach (Incentive incentive in due)
        {
            foreach (Resource reward in incentive.Reward)
            {
                user.GetResource(reward.Name).Count += reward.Count;
            }
            user.PendingIncentives.Remove(incentive);
        }
        return due;
    }

    /// <summary>
    /// Hands the pending incentives to the device's notifications, in place of those handed before.
    /// </summary>
    public void RefreshIncentives()
    {
        ELANManager.CancelAllNotifications();
        foreach (Incentive incentive in UserManager.Instance.User.PendingIncentives)
        {
            ELANManager.ScheduleNotification(incentive.Type, incentive.Due);
        }
    }

    /// <summary>
    /// The reminder that the daily bonus is ready again, 4 hours after it was collected.
    /// </summary>
    public void FlushAndCreateDailyBonusIncentive()
    {
        Replace("DailyBonus", UserManager.Instance.User.LastCollection + TimeSpan.FromHours(4), new List<Resource>());
    }

    /// <summary>
    /// The noon gift, due at the next noon.
    /// </summary>
    public void FlushAndCreateNoonIncentive()
    {
        DateTime noon = DateTime.Today.AddHours(12);
        if (noon <= DateTime.Now)
        {
            noon = noon.AddDays(1);
        }
        Replace("Noon", noon, new List<Resource>() { new Resource() { Name = "Credits", Count = GameConfig.Instance.NoonGift } });
    }

    /// <summary>
    /// The one of that kind that is not due yet gives way to the new one; a due one stays to be collected.
    /// The notifications are handed anew.
    /// </summary>
    private void Replace(string type, DateTime due, List<Resource> reward)
    {
        List<Incentive> pending = UserManager.Instance.User.PendingIncentives;
        pending.RemoveAll(i => i.Type == type && i.Due > DateTime.Now);
        pending.Add(new Incentive() { Type = type, Due = due, Reward = reward });
        RefreshIncentives();
    }
}
