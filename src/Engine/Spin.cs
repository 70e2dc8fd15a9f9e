using System.Collections.Generic;

namespace Engine
{
    public class Spin
    {
        public double BetAmount { get; set; }

        public List<Resource> AllWinnings()
        {
            return default;
        }

        public SpinResult Result { get; set; }
    }

    public class SpinResult
    {
        public double SpinExp { get; set; }

        public List<int> PositionShifts { get; set; }

        public List<Winning> Winnings { get; set; }
    }

    public class SymbolWithPosition
    {
        public int x { get; set; }

        public int y { get; set; }

        public Symbol Symbol { get; set; }
    }
}
