/*
 * Defines the steps a slot screen shows after a spin. Each SlotAnimation subclass fixes its timing
 * and flags in its constructor and overrides Play to act on the SlotMachineView, or on the game's
 * UI through the shared Game property. A subclass that does not override Play only takes up its
 * Duration. These classes only set Duration, UILockTime, Notif, Mandatory and CanLoop; none of
 * them reads those values.
 */
using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;

public enum BigWinType
{
    /// <summary>
    /// The tier for an ordinary win; AllWinningLinesAnimations gives it shorter duration and lock
    /// times than any big-win tier.
    /// </summary>
    Not,
    BigWin,
    MegaWin,
    EpicWin,
    FiveOfAKind
}

/// <summary>
/// Something a slot screen shows after a spin. A negative Duration lasts until the screen raises
/// its animation-complete event; UILockTime keeps the spin button locked that long.
/// </summary>
public class SlotAnimation
{
    /// <summary>
    /// Stays at zero unless a constructor sets it, so NoShiftReelsAnimation,
    /// LockStickySymbolsAnimation and ShowPostWinAd take no time.
    /// </summary>
    public float Duration { get; protected set; }
    public float UILockTime { get; protected set; }
    public string Notif { get; protected set; }
    public bool Mandatory { get; protected set; }
    public bool CanLoop { get; protected set; }
    /// <summary>
    /// The only member with a public setter; every other value is fixed by the subclass
    /// constructor.
    /// </summary>
    public bool RanOnce { get; set; }

    /// <summary>
    /// Read again on each access, so Play acts on whatever game GameStateMachine holds at that
    /// moment.
    /// </summary>
    protected static GameLogic Game
    {
        get
        {
            return GameStateMachine.Instance.Game;
        }
    }

    public virtual void Play(SlotMachineView view)
    {
    }
}

/// <summary>
/// Holds the spin's animations until a blocking dialog, if one is open, has closed.
/// </summary>
public class WaitForBlockingDialog : SlotAnimation
{
    public WaitForBlockingDialog()
    {
        Duration = -1f;
    }

    public override void Play(SlotMachineView view)
    {
        Game.WaitForBlockingDialog();
    }
}

public class NoShiftReelsAnimation : SlotAnimation
{
}

public class ShiftReelsAnimation : SlotAnimation
{
    public ShiftReelsAnimation(List<int> shifts)
    {
        Duration = 0.5f;
        // Joins the shifts with spaces; for example, shifts 1, 0 and 2 give "Reels shift 1 0 2".
        Notif = "Reels shift " + string.Join(" ", shifts);
    }
}

public class SpacerAnimation : SlotAnimation
{
    public SpacerAnimation(float duration)
    {
        // Play is not overridden, so this step only inserts the given pause.
        Duration = duration;
    }
}

public class ExpGrantAnimation : SlotAnimation
{
    public WinningIndependantScatter Item { get; set; }
    public double Count { get; set; }
    public bool TriggerExpBar { get; set; }
    public bool DoubleExp { get; set; }

    public ExpGrantAnimation()
    {
        Duration = 0.5f;
    }

    public override void Play(SlotMachineView view)
    {
        // The glow lasts the same 0.5 seconds as the step itself.
        view.Highlight(Item.Symbols, Duration);
        // A true TriggerExpBar passes false as the second argument, and a false one passes true.
        Game.UI.UpdateExp(UserManager.Instance.User.Exp, !TriggerExpBar);
    }
}

public class ShowLevelUpDialogAnimation : SlotAnimation
{
    public Level Level { get; set; }

    public ShowLevelUpDialogAnimation()
    {
        // Negative, so the step has no fixed end while the level-up dialog is shown.
        Duration = -1f;
        Mandatory = true;
    }

    public override void Play(SlotMachineView view)
    {
        Game.UI.ShowLevelUp(Level);
    }
}

public class ShowHighRollerUnlockAnimation : SlotAnimation
{
    public HighRollerConfig Config { get; set; }

    public ShowHighRollerUnlockAnimation()
    {
        Duration = 3f;
        // The spin button stays locked for the full 3 seconds that the notice lasts.
        UILockTime = 3f;
        Mandatory = true;
        Notif = "The high roller machine is unlocked!";
    }

    public override void Play(SlotMachineView view)
    {
        Game.UI.ShowHighRollerUnlock(Config);
    }
}

public class ApplyStickySymbolsAnimation : SlotAnimation
{
    public List<StickySymbolBuff> Stickies { get; set; }

    public ApplyStickySymbolsAnimation()
    {
        Duration = 1f;
    }

    public override void Play(SlotMachineView view)
    {
        view.UpdateStickySymbols(Stickies, false, true);
    }
}

public class LockStickySymbolsAnimation : SlotAnimation
{
    public List<StickySymbolBuff> Stickies { get; set; }

    public override void Play(SlotMachineView view)
    {
        view.UpdateStickySymbols(Stickies, false, false);
    }
}

