/*
 * Turns tk2d button presses into events for the screen logic, and draws the HUD's texts and
 * dialogs. Awake wires the buttons once. HUD buttons go through Raise, which drops a press unless
 * Modal is Off and the current screen is a SlotMachineView, while dialog buttons fire their events
 * directly. Every text setter passes through Show, which skips unassigned meshes. Update checks
 * Time.time against two deadlines, one that hides the bet reminder and one that hands screen sleep
 * back to the system; other methods set and clear these deadlines.
 */
using System;
using UnityEngine;
using Engine;

/// <summary>
/// The on-screen interface of the lobby and of a machine: the HUD's texts and buttons, which it
/// turns into events for GameLogic, and the dialogs that it holds.
/// </summary>
public class UILogic : MonoBehaviour
{
    /// <summary>
    /// The HUD button events and OnUITransitionConfirm go through Raise. The dialog events (level
    /// up, lobby, help, sound, high-roller jump, reward, music) are raised directly, with no Modal
    /// or screen check.
    /// </summary>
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
    public event EventHandler OnGotoLobby;

    public GameObject Hud;
    public tk2dTextMesh CreditsText;
    public tk2dTextMesh WinText;
    public tk2dTextMesh BetText;
    public tk2dTextMesh ExpText;
    public tk2dTextMesh NotifText;
    public tk2dTextMesh LargeNotifText;
    public tk2dTextMesh BetReminderText;
    public tk2dTextMesh BigWinText;
    public GameObject LevelUpDialog;
    public tk2dTextMesh LevelUpText;
    public tk2dUIItem LevelUpOKButton;
    public tk2dUIItem DoubleOrNothingButton;
    public tk2dUIItem TransitionConfirmButton;
    public tk2dUIItem ShakeButton;
    public tk2dUIItem WatchToEarnButton;
    public tk2dTextMesh FreeSpinSummaryText;
    public GameObject HighRollerDialog;
    public tk2dUIItem HighRollerPlayButton;
    public tk2dUIItem HighRollerLaterButton;

    /// <summary>
    /// ShowHighRollerUnlock sets this and the play button reads it, so it names the last machine
    /// offered.
    /// </summary>
    private HighRollerConfig highRoller;
    public tk2dUIItem SpinButton;
    public tk2dUIItem BetUpButton;
    public tk2dUIItem BetDownButton;
    public tk2dUIItem MenuButton;
    public tk2dUIItem QuestsButton;
    public tk2dUIItem LobbyButton;
    public tk2dUIItem MenuCloseButton;
    public tk2dUIItem SoundButton;
    public tk2dUIItem HelpButton;

    /// <summary>
    /// Backs Bet. ShowBetReminder reads this field, so the reminder shows the last value set
    /// through Bet.
    /// </summary>
    private double bet;
    /// <summary>
    /// The Time.time at which Update hides the reminder. It starts at 0, so the reminder is hidden
    /// from the first frame until ShowBetReminder moves the deadline forward.
    /// </summary>
    private float betReminderEnd;
    /// <summary>
    /// 0 means no restore is pending. Any positive value is the Time.time at which Update restores
    /// sleep once and then clears this field.
    /// </summary>
    private float reenableSleepAt;

    public Camera Camera { get; set; }
    public Camera FlipCamera { get; set; }
    public GameObject FreeSpinSummaryDialog { get; set; }
    public GameObject TransitionDialog { get; set; }
    public HelpDialog HelpDialog { get; set; }
    public LevelUI LevelUI { get; set; }
    public MenuDialog MenuDialog { get; set; }
    public PurchaseDialog PurchaseDialog { get; set; }
    public RateAppFlow RateAppFlow { get; set; }
    public RedeemedCreditsDialog RedeemedCreditsDialog { get; set; }
    public WatchToEarnDialog WatchToEarnDialog { get; set; }

    /// <summary>
    /// Anything but Off keeps the HUD's buttons from acting.
    /// </summary>
    public ModalMode Modal { get; set; }

    public bool UIAdjustmentsAllowed { get; set; }

    public double Bet
    {
        get
        {
            return bet;
        }
        set
        {
            bet = value;
            // The bet is shown through ToString, without the thousands grouping that credits and
            // wins use.
            Show(BetText, value.ToString());
        }
    }

