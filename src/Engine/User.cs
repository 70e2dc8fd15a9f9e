/*
 * Holds the player's saved state and reaches every resource by name through GetResource, which
 * creates a missing one at 0, so callers never get null. Credits, Exp and the credits-changed
 * event all go through that lookup, so reading them or subscribing adds the resource to Resources
 * if it is absent. Level and CheckLevelUp look levels up by number in GameConfig.Instance.
 * CheckLevelUp and CollectBonus add to the Credits resource, which raises its Changed handlers.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Engine
{
    /// <summary>
    /// The player and everything saved of them. Credits and experience are the resources named
    /// "Credits" and "Exp".
    /// </summary>
    public class User
    {
        public string UserID { get; set; }
        public string GameVersion { get; set; }
        public int LevelNum { get; set; } = 1;
        public double BetAmount { get; set; }
        public int CurrentLobby { get; set; } = 1;
        public bool MuteMusic { get; set; }
        public string ResultMode { get; set; } = "Normal";
        public DateTime LastCollection { get; set; }
        public Dictionary<string, Resource> Resources { get; set; } = new Dictionary<string, Resource>();
        public Dictionary<string, DateTime> Dates { get; set; } = new Dictionary<string, DateTime>();
        public Dictionary<string, int> Experiments { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, FBFriend> FBFriends { get; set; } = new Dictionary<string, FBFriend>();
        public List<Incentive> PendingIncentives { get; set; } = new List<Incentive>();
        public Stats Stats { get; set; } = new Stats();
        public BuffManager BuffManager { get; set; } = new BuffManager();

        [JsonIgnore]
        public BundleConfig LastBundleConfig { get; set; }

        public event Action<double, double> OnCreditsChanged
        {
            add
            {
                // Handlers attach to the Credits resource object itself, not to the user, so they
                // stay with that object.
                GetResource("Credits").Changed += value;
            }
            remove
            {
                GetResource("Credits").Changed -= value;
            }
        }

        [JsonIgnore]
        public double Credits
        {
            get
            {
                return GetResource("Credits").Count;
            }
        }

        [JsonIgnore]
        public double Exp
        {
            get
            {
                return GetResource("Exp").Count;
            }
        }

        [JsonIgnore]
        public Level Level
        {
            get
            {
                // Null when no loaded level has this LevelNum.
                return GameConfig.Instance.Levels.Find(l => l.LevelNum == LevelNum);
            }
        }

        /// <summary>
        /// A resource the user has never had is created at 0.
        /// </summary>
        public Resource GetResource(string name)
        {
            Resource resource;
            if (!Resources.TryGetValue(name, out resource))
            {
                // The new resource is stored, so later calls return the same object and its
                // handlers.
                resource = new Resource() { Name = name };
                Resources.Add(name, resource);
            }
            return resource;
        }

        /// <summary>
        /// Moves up one level when the experience reaches the next level's, granting its credits.
        /// </summary>
        public bool CheckLevelUp(bool silent)
        {
            // Only the next level number is checked, so one call climbs at most one level. For
            // example, with Exp at 500 and levels 2 and 3 needing 100 and 300, a user at level 1
            // needs two calls to reach 3.
            Level next = GameConfig.Instance.Levels.Find(l => l.LevelNum == LevelNum + 1);
            if (next == null || Exp < next.Exp)
            {
                return false;
            }
            LevelNum = next.LevelNum;
            // A nonzero grant raises the Credits handlers with the old and new totals.
            GetResource("Credits").Count += next.CreditGrant;
            return true;
        }

        /// <summary>
        /// The daily bonus: grants the configured credits and returns them.
        /// </summary>
        public Resource CollectBonus()
        {
            Resource bonus = new Resource() { Name = "Credits", Count = GameConfig.Instance.DailyBonus };
            GetResource("Credits").Count += bonus.Count;
            // Local time, taken after the credits are added.
            LastCollection = DateTime.Now;
            return bonus;
        }

        public void GrantWinPoints(double points)
        {
            GetResource("WinPoints").Count += points;
        }
    }

    public class FBFriend
    {
        public bool Installed { get; set; }
    }
}
