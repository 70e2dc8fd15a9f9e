using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Engine
{
    /// <summary>
    /// The game's settings, read from Game.bytes (JSON): levels, bets, the new user, the daily
    /// bonus, incentives, experiments, achievements and quests.
    /// </summary>
    public class GameConfig
    {
        private static GameConfig instance;

        public static GameConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameConfig();
                }
                return instance;
            }
        }

        [JsonIgnore]
        public bool Loaded { get; private set; }

        public List<Level> Levels { get; set; } = new List<Level>();
        public List<Bet> Bets { get; set; } = new List<Bet>();
        public List<Resource> NewUserResources { get; set; } = new List<Resource>();
        public double NewUserBet { get; set; }
        public double DailyBonus { get; set; }
        public double NoonGift { get; set; }
        public double ExpMultiplier { get; set; } = 1;
        public double ManagedGraceDays { get; set; }
        public double ManagedUpperBandDailyBump { get; set; }

        /// <summary>
        /// Each experiment's name and how many groups it splits the users into.
        /// </summary>
        public Dictionary<string, int> Experiments { get; set; } = new Dictionary<string, int>();
        public List<Goal> Achievements { get; set; } = new List<Goal>();
        public List<Goal> Quests { get; set; } = new List<Goal>();
        public List<SlotMachineConfig> Machines { get; set; } = new List<SlotMachineConfig>();

        /// <summary>
        /// The bets open at the given level, lowest first.
        /// </summary>
        public List<Bet> GetBetsForLevel(int level)
        {
            return Bets.Where(b => b.Level <= level).OrderBy(b => b.BetAmount).ToList();
        }

        public void LoadConfig(Stream stream)
        {
            instance = JsonSerializer.Deserialize<GameConfig>(stream);
            instance.Loaded = true;
        }
    }

    public class Bet
    {
        public double BetAmount { get; set; }
        public int Level { get; set; }
    }

    public class Level
    {
        public int LevelNum { get; set; }
        public double Exp { get; set; }
        public double CreditGrant { get; set; }
        public double LowBalanceThreshold0 { get; set; }
        public double WinPointsOnCollect { get; set; }
    }

    /// <summary>
    /// An achievement or quest: done once the resource reaches Count, and then grants Reward.
    /// </summary>
    public class Goal
    {
        public string Name { get; set; }
        public string Resource { get; set; }
        public double Count { get; set; }
        public List<Resource> Reward { get; set; } = new List<Resource>();
    }
}
