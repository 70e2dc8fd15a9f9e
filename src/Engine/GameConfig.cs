using System.Collections.Generic;
using System.IO;

namespace Engine
{
    public class GameConfig
    {
        public bool Loaded { get; set; }

        public double ManagedGraceDays { get; set; }

        public double ManagedUpperBandDailyBump { get; set; }

        public List<Bet> GetBetsForLevel(int count)
        {
            return default;
        }

        public static GameConfig Instance { get; set; }

        public void LoadConfig(Stream stream)
        {
        }
    }

    public class Bet
    {
        public double BetAmount { get; set; }
    }

    public class Level
    {
        public double CreditGrant { get; set; }

        public double LowBalanceThreshold0 { get; set; }

        public double WinPointsOnCollect { get; set; }

        public int LevelNum { get; set; }
    }
}
