using System;
using UnityEngine;
using Engine;

public class UILogic : MonoBehaviour
{
    public event Action OnDialogBlockComplete;

    public event Action OnDisplayingHelp;

    public event Action OnDoubleOrNothing;

    public event Action OnLevelUpDialogClosed;

    public event Action OnQuestCompleteDialogOpen;

    public event Action OnShakeScreen;

    public event Action OnSoundSettingsChanged;

    public event Action OnUIAddBet;

    public event Action OnUIMenuClicked;

    public event Action OnUIQuestsClicked;

    public event Action OnUISpin;

    public event Action OnUISpin_Down;

    public event Action OnUISpin_Up;

    public event Action OnUISubBet;

    public event Action OnUITransitionConfirm;

    public event Action<float> OnMusicPlayed;

    public event Action<string, string> OnJumpToMachine;

    public event Action<string> OnRewardRedeemed;

    public bool HasDialogBlock()
    {
        return default;
    }

    public bool TryRateAppFlow(double amount)
    {
        return default;
    }

    public bool UIAdjustmentsAllowed { get; set; }

    public Camera Camera { get; set; }

    public Camera FlipCamera { get; set; }

    public double Bet { get; set; }

    public event EventHandler OnGotoLobby;

    public GameObject FreeSpinSummaryDialog { get; set; }

    public GameObject TransitionDialog { get; set; }

    public HelpDialog HelpDialog { get; set; }

    public LevelUI LevelUI { get; set; }

    public MenuDialog MenuDialog { get; set; }

    public ModalMode Modal { get; set; }

    public PurchaseDialog PurchaseDialog { get; set; }

    public RateAppFlow RateAppFlow { get; set; }

    public RedeemedCreditsDialog RedeemedCreditsDialog { get; set; }

    public void ActivateUI()
    {
    }

    public void AdjustForAspectRatio(bool flag)
    {
    }

    public void CancelBigWin()
    {
    }

    public void CancelReenableSleep()
    {
    }

    public void ClearForSpin()
    {
    }

    public void DeactivateUI()
    {
    }

    public void DisplayFreeSpinDialog(double amount)
    {
    }

    public void SetLargeNotifLocation(float time)
    {
    }

    public void SetSpinButtonArt(string name)
    {
    }

    public void ShowBetReminder()
    {
    }

    public void StartReenableSleep()
    {
    }

    public void ToggleDoubleOrNothing(bool flag)
    {
    }

    public void ToggleWatchToEarn(bool flag)
    {
    }

    public void UpdateCredits(double amount, bool flag)
    {
    }

    public void UpdateExp(double amount, bool flag)
    {
    }

    public void UpdateLargeNotif(string name)
    {
    }

    public void UpdateNotif(string name)
    {
    }

    public void UpdateWin(double amount, bool flag, bool flag2)
    {
    }

    public WatchToEarnDialog WatchToEarnDialog { get; set; }
}

public enum ModalMode
{
    Blocked,
    Dialog,
    Off
}
