using System.Collections.Generic;

namespace Engine
{
    public class SlotMachineConfig
    {
        public double BigWinThreshold { get; set; }

        public double MegaWinThreshold { get; set; }

        public double UltraWinThreshold { get; set; }

        public float SpinningSpeed { get; set; }

        public List<object> Paylines { get; set; }

        public List<Payout> Payouts { get; set; }

        public string BetResource { get; set; }

        public string FreespinTransition { get; set; }

        public string GetWinSound(double amount, double amount2)
        {
            return default;
        }

        public string Name { get; set; }

        public string StickyClearPattern { get; set; }

        public string StickyPattern { get; set; }
    }

    public class Symbol
    {
        public string MatchSound { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }
    }

    public class Payout
    {
        public double Amount { get; set; }

        public int Count { get; set; }

        public Resource GetScaledPayout(double amount, User user, double amount2)
        {
            return default;
        }

        public string RewardType { get; set; }

        public Symbol Symbol { get; set; }
    }
}
