using System.Collections.Generic;

namespace Engine
{
    public class Winning
    {
        public Payout Payout { get; set; }
    }

    public class WinningLine : Winning
    {
        public List<SymbolWithPosition> Symbols { get; set; }
    }

    public class WinningScatter : Winning
    {
    }

    public class WinningIndependantScatter : Winning
    {
        public bool DoubleExpAdded { get; set; }
    }

    public class BonusWinning : Winning
    {
    }
}
