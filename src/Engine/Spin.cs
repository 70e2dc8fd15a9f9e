using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public class Spin
    {
        public double BetAmount { get; set; }
        public SpinResult Result { get; set; }

        /// <summary>
        /// What double or nothing made of the credit winnings: 2 doubled, 0 lost.
        /// </summary>
        public double CreditMultiplier { get; set; } = 1;

        /// <summary>
        /// The scaled payout of every winning, one entry each.
        /// </summary>
        public List<Resource> AllWinnings()
        {
            return Result.Winnings.Select(w => w.Payout.GetScaledPayout(BetAmount, null, w.Payout.RewardType == "Credits" ? CreditMultiplier : 1)).ToList();
        }
    }

    public class SpinResult
    {
        /// <summary>
        /// The symbols shown, [reel, row].
        /// </summary>
        public Symbol[,] Grid { get; set; }

        /// <summary>
        /// Credit winnings first, largest Amount first.
        /// </summary>
        public List<Winning> Winnings { get; set; } = new List<Winning>();

        /// <summary>
        /// One per reel, all 0: no reel of these machines shifts.
        /// </summary>
        public List<int> PositionShifts { get; set; } = new List<int>();
        public double SpinExp { get; set; }
    }

    public class SymbolWithPosition
    {
        /// <summary>
        /// The reel.
        /// </summary>
        public int x { get; set; }

        /// <summary>
        /// The row.
        /// </summary>
        public int y { get; set; }
        public Symbol Symbol { get; set; }
    }
}