/// <summary>
/// Turns the hidden wilds that won into the machine's wild.
/// </summary>
public class SwapSymbolAnimation : SlotAnimation
{
    private readonly List<SymbolWithPosition> symbols;

    public SwapSymbolAnimation(List<SymbolWithPosition> symbols)
    {
        // Keeps the caller's list itself rather than a copy, so any change to that list before
        // Play runs is what gets swapped.
        this.symbols = symbols;
        Duration = 1f;
        Mandatory = true;
    }

    public override void Play(SlotMachineView view)
    {
        view.SwapToWild(symbols);
    }
}

public class BonusSymbolTriggeredAnimation : SlotAnimation
{
    private readonly Symbol symbol;

    public BonusSymbolTriggeredAnimation(Symbol symbol)
    {
        this.symbol = symbol;
        Duration = 3f;
    }

    public override void Play(SlotMachineView view)
    {
        // Highlights every position where the symbol is currently shown, each for the full 3
        // seconds.
        view.Highlight(view.Find(symbol), Duration);
    }
}

/// <summary>
/// The spin's whole credit win, with the big-win celebration of its tier.
/// </summary>
public class AllWinningLinesAnimations : SlotAnimation
{
    private readonly List<Winning> winnings;
    private readonly double total;
    private readonly string sound;

    public BigWinType BigWin { get; private set; }

    public AllWinningLinesAnimations(List<WinningLine> lines, List<WinningScatter> scatters, double total, bool autospinning, BigWinType bigWin, string sound)
    {
        // Lines and scatters are joined into one list, lines first, so Play highlights both in the
        // same way.
        winnings = lines.Cast<Winning>().Concat(scatters).ToList();
        this.total = total;
        this.sound = sound;
        BigWin = bigWin;
        // An ordinary win lasts 0.8 seconds while autospinning and 1.5 seconds otherwise; any
        // big-win tier lasts 3 seconds, so a MegaWin while autospinning still takes 3.
        Duration = bigWin == BigWinType.Not ? (autospinning ? 0.8f : 1.5f) : 3f;
        // The lock is 0.5 seconds for an ordinary win and 2 seconds for a big-win tier, shorter
        // than the duration in both cases.
        UILockTime = bigWin == BigWinType.Not ? 0.5f : 2f;
        Notif = "You won " + total + " credits!";
    }

    public override void Play(SlotMachineView view)
    {
        // Takes only the first Payout.Count positions of each winning; for example, a
        // five-position line that pays on 3 symbols highlights only its first three.
        view.Highlight(winnings.SelectMany(w => w.Symbols.Take(w.Payout.Count)), Duration);
        Game.UI.UpdateWin(total, false, false);
        Game.UI.ShowBigWin(BigWin);
        // With a null sound no clip is played, but the highlight, the win display and the big-win
        // call still happen.
        if (sound != null)
        {
            SlotsAudioManager.Instance.Play(Resources.Load(sound) as AudioClip);
        }
    }
}

/// <summary>
/// One winning line or scatter at a time, replayed in turn while the screen is idle.
/// </summary>
public class WinningLineAnimation : SlotAnimation
{
    private readonly Winning winning;

    public WinningLineAnimation(Winning winning, double bet, User user)
    {
        this.winning = winning;
        Duration = 1.5f;
        // The only step that sets CanLoop.
        CanLoop = true;
        // Reads as the payout's count, the symbol's name, "pays" and the payout that
        // GetScaledPayout gives at this bet with a factor of 1.0.
        Notif = winning.Payout.Count + " " + winning.Payout.Symbol.Name + " pays " + winning.Payout.GetScaledPayout(bet, user, 1.0).Count;
    }

    public override void Play(SlotMachineView view)
    {
        view.Highlight(winning.Symbols.Take(winning.Payout.Count), Duration);
    }
}

public class WinningScatterAnimation : WinningLineAnimation
{
    /// <summary>
    /// Adds nothing, so a scatter is shown exactly like a line, highlighting only its first
    /// Payout.Count positions.
    /// </summary>
    public WinningScatterAnimation(WinningScatter scatter, double bet, User user) : base(scatter, bet, user)
    {
    }
}

public class ShowFreeSpinSummaryDialogAnimation : SlotAnimation
{
    public double TotalWinnings { get; set; }

    public ShowFreeSpinSummaryDialogAnimation()
    {
        Duration = 4f;
        // Unlike the level-up dialog, this dialog step ends after a fixed 4 seconds rather than
        // waiting for the completion event.
        Mandatory = true;
    }

    public override void Play(SlotMachineView view)
    {
        Game.DisplayFreeSpinDialog(TotalWinnings);
    }
}

public class ShowPostWinAd : SlotAnimation
{
    public override void Play(SlotMachineView view)
    {
        // Duration stays at zero, so firing the "post_win" hook is all this step does.
        AdManager.Instance.TriggerAdHook("post_win");
    }
}
