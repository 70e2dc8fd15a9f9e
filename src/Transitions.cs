using System;
using UnityEngine;

public enum TransitionTarget
{
    Bonus,
    Double,
    FreeSpinSlot
}

public enum TransitionType
{
    FadeBlack,
    FlashWhite,
    FlashWhiteFast,
    Flip
}

public enum TriggerPoint
{
    StartBonusEntrance,
    StartBonusExit,
    StartFreeSpinEntrance,
    StartFreeSpinExit
}

public class TransitionDialog : MonoBehaviour
{
    public event Action OnComplete;
}

public class TouchToBeginTransitionDialog : TransitionDialog
{
}

public class PickRewardTransitionDialog : TransitionDialog
{
}
