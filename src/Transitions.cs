using System;
using UnityEngine;

/// <summary>
/// The screen a transition leads to; any other value goes back to the main slot.
/// </summary>
public enum TransitionTarget
{
    MainSlot,
    Bonus,
    Double,
    FreeSpinSlot
}

/// <summary>
/// How one screen gives way to the next; Quick swaps them at once.
/// </summary>
public enum TransitionType
{
    Quick,
    Flip,
    FlashWhite,
    FlashWhiteFast,
    FadeBlack
}

public enum TriggerPoint
{
    StartBonusEntrance,
    StartBonusExit,
    StartFreeSpinEntrance,
    StartFreeSpinExit
}

/// <summary>
/// A dialog shown between two screens. OnComplete is raised once; those who want the next
/// completion subscribe again.
/// </summary>
public class TransitionDialog : MonoBehaviour
{
    public event Action OnComplete;

    protected void RaiseComplete()
    {
        Action complete = OnComplete;
        OnComplete = null;
        if (complete != null)
        {
            complete();
        }
    }
}

/// <summary>
/// Waits for the player's touch, which UILogic reports as the transition confirm.
/// </summary>
public class TouchToBeginTransitionDialog : TransitionDialog
{
}

/// <summary>
/// Lets the player pick one of three hidden multipliers for the bonus round's balls.
/// </summary>
public class PickRewardTransitionDialog : TransitionDialog
{
    public tk2dUIItem[] Picks;
    public PachinkoBonusView Bonus;

    private static readonly System.Random random = new System.Random();
    private bool picked;

    private void Awake()
    {
        foreach (tk2dUIItem pick in Picks)
        {
            tk2dUIItem picked = pick;
            pick.OnClick += () => Pick(picked);
        }
    }

    /// <summary>
    /// Hidden once the round begins: the picks turn face down for the next round.
    /// </summary>
    private void OnDisable()
    {
        picked = false;
        foreach (tk2dUIItem pick in Picks)
        {
            pick.GetComponentInChildren<tk2dSprite>(true).SetSprite("pick");
        }
    }

    private void Pick(tk2dUIItem pick)
    {
        if (picked)
        {
            return;
        }
        picked = true;
        int multiplier = random.Next(1, 4);
        pick.GetComponentInChildren<tk2dSprite>().SetSprite("multiplier_x" + multiplier);
        foreach (PachinkoBall ball in Bonus.Balls)
        {
            ball.setMultiplier(multiplier);
        }
        RaiseComplete();
    }
}
