using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Engine
{
    /// <summary>
    /// One machine of Game.bytes: its symbols, reels (strips of symbol names, Rows of them shown
    /// at once), paylines (a row per reel) and payouts.
    /// </summary>
    public class SlotMachineConfig : IJsonOnDeserialized
    {
        public string Name { get; set; }
        public int Rows { get; set; }
        public List<Symbol> Symbols { get; set; } = new List<Symbol>();
        public List<List<string>> Reels { get; set; } = new List<List<string>>();
        public List<int[]> Paylines { get; set; } = new List<int[]>();
        public List<Payout> Payouts { get; set; } = new List<Payout>();
        public string BetResource { get; set; }

        /// <summary>
        /// The experience a spin gives for its bet: ExpPerBet × bet.
        /// </summary>
        public double ExpPerBet { get; set; }

        /// <summary>
        /// Win thresholds, as multiples of the bet.
        /// </summary>
        public double BigWinThreshold { get; set; }
        public double MegaWinThreshold { get; set; }
        public double UltraWinThreshold { get; set; }

        /// <summary>
        /// The sound for each win-to-bet ratio.
        /// </summary>
        public Dictionary<double, string> WinSounds { get; set; } = new Dictionary<double, string>();

        /// <summary>
        /// Any value but empty holds the user's sticky buffs on the reels.
        /// </summary>
        public string StickyPattern { get; set; }
        public string StickyClearPattern { get; set; }
        public string FreespinTransition { get; set; }
        public float SpinningSpeed { get; set; }

        /// <summary>
        /// The sound of the highest ratio not above win / bet; null when there is none.
        /// </summary>
        public string GetWinSound(double win, double bet)
        {
            return WinSounds.Where(s => s.Key <= win / bet).OrderBy(s => s.Key).Select(s => s.Value).LastOrDefault();
        }

        public Symbol GetSymbol(string name)
        {
            return Symbols.Find(s => s.Name == name);
        }

        void IJsonOnDeserialized.OnDeserialized()
        {
            foreach (Payout payout in Payouts)
            {
                payout.Symbol = GetSymbol(payout.SymbolName);
            }
        }
    }

    public class Symbol
    {
        public string Name { get; set; }

        /// <summary>
        /// "Normal", "Wild", "HiddenWild", "Scatter", "Bonus", "FreeSpin" or "Exp".
        /// </summary>
        public string Type { get; set; } = "Normal";
        public string MatchSound { get; set; }

        public bool IsWild
        {
            get
            {
                return Type == "Wild" || Type == "HiddenWild";
            }
        }
    }

    /// <summary>
    /// What Count of Symbol pays: Amount of the resource RewardType.
    /// </summary>
    public class Payout
    {
        [JsonPropertyName("Symbol")]
        public string SymbolName { get; set; }

        [JsonIgnore]
        public Symbol Symbol { get; set; }
        public int Count { get; set; }
        public double Amount { get; set; }
        public string RewardType { get; set; } = "Credits";

        /// <summary>
        /// Amount × bet × multiplier, except Bonus and FreeSpin: a number of rounds, Amount ×
        /// multiplier.
        /// </summary>
        public Resource GetScaledPayout(double bet, User user, double multiplier)
        {
            double count = Amount * multiplier;
            if (RewardType != "Bonus" && RewardType != "FreeSpin")
            {
                count *= bet;
            }
            return new Resource() { Name = RewardType, Count = count };
        }
    }
}