    private void Awake()
    {
        // The HUD buttons are wired as a group only when SpinButton is assigned, so a UILogic
        // without a HUD skips all of them.
        if (SpinButton != null)
        {
            SpinButton.OnDown += () => Raise(OnUISpin_Down);
            SpinButton.OnUp += () => Raise(OnUISpin_Up);
            BetUpButton.OnClick += () => Raise(OnUIAddBet);
            BetDownButton.OnClick += () => Raise(OnUISubBet);
            MenuButton.OnClick += () => Raise(OnUIMenuClicked);
            QuestsButton.OnClick += () => Raise(OnUIQuestsClicked);
            DoubleOrNothingButton.OnClick += () => Raise(OnDoubleOrNothing);
            ShakeButton.OnClick += () => Raise(OnShakeScreen);
            // This button skips Raise, so the watch-to-earn dialog opens whatever Modal is and on
            // any screen.
            WatchToEarnButton.OnClick += () => WatchToEarnDialog.Open("megabet", true);
        }
        // MenuDialog is a settable property. The dialog buttons below are wired only if it holds a
        // value by the time Awake runs.
        if (MenuDialog == null)
        {
            return;
        }
        TransitionConfirmButton.OnClick += () =>
        {
            // Modal is cleared before Raise, so the confirm passes Raise's Modal check whatever
            // mode was set; it still needs a SlotMachineView screen.
            Modal = ModalMode.Off;
            Raise(OnUITransitionConfirm);
        };
        HighRollerPlayButton.OnClick += () =>
        {
            HighRollerDialog.SetActive(false);
            if (OnJumpToMachine != null)
            {
                // Uses the machine stored by the last ShowHighRollerUnlock, with "Local" as the
                // second argument.
                OnJumpToMachine(highRoller.Id, "Local");
            }
        };
        HighRollerLaterButton.OnClick += () => HighRollerDialog.SetActive(false);
        LevelUpOKButton.OnClick += () =>
        {
            // The dialog is hidden first, so HasDialogBlock already returns false when the two
            // events fire, closed before block complete.
            LevelUpDialog.SetActive(false);
            if (OnLevelUpDialogClosed != null)
            {
                OnLevelUpDialogClosed();
            }
            if (OnDialogBlockComplete != null)
            {
                OnDialogBlockComplete();
            }
        };
        LobbyButton.OnClick += () =>
        {
            MenuDialog.gameObject.SetActive(false);
            if (OnGotoLobby != null)
            {
                OnGotoLobby(this, EventArgs.Empty);
            }
        };
        HelpButton.OnClick += () =>
        {
            MenuDialog.gameObject.SetActive(false);
            HelpDialog.gameObject.SetActive(true);
            if (OnDisplayingHelp != null)
            {
                OnDisplayingHelp();
            }
        };
        MenuCloseButton.OnClick += () =>
        {
            MenuDialog.gameObject.SetActive(false);
            // Closing the menu is what returns Modal to Off here; Lobby and Help close it without
            // changing Modal.
            Modal = ModalMode.Off;
        };
        SoundButton.OnClick += () =>
        {
            // Only the saved flag is flipped here; listeners of OnSoundSettingsChanged apply it.
            UserManager.Instance.User.MuteMusic = !UserManager.Instance.User.MuteMusic;
            if (OnSoundSettingsChanged != null)
            {
                OnSoundSettingsChanged();
            }
        };
    }

    private void Update()
    {
        // Once the deadline has passed, the text is hidden on every frame, so a reminder stays up
        // only while ShowBetReminder keeps the deadline ahead.
        if (BetReminderText != null && Time.time >= betReminderEnd)
        {
            BetReminderText.gameObject.SetActive(false);
        }
        if (reenableSleepAt > 0f && Time.time >= reenableSleepAt)
        {
            reenableSleepAt = 0f;
            // -2 is Unity's SleepTimeout.SystemSetting, which hands screen sleep back to the
            // device. For example, StartReenableSleep at 100 s restores it on the first frame at
            // or after 130 s.
            Screen.sleepTimeout = -2;
        }
    }

    /// <summary>
    /// A HUD button acts only on a slot screen, while no dialog holds it.
    /// </summary>
    private void Raise(Action action)
    {
        // A null action means nobody subscribed. A press is also dropped while the current screen
        // is anything other than a SlotMachineView.
        if (Modal == ModalMode.Off && action != null && GameStateMachine.Instance.Game.CurrentScreen is SlotMachineView)
        {
            action();
        }
    }

    private static void Show(tk2dTextMesh text, string value)
    {
        // Unassigned meshes are skipped, so a UILogic missing some texts still accepts every
        // update. Commit rebuilds the mesh with the new text.
        if (text != null)
        {
            text.text = value;
            text.Commit();
        }
    }

    public void ActivateUI()
    {
        Hud.SetActive(true);
    }

    public void DeactivateUI()
    {
        Hud.SetActive(false);
    }

    /// <summary>
    /// On a tablet's squarer screen the HUD is drawn a little smaller.
    /// </summary>
    public void AdjustForAspectRatio(bool tablet)
    {
        // Only x and y are scaled; for example, a tablet gets (0.85, 0.85, 1).
        float scale = tablet ? 0.85f : 1f;
        Hud.transform.localScale = new Vector3(scale, scale, 1f);
    }

    /// <summary>
    /// True while a dialog that the spin's animations must wait for is open.
    /// </summary>
    public bool HasDialogBlock()
    {
        // Only the level-up dialog counts as a block.
        return LevelUpDialog.activeSelf;
    }

