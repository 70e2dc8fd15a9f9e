using System.Collections.Generic;

namespace Engine
{
    public class Winning
    {
        public Payout Payout { get; set; }

        /// <summary>
        /// The symbols that won; for a line, all of its symbols, the first Payout.Count matching.
        /// </summary>
        public List<SymbolWithPosition> Symbols { get; set; } = new List<SymbolWithPosition>();
    }

    public class WinningLine : Winning
    {
    }

    /// <summary>
    /// Enough Scatter symbols anywhere.
    /// </summary>
    public class WinningScatter : Winning
    {
    }

    /// <summary>
    /// One symbol that pays on its own wherever it lands (the Exp symbol).
    /// </summary>
    public class WinningIndependantScatter : Winning
    {
        public bool DoubleExpAdded { get; set; }
    }

    /// <summary>
    /// Enough Bonus or FreeSpin symbols anywhere: grants the bonus round or the free spins.
    /// </summary>
    public class BonusWinning : Winning
    {
    }
}
