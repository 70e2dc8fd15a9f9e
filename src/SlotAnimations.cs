using System.Collections.Generic;
using Engine;

public enum BigWinType
{
    BigWin,
    EpicWin,
    FiveOfAKind,
    MegaWin,
    Not
}

public class SlotAnimation
{
    public bool CanLoop { get; set; }

    public bool Mandatory { get; set; }

    public bool RanOnce { get; set; }

    public float Duration { get; set; }

    public float UILockTime { get; set; }

    public string Notif { get; set; }
}

public class AllWinningLinesAnimations : SlotAnimation
{
    public AllWinningLinesAnimations(List<WinningLine> winningLines, List<WinningScatter> winningScatters, double amount, bool flag, BigWinType bigWinType, string name)
    {
    }

    public BigWinType BigWin { get; set; }
}

public class ApplyStickySymbolsAnimation : SlotAnimation
{
    public List<StickySymbolBuff> Stickies { get; set; }
}

public class BonusSymbolTriggeredAnimation : SlotAnimation
{
    public BonusSymbolTriggeredAnimation(Symbol symbol)
    {
    }
}

public class ExpGrantAnimation : SlotAnimation
{
    public bool DoubleExp { get; set; }

    public bool TriggerExpBar { get; set; }

    public double Count { get; set; }

    public WinningIndependantScatter Item { get; set; }
}

public class LockStickySymbolsAnimation : SlotAnimation
{
    public List<StickySymbolBuff> Stickies { get; set; }
}

public class NoShiftReelsAnimation : SlotAnimation
{
}

public class ShiftReelsAnimation : SlotAnimation
{
    public ShiftReelsAnimation(List<int> ints)
    {
    }
}

public class ShowFreeSpinSummaryDialogAnimation : SlotAnimation
{
    public double TotalWinnings { get; set; }
}

public class ShowHighRollerUnlockAnimation : SlotAnimation
{
    public HighRollerConfig Config { get; set; }
}

public class ShowLevelUpDialogAnimation : SlotAnimation
{
    public Level Level { get; set; }
}

public class ShowPostWinAd : SlotAnimation
{
}

public class SpacerAnimation : SlotAnimation
{
    public SpacerAnimation(float time)
    {
    }
}

public class SwapSymbolAnimation : SlotAnimation
{
    public SwapSymbolAnimation(List<SymbolWithPosition> symbolWithPositions)
    {
    }
}

public class WaitForBlockingDialog : SlotAnimation
{
}

public class WinningLineAnimation : SlotAnimation
{
    public WinningLineAnimation(WinningLine winningLine, double amount, User user)
    {
    }
}

public class WinningScatterAnimation : SlotAnimation
{
    public WinningScatterAnimation(WinningScatter winningScatter, double amount, User user)
    {
    }
}