    public void UpdateCredits(double credits, bool instant)
    {
        // The format groups thousands and rounds to a whole number; for example, 1234567.6 shows
        // as 1,234,568 and 0 shows as 0.
        Show(CreditsText, string.Format("{0:#,###0}", credits));
    }

    public void UpdateWin(double win, bool instant, bool reset)
    {
        Show(WinText, string.Format("{0:#,###0}", win));
    }

    public void UpdateExp(double exp, bool instant)
    {
        // The level comes from the user and the XP from the argument, for example "Level 5, 1200
        // XP".
        Show(ExpText, "Level " + UserManager.Instance.User.Level.LevelNum + ", " + exp + " XP");
    }

    /// <summary>
    /// Tells the screen that a quest or achievement has granted its reward.
    /// </summary>
    public void RewardRedeemed(string goal)
    {
        if (OnRewardRedeemed != null)
        {
            OnRewardRedeemed(goal);
        }
    }

    public void UpdateNotif(string notif)
    {
        Show(NotifText, notif);
    }

    /// <summary>
    /// A large message across the screen; null takes it away.
    /// </summary>
    public void UpdateLargeNotif(string notif)
    {
        // Null hides the text; any other string, even an empty one, shows it.
        LargeNotifText.gameObject.SetActive(notif != null);
        Show(LargeNotifText, notif);
    }

    public void SetLargeNotifLocation(float y)
    {
        Vector3 position = LargeNotifText.transform.localPosition;
        // Only the height moves; x and z are kept.
        position.y = y;
        LargeNotifText.transform.localPosition = position;
    }

    /// <summary>
    /// Shows the bet for two seconds.
    /// </summary>
    public void ShowBetReminder()
    {
        betReminderEnd = Time.time + 2f;
        BetReminderText.gameObject.SetActive(true);
        Show(BetReminderText, "Betting " + bet + " credits");
    }

    public void ShowLevelUp(Level level)
    {
        LevelUpDialog.SetActive(true);
        Show(LevelUpText, "Level " + level.LevelNum + "! You get " + level.CreditGrant + " credits.");
        // Credits and XP are redrawn from the user's current values, not from the level.
        UpdateCredits(UserManager.Instance.User.Credits, false);
        UpdateExp(UserManager.Instance.User.Exp, false);
    }

    /// <summary>
    /// Shows the tier and plays its music, under which the background music is lowered.
    /// </summary>
    public void ShowBigWin(BigWinType type)
    {
        if (type == BigWinType.Not)
        {
            return;
        }
        BigWinText.gameObject.SetActive(true);
        Show(BigWinText, type.ToString());
        // The clip is looked up as Audio/ plus the tier's name. If no clip loads, Play returns 0
        // and listeners get a length of 0.
        float length = SlotsAudioManager.Instance.Play(Resources.Load("Audio/" + type) as AudioClip);
        if (OnMusicPlayed != null)
        {
            OnMusicPlayed(length);
        }
    }

    public void CancelBigWin()
    {
        BigWinText.gameObject.SetActive(false);
    }

    public void CancelReenableSleep()
    {
        reenableSleepAt = 0f;
    }

    /// <summary>
    /// The device may sleep again half a minute after autospin ends.
    /// </summary>
    public void StartReenableSleep()
    {
        reenableSleepAt = Time.time + 30f;
    }

    public void ClearForSpin()
    {
        // A spin starts with the win at 0, no notice and no big-win text.
        UpdateWin(0, true, true);
        UpdateNotif("");
        CancelBigWin();
    }

    public void SetSpinButtonArt(string name)
    {
        // The first tk2dSprite under the button takes the art.
        SpinButton.GetComponentInChildren<tk2dSprite>().SetSprite(name);
    }

    public void DisplayFreeSpinDialog(double amount)
    {
        FreeSpinSummaryDialog.SetActive(true);
        Show(FreeSpinSummaryText, "Free spins won " + amount + " credits!");
    }

    /// <summary>
    /// Offers to play the high-roller machine that the player has just unlocked.
    /// </summary>
    public void ShowHighRollerUnlock(HighRollerConfig config)
    {
        highRoller = config;
        HighRollerDialog.SetActive(true);
    }

    public void ToggleDoubleOrNothing(bool visible)
    {
        // This only hides or shows the button; a press while it is shown still goes through Raise.
        DoubleOrNothingButton.gameObject.SetActive(visible);
    }

    public void ToggleWatchToEarn(bool visible)
    {
        WatchToEarnButton.gameObject.SetActive(visible);
    }

    public bool TryRateAppFlow(double winMultiplier)
    {
        return RateAppFlow.TryFire(winMultiplier);
    }
}

/// <summary>
/// Blocked is the enum's first value and so its default. A new UILogic's Modal is therefore
/// Blocked, and HUD buttons do nothing until something sets Off.
/// </summary>
public enum ModalMode
{
    Blocked,
    Dialog,
    Off
}
