using System;
using System.Collections.Generic;

namespace Engine
{
    public class User
    {
        public event Action<double, double> OnCreditsChanged;

        public bool CheckLevelUp(bool flag)
        {
            return default;
        }

        public bool MuteMusic { get; set; }

        public BuffManager BuffManager { get; set; }

        public BundleConfig LastBundleConfig { get; set; }

        public DateTime LastCollection { get; set; }

        public Dictionary<string, DateTime> Dates { get; set; }

        public Dictionary<string, FBFriend> FBFriends { get; set; }

        public Dictionary<string, Resource> Resources { get; set; }

        public double BetAmount { get; set; }

        public double Credits { get; set; }

        public double Exp { get; set; }

        public int CurrentLobby { get; set; }

        public Level Level { get; set; }

        public List<Incentive> PendingIncentives { get; set; }

        public Resource CollectBonus()
        {
            return default;
        }

        public Resource GetResource(string name)
        {
            return default;
        }

        public string ResultMode { get; set; }

        public Stats Stats { get; set; }

        public string UserID { get; set; }

        public void GrantWinPoints(double amount)
        {
        }
    }

    public class FBFriend
    {
        public bool Installed { get; set; }
    }
}
