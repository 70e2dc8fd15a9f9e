/*
 * Runs one slot machine scene: it wires the shared UI, ad and stats singletons to this controller,
 * routes spin and bet input to the current screen, and switches between the main slot, free spin,
 * bonus and double-or-nothing screens. A switch starts in Transition, which picks the target
 * screen and goes through ShowTransitionDialog to CompleteTransition, either at once, after the
 * player confirms, or when a pick dialog completes. Flip and solid-colour transitions run over
 * several frames through coroutines and HOTween sequences, and both end in
 * RaiseTransitionComplete. CurrentScreen is the shared state that most handlers act on, and it is
 * expected to carry a SlotMachineView component. The bet is snapped to the level's allowed bets,
 * stored through UserManager and pushed to the UI.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Engine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class GameLogic : MonoBehaviour {
    /// <summary>
    /// Start overwrites index 3 with the instantiated double-or-nothing screen, so the array needs
    /// at least four entries. Transitions hide every entry before showing the target.
    /// </summary>
    public ScreenBehavior[] Screens;
    public ScreenBehavior MainSlot;
    public ScreenBehavior FreeSpinSlot;
    public ScreenBehavior Bonus;
    public ScreenBehavior DoubleOrNothing;
    public ScreenBehavior DoubleOrNothingPrefab;
    public GameObject ReelPrefab;
    public BGManager Background;
    public tk2dSpriteCollectionData ArtSet;
    public HelpDialog HelpDialog;
    public UILogic UI;
    public float LargeNotifPosition;
    /// <summary>
    /// Snapshot objects made by StartFlipTransition and destroyed during EndFlipTransition. Only
    /// one flip can be in progress at a time.
    /// </summary>
    private GameObject flipOrig;
    private GameObject flipNext;
    /// <summary>
    /// Set by ShowTransitionDialog and run by UITransitionConfirm, so a confirm is only valid after
    /// a dialog transition has been shown.
    /// </summary>
    private Action TransitionApproveAction;
    /// <summary>
    /// Makes Update push the user's values to the UI once, on its first frame.
    /// </summary>
    private bool initRequired = true;
    private Texture2D Fade;
    /// <summary>
    /// OnGUI draws only while Fade is not null and this is above 0, so the starting value of 1
    /// draws nothing until SolidColorTransition creates a texture.
    /// </summary>
    private float FadeAlpha = 1f;
    /// <summary>
    /// Game time before which UISpin ignores presses; see LockSpinButton.
    /// </summary>
    private float ValidSpinTime;
    /// <summary>
    /// Time of the latest spin-button press, used by HoldSpin to tell a long hold from a later
    /// re-press.
    /// </summary>
    private float lastSpinClick;
    private bool spinDown;
    /// <summary>
    /// Backing value for Bet. Set it through the property, whose setter also updates the Exp symbol
    /// value and the UI.
    /// </summary>
    private double bet;

    //Events
    public event EventHandler TransitionComplete;
    public event EventHandler TransitionMidway;
    public event EventHandler<SlotSelectEventArgs> OnSlotSelected;
    public event EventHandler OnGotoLobby;
    public event EventHandler OnDirectSlotJump;
    public event Action OnDoubleOrNothing;

    public ScreenBehavior CurrentScreen { get; set; }

    public ScreenStateMachine CurrentScreenStateMachine
    {
        get
        {
            return CurrentScreen.GetStateMachine();
        }
    }

    public bool SecondaryUIEnabled { get; set; }

    /// <summary>
    /// The order matters here: the screens are set before GameStateMachine receives this controller
    /// and completes its current state, and TieIntoUI runs before any UI events are expected.
    /// </summary>
    private void Start() {
        StatsManager.Instance.QuickEvent("Machine_Started");

        //Find and point to our core UI objects
        UI = (UILogic)FindObjectOfType(typeof(UILogic));
        UI.HelpDialog = HelpDialog;
        HelpDialog.OnPlayClicked += UIHelpClosed;

        //Wire up the currently displayed 2D stuff
        tk2dUIManager.Instance.UICamera = UI.Camera;
        UI.Camera.gameObject.SetActive(true);

        //Determine out initial screen state, double or nothing auto sets its self to hide on loade
        DoubleOrNothing = Instantiate(DoubleOrNothingPrefab) as ScreenBehavior;
        Screens[3] = DoubleOrNothing;
        CurrentScreen = MainSlot;
        ToggleVisibility(MainSlot, true);
        ToggleVisibility(Bonus, false);
        ToggleVisibility(FreeSpinSlot, false);
        ToggleVisibility(DoubleOrNothing, false);

        //Deal with onComplete for the whole bloody game
        GameStateMachine.Instance.Game = this;
        GameStateMachine.Instance.CurrentState.TransitionComplete();

        UI.UIAdjustmentsAllowed = true;
        this.SecondaryUIEnabled = true;

        UI.Modal = ModalMode.Blocked;
        // Widths up to 1.55 times the height count as tablet. For example, 4:3 is about 1.33 and
        // counts as tablet, while 16:9 is about 1.78 and does not.
        AdjustForAspectRatio(((float)Screen.width/Screen.height)<=1.55);

        //Ties in event handlers for the eventual disposal of this instance, as well as general input handling
        TieIntoUI();

        //Start up the asset bundle update loop
        StartCoroutine(AssetBundleManager.Instance.PreloadLoop(10, 30));

        // Hides the slot screen and deactivates the UI until UIHelpClosed reverses it when the
        // help dialog's play button is pressed.
        this.UI_OnDisplayingHelp();

        StatsManager.Instance.QuickEvent("Machine_StartComplete");

        UI.SetLargeNotifLocation(this.LargeNotifPosition);

        this.CheckIncentives();

        // AdjustBet(0) snaps the stored bet to the nearest allowed bet at or below it for the
        // user's level, and SetBet returns the value that is then used.
        this.Bet = UserManager.Instance.SetBet(this.AdjustBet(0));
        UserManager.Instance.CheckForCompletedAchievements();
        this.UI.ToggleDoubleOrNothing(false);
        this.UI.ToggleWatchToEarn(false);
    }

    public void AdjustForAspectRatio(bool tablet) {

        this.UI.AdjustForAspectRatio(tablet);

    }

    /// <summary>
    /// Every subscription here has a matching removal in UntieFromUI, called from OnDestroy, so the
    /// long-lived UI and AdManager singletons do not keep calling a destroyed controller.
    /// </summary>
    private void TieIntoUI() {
        this.UI.OnUIMenuClicked += new Action(this.UI_UIMenuClicked);
        this.UI.OnUIQuestsClicked += new Action(this.UI_OnUIQuestsClicked);
        this.UI.OnLevelUpDialogClosed += new Action(this.UI_OnLevelUpDialogClosed);
        this.UI.OnUISpin += new Action(this.UISpin);
        this.UI.OnUISpin_Down += new Action(this.UISpin_Down);
        this.UI.OnUISpin_Up += new Action(this.UISpin_Up);
        this.UI.OnUIAddBet += new Action(this.UIAddBet);
        this.UI.OnUISubBet += new Action(this.UISubBet);
        this.UI.OnUITransitionConfirm += new Action(this.UITransitionConfirm);
        this.UI.OnGotoLobby += new EventHandler(this.UI_OnGotoLobby);
        this.UI.OnJumpToMachine += new Action<string, string>(this.UI_OnJumpToMachine);
        this.UI.OnShakeScreen += new Action(this.UI_OnShakeScreen);
        this.UI.OnDisplayingHelp += new Action(this.UI_OnDisplayingHelp);
        this.UI.OnMusicPlayed += new Action<float>(this.UI_OnMusicPlayed);
        this.UI.OnSoundSettingsChanged += new Action(this.UI_OnSoundSettingsChanged);
        this.UI.OnDoubleOrNothing += UI_OnDoubleOrNothing;
        AdManager.Instance.OnCreditsRedeemed += Instance_OnCreditsRedeemed;
        AdManager.Instance.OnSaleClicked += Instance_OnSaleClicked;
        // Only screens that are SlotMachineView get the diamond target and build their effects;
        // other screen types are skipped.
        foreach (SlotMachineView next in this.Screens.OfType<SlotMachineView>())
        {
            next.DooberTarget = this.UI.LevelUI.Diamonds;
            next.BuildEffects();
        }
        this.UI.RateAppFlow.ShouldFireOnLobbyLoad = true;
    }

    void Instance_OnSaleClicked(string id)
    {
        this.UI.PurchaseDialog.Open("Sale", true);
        this.UI.PurchaseDialog.Purchase(id);
    }	

    void Instance_OnCreditsRedeemed(float credits)
    {
        this.UI.RedeemedCreditsDialog.Open(credits);
        this.UI.Modal = ModalMode.Dialog;
    }

    /// <summary>
    /// Removing a newly created delegate works because delegates compare equal when they have the
    /// same target and method.
    /// </summary>
    private void UntieFromUI() {
        this.UI.OnUIMenuClicked -= new Action(this.UI_UIMenuClicked);
        this.UI.OnUIQuestsClicked -= new Action(this.UI_OnUIQuestsClicked);
        this.UI.OnLevelUpDialogClosed -= new Action(this.UI_OnLevelUpDialogClosed);
        this.UI.OnUISpin -= new Action(this.UISpin);
        this.UI.OnUISpin_Down -= new Action(this.UISpin_Down);
        this.UI.OnUISpin_Up -= new Action(this.UISpin_Up);
        this.UI.OnUIAddBet -= new Action(this.UIAddBet);
        this.UI.OnUISubBet -= new Action(this.UISubBet);
        this.UI.OnUITransitionConfirm -= new Action(this.UITransitionConfirm);
        this.UI.OnGotoLobby -= new EventHandler(this.UI_OnGotoLobby);
        this.UI.OnJumpToMachine -= new Action<string, string>(this.UI_OnJumpToMachine);
        this.UI.OnShakeScreen -= new Action(this.UI_OnShakeScreen);
        this.UI.OnDisplayingHelp -= new Action(this.UI_OnDisplayingHelp);
        this.UI.OnMusicPlayed -= new Action<float>(this.UI_OnMusicPlayed);
        this.UI.OnSoundSettingsChanged -= new Action(this.UI_OnSoundSettingsChanged);
        this.UI.OnDoubleOrNothing -= UI_OnDoubleOrNothing;
        AdManager.Instance.OnCreditsRedeemed -= Instance_OnCreditsRedeemed;
        AdManager.Instance.OnSaleClicked -= Instance_OnSaleClicked;
    }

    private void UI_OnSoundSettingsChanged() {
        this.Background.SendMessage("UpdateSounds", SendMessageOptions.DontRequireReceiver);
    }

    private void UI_OnJumpToMachine(string machineName, string loadType) {
        StatsManager.Instance.LogEvent(
            "Machine_DirectJump",
            new Dictionary<string, object>() {
                {"MachineName", machineName}
            },
            false, 0L, false, 0.0, StatTarget.All);
           
        // A new scene object carries the machine name and load type, and then the "Slot" scene is
        // loaded.
        LoadTarget loadtarget = new GameObject("LoadTarget").AddComponent<LoadTarget>();
        loadtarget.MachineName = machineName;
        loadtarget.LoadType = loadType;
        if (this.OnDirectSlotJump != null) {
            this.OnDirectSlotJump(this, EventArgs.Empty);
        }
        this.UI.Camera.gameObject.SetActive(false);
        Application.LoadLevel("Slot");
    }

    private void UI_OnGotoLobby(object sender, EventArgs e) {
        if (this.OnGotoLobby == null)
            return;
        this.OnGotoLobby(sender, e);
    }

    /// <summary>
    /// Clearing animations and stopping autospin happen even when secondary UI is disabled; only
    /// opening the menu is skipped.
    /// </summary>
    private void UI_UIMenuClicked() {
        this.CurrentScreen.GetComponent<SlotMachineView>().RaiseClearAnimations();
        this.Autospinning = false;
        if (!this.SecondaryUIEnabled) {
            return;
        }
        this.UI.MenuDialog.gameObject.SetActive(true);
        this.UI.Modal = ModalMode.Dialog;
    }

    private void UI_OnUIQuestsClicked() {
        this.CurrentScreen.GetComponent<SlotMachineView>().RaiseClearAnimations();
        this.Autospinning = false;
    }

    private void UI_OnLevelUpDialogClosed() {
        // Assigning Bet to itself re-runs the setter, which recalculates the Exp symbol value with
        // the user's new level and multiplier.
        this.Bet = this.Bet;
        this.CurrentScreen.GetComponent<SlotMachineView>().RaiseAnimationComplete();
        AssetBundleManager.Instance.RefreshBundleConfig();
    }

    /// <summary>
    /// Either resumes the slot at once or defers RaiseAnimationComplete until the UI reports that
    /// its blocking dialogs are done. Autospin is stopped in the deferred case.
    /// </summary>
    public void WaitForBlockingDialog() {
        if(!this.UI.HasDialogBlock())
            this.CurrentScreen.GetComponent<SlotMachineView>().RaiseAnimationComplete();
        else {
            this.Autospinning = false;
            // The handler unsubscribes itself, so each wait produces exactly one
            // RaiseAnimationComplete.
            this.UI.OnDialogBlockComplete += new Action(this.UI_OnDialogBlockComplete);
        }
    }

    private void UI_OnDialogBlockComplete() {
        this.UI.OnDialogBlockComplete -= new Action(this.UI_OnDialogBlockComplete);
        this.CurrentScreen.GetComponent<SlotMachineView>().RaiseAnimationComplete();
    }

    public void UIHelpClosed() {
        StatsManager.Instance.QuickEvent("Machine_HelpClosed");

        this.HelpDialog.gameObject.SetActive(false);
        this.CurrentScreen.gameObject.SetActive(true);
        this.UI.ActivateUI();
        this.UI.Modal = ModalMode.Off;
    }

    /// <summary>
    /// Keeps the background active while the slot screen and UI are hidden behind help.
    /// </summary>
    private void UI_OnDisplayingHelp() {
        this.CurrentScreen.gameObject.SetActive(false);
        this.Background.gameObject.SetActive(true);
        this.UI.DeactivateUI();
    }

    /// <summary>
    /// Runs before Start. The Loaded check means the "Game" config asset is parsed only once, even
    /// if this scene loads again.
    /// </summary>
    private void Awake() {
        if (GameConfig.Instance.Loaded)
            return;
        TextAsset textAsset = Resources.Load("Game") as TextAsset;
        GameConfig.Instance.LoadConfig(new MemoryStream(textAsset.bytes));
    }
	
    private void OnDestroy() {
        this.UI.CancelBigWin();
        UserManager.Instance.Save(true);
        this.UntieFromUI();
        // -2 is Unity's SleepTimeout.SystemSetting. It hands screen sleep back to the device and
        // undoes the NeverSleep set while autospinning.
        Screen.sleepTimeout = -2;
        SymbolViewPool.Instance.FlushAvailable();
    }

    private void Update() {
        // Credits and experience are pushed with the immediate flag set and the win is cleared, so
        // the first frame shows the saved values.
        if(this.initRequired) {
            UI.UpdateCredits(UserManager.Instance.User.Credits, true);
            UI.UpdateWin(0, false, true);
            this.Bet = UserManager.Instance.User.BetAmount;
            UI.UpdateExp(UserManager.Instance.User.Exp, true);
            this.initRequired = false;
        }
    }

    /// <summary>
    /// The last entry in the level's bet list is treated as the top bet. For example, with 10,000
    /// credits a bet of 400 is under the 500 threshold (5 percent), so the reminder shows unless
    /// 400 is the top bet.
    /// </summary>
    public void LoadingBetReminder() {
        List<Bet> availBets = Engine.GameConfig.Instance.GetBetsForLevel(UserManager.Instance.User.Level.LevelNum);
        if ((Bet != availBets[availBets.Count - 1].BetAmount) && (this.Bet < (UserManager.Instance.User.Credits * 0.05)))
            UI.ShowBetReminder();
    }
    
    /// <summary>
    /// Draws the fade texture over the whole screen with a 5 pixel margin on each side, so no edge
    /// is left uncovered.
    /// </summary>
    private void OnGUI() {
        if(this.Fade == null || this.FadeAlpha <= 0f)
            return;
        GUI.color = new Color(1f, 1f, 1f, this.FadeAlpha);
        GUI.DrawTexture(new Rect(-5f, -5f, Screen.width + 10, Screen.height + 10), this.Fade);
    }
    
    public void RaiseTransitionComplete() {
        if (CurrentScreen is SlotMachineView) {
            this.UI.UpdateNotif("Playing " + (CurrentScreen as SlotMachineView).Config.Paylines.Count + " lines - Good Luck!");
        }
        if(this.TransitionComplete == null)
            return;
        this.TransitionComplete(this, EventArgs.Empty);
    }

    public void RaiseTransitionMidway() {
        if(this.TransitionMidway == null)
            return;
        this.TransitionMidway(this, EventArgs.Empty);
    }

    /// <summary>
    /// Renders snapshots of the current and next screens, hides both real screens, and shrinks the
    /// current snapshot to half size over 0.5 seconds. It then continues to ShowTransitionDialog;
    /// EndFlipTransition finishes the flip later.
    /// </summary>
    public IEnumerator StartFlipTransition(TransitionTarget target, ScreenBehavior nextScreen, TransitionType type, TransitionDialog dialog) {
        // Waits for the end of the frame so the snapshot captures a fully rendered screen.
        yield return new WaitForEndOfFrame();
        nextScreen.GetComponent<SlotMachineView>().DragModeEnabled = false;
        this.CurrentScreen.GetComponent<SlotMachineView>().DragModeEnabled = false;
        this.flipOrig = this.CurrentScreen.GetComponent<SlotMachineView>().TakeSnapshot(this.UI.FlipCamera);
        this.UI.FreeSpinSummaryDialog.SetActive(false);
        this.ToggleVisibility(nextScreen, true);
        this.ToggleVisibility(this.CurrentScreen, false);
        // The next screen is shown briefly only so that it can be captured, and then it is hidden
        // again.
        this.flipNext = nextScreen.GetComponent<SlotMachineView>().TakeSnapshot(this.UI.FlipCamera);
        this.ToggleVisibility(nextScreen, false);
        this.ToggleVisibility(this.CurrentScreen, false);
        // The next snapshot starts turned edge-on at -90 degrees and at half scale, matching where
        // the current snapshot will end up.
        this.flipNext.transform.rotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
        this.flipNext.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        this.flipOrig.SetActive(true);
        HOTween.To(this.flipOrig.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0.5f, 0.5f, 1f)).OnComplete(() => {
            this.ShowTransitionDialog(target, nextScreen, type, dialog);
        }));
        yield return null;
    }
    
    /// <summary>
    /// Plays a 1.5 second sequence: the old snapshot turns 90 degrees to edge-on and is destroyed,
    /// the new one turns 90 degrees from -90 to face the camera, and then it grows back to full
    /// scale. After that the real screen is shown and becomes CurrentScreen.
    /// </summary>
    public void EndFlipTransition(ScreenBehavior screen) {
        Sequence sequence = new Sequence();
        // The true argument makes the rotation relative to the current angle.
        sequence.Append(HOTween.To(this.flipOrig.transform, 0.5f, new TweenParms().Prop("rotation", Quaternion.Euler(new Vector3(0f, 90f, 0f)), true).Ease(EaseType.Linear)));
        sequence.AppendCallback(() => {
            UnityEngine.Object.Destroy(this.flipOrig);
            this.flipNext.SetActive(true);
        });
        sequence.Append(HOTween.To(this.flipNext.transform, 0.5f, new TweenParms().Prop("rotation", Quaternion.Euler(new Vector3(0f, 90f, 0f)), true).Ease(EaseType.Linear)));
        sequence.AppendCallback(() => {
            UI.UpdateLargeNotif(null);
        });
        sequence.Append(HOTween.To(this.flipNext.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f))));
        // CurrentScreen changes only here, at the end, so input during the flip still goes to the
        // old screen.
        sequence.AppendCallback(() => {
            UnityEngine.Object.Destroy(this.flipNext);
            this.ToggleVisibility(screen, true);
            this.CurrentScreen = screen;
            this.CurrentScreen.GetComponent<SlotMachineView>().DragModeEnabled = true;
            this.RaiseTransitionComplete();
        });
        sequence.Play();
    }
    
    /// <summary>
    /// Returns the first screen whose state machine is the given instance, or null if there is
    /// none.
    /// </summary>
    public ScreenBehavior LookupScreen(ScreenStateMachine screenSM) {
        foreach (ScreenBehavior sb in this.Screens)
            if(sb.GetStateMachine() == screenSM)
                return sb;
        return null;
    }

    /// <summary>
    /// Stops any camera tween, such as a shake, before the change. Only bonus and free spin
    /// entrances fire entrance effects; the double target fires none.
    /// </summary>
    public void Transition(TransitionTarget target, TransitionType type, TransitionDialog dialog) {
        HOTween.Kill(this.UI.Camera.transform);
        ScreenBehavior nextScreen;
        switch (target) {
            case TransitionTarget.Bonus:
                this.TriggerEffect(TriggerPoint.StartBonusEntrance);
                nextScreen = this.Bonus;
                break;
            case TransitionTarget.FreeSpinSlot:
                this.TriggerEffect(TriggerPoint.StartFreeSpinEntrance);
                nextScreen = this.FreeSpinSlot;
                break;
            case TransitionTarget.Double:
                nextScreen = this.DoubleOrNothing;
                break;
            // Any other target returns to the main slot, firing an exit effect that matches the
            // screen being left.
            default:
                if (this.CurrentScreen == this.FreeSpinSlot) {
                    this.TriggerEffect(TriggerPoint.StartFreeSpinExit);
                } else if (this.CurrentScreen == this.Bonus) {
                    this.TriggerEffect(TriggerPoint.StartBonusExit);
                }
                nextScreen = this.MainSlot;
                break;
        }
        // A flip must take its snapshots before the dialog appears, so it goes through the
        // coroutine first; every other type shows the dialog at once.
        if (type == TransitionType.Flip) {
            StartCoroutine(StartFlipTransition(target, nextScreen, type, dialog));
        } else {
            this.ShowTransitionDialog(target, nextScreen, type, dialog);
        }
    }
    
    /// <summary>
    /// Decides how the transition is approved. With no dialog it completes at once. A
    /// touch-to-begin dialog waits for the player to confirm, and a pick-reward dialog completes
    /// when that dialog raises OnComplete. Dialog types other than these two return without
    /// completing.
    /// </summary>
    public void ShowTransitionDialog(TransitionTarget target, ScreenBehavior screen, TransitionType type, TransitionDialog dialog) {
        if (dialog == null) {
            this.CompleteTransition(screen, type);
            return;
        }
        // Only bonus and free spin targets send a background transition message; other targets
        // show the dialog without one.
        if (dialog is TouchToBeginTransitionDialog) {
            switch (target) {
                case TransitionTarget.Bonus:
                    this.Background.SendMessage("ShowBonusTransition", dialog, SendMessageOptions.DontRequireReceiver);
                    break;
                case TransitionTarget.FreeSpinSlot:
                    this.Background.SendMessage("ShowFreeSpinTransition", dialog, SendMessageOptions.DontRequireReceiver);
                    break;
            }
            this.UI.Modal = ModalMode.Dialog;
            this.TransitionApproveAction = () => this.CompleteTransition(screen, type);
            this.UI.TransitionDialog.SetActive(true);
        } else {
            if(!(dialog is PickRewardTransitionDialog))
                return;
            switch (target) {
                case TransitionTarget.Bonus:
                    this.Background.SendMessage("ShowBonusTransition", dialog, SendMessageOptions.DontRequireReceiver);
                    break;
                case TransitionTarget.FreeSpinSlot:
                    this.Background.SendMessage("ShowFreeSpinTransition", dialog, SendMessageOptions.DontRequireReceiver);
                    break;
            }
            this.UI.Modal = ModalMode.Dialog;
            this.TransitionApproveAction = () => this.CompleteTransition(screen, type);
            // Each call adds another subscription to this dialog instance.
            dialog.OnComplete += () => this.UITransitionConfirm();
        }
    }
    
    /// <summary>
    /// Flip and the three flash or fade types finish over time and raise TransitionComplete when
    /// done; any other type swaps screens and raises it immediately.
    /// </summary>
    public void CompleteTransition(ScreenBehavior screen, TransitionType type) {
        if (type == TransitionType.Flip) {
            this.EndFlipTransition(screen);
        } else if (type == TransitionType.FlashWhite) {
            this.UI.UpdateLargeNotif(null);
            this.StartCoroutine(SolidColorTransition(screen, new Color(1f, 1f, 1f, 1f), 0.1f, 1f, 3f, 0.0f, false));
        } else if (type == TransitionType.FlashWhiteFast) {
            this.UI.UpdateLargeNotif(null);
            this.StartCoroutine(SolidColorTransition(screen, new Color(1f, 1f, 1f, 1f), 0.1f, 0.1f, 0.1f, 2f, false));
        } else if (type == TransitionType.FadeBlack) {
            this.UI.UpdateLargeNotif(null);
            this.StartCoroutine(SolidColorTransition(screen, new Color(0.0f, 0.0f, 0.0f, 1f), 1f, 1f, 1f, 0.0f, false));
        } else {
            // With an instant switch, all screens are hidden first, so exactly one screen ends up
            // visible.
            this.UI.UpdateLargeNotif(null);
            for(int i=0; i<this.Screens.Length; i++) {
               this.ToggleVisibility(this.Screens[i], false);
            }
            this.ToggleVisibility(screen, true);
            this.CurrentScreen = screen;
            this.UI.Camera.transform.position = Vector3.zero;
            this.RaiseTransitionComplete();
        }
    }
    
    /// <summary>
    /// Each step raises the overlay alpha by deltaTime divided by the fade time, so it takes about
    /// inTime seconds to cover the screen. For example, FadeBlack uses 1, 1 and 1: one second to
    /// fade in, one second of hold after the swap, and one second to fade out.
    /// </summary>
    public IEnumerator SolidColorTransition(ScreenBehavior screen, Color color, float inTime, float waitTime, float outTime, float completionWaitTime, bool hideUI = false) {
        this.FadeAlpha = 0f;
        this.Fade = new Texture2D(1, 1);
        this.Fade.SetPixel(0, 0, color);
        this.Fade.Apply();
        // The swap below happens only once the overlay is fully opaque, so the change of screens
        // is never visible.
        while(this.FadeAlpha < 1f) {
            this.FadeAlpha += Time.deltaTime / inTime;
            yield return new WaitForFixedUpdate();
        }
        this.FadeAlpha = 1f;
        // The modal is turned off and TransitionMidway is raised while the screen is still
        // covered.
        this.Background.SendMessage("HideTransition", SendMessageOptions.DontRequireReceiver);
        this.UI.Modal = ModalMode.Off;
        this.RaiseTransitionMidway();
        
        for(int i=0; i<this.Screens.Length;i++) {
            this.ToggleVisibility(this.Screens[i], false);
        }
        this.ToggleVisibility(screen, true);
        this.CurrentScreen = screen;
        this.UI.Camera.transform.position = Vector3.zero;
        // After waiting waitTime seconds the overlay fades out, then the texture is destroyed and
        // set to null so OnGUI stops drawing it.
        yield return new WaitForSeconds(waitTime);
        while(this.FadeAlpha > 0f) {
            this.FadeAlpha -= Time.deltaTime / outTime;
            yield return new WaitForFixedUpdate();
        }
        this.FadeAlpha = 0f;
        Destroy(this.Fade);
        this.Fade = null;
        yield return new WaitForSeconds(completionWaitTime);
        this.RaiseTransitionComplete();
    }

    /// <summary>
    /// Blocks UISpin for delta seconds from now. Later calls replace the lock time rather than
    /// adding to it.
    /// </summary>
    public void LockSpinButton(float delta) {
        this.ValidSpinTime = Time.time + delta;
    }
    
    /// <summary>
    /// Each press stops autospin and starts a hold check. Releasing then spins once, unless the
    /// hold has already started autospin.
    /// </summary>
    public void UISpin_Down() {
        this.spinDown = true;
        this.lastSpinClick = Time.time;
        this.StartCoroutine(this.HoldSpin());
        this.Autospinning = false;
    }
    
    public void UISpin_Up() {
        this.spinDown = false;
        // After a hold has started autospin, the release must not start an extra spin.
        if (Autospinning)
            return;
        this.UISpin();
    }

    /// <summary>
    /// A hold becomes autospin only if the button is still down after one second and no newer press
    /// came in between. For example, with a press at 0, a release at 0.5 and a press at 0.8, the
    /// first check at 1.0 sees only 0.2 seconds since the last press and does nothing; the check
    /// from the second press runs at 1.8.
    /// </summary>
    public IEnumerator HoldSpin() {
        yield return new WaitForSeconds(1f);
        if(this.spinDown && (Time.time - this.lastSpinClick) >= 0.9) {
            this.Autospinning = true;
            this.UISpin();
        }
        yield return null;
    }

    /// <summary>
    /// Presses before ValidSpinTime are dropped silently.
    /// </summary>
    public void UISpin() {
        if(this.ValidSpinTime < Time.time) {
            this.UI.ClearForSpin();
            this.CurrentScreen.GetComponent<SlotMachineView>().Spin();
        }
    }
    
    /// <summary>
    /// Requires TransitionApproveAction to have been set by ShowTransitionDialog.
    /// </summary>
    public void UITransitionConfirm() {
        this.Autospinning = false;
        this.UI.TransitionDialog.SetActive(false);
        this.TransitionApproveAction();
    }
    
    /// <summary>
    /// Finds the index of the highest allowed bet that does not exceed the stored bet, moves it by
    /// direction, and clamps the result to the list. For example, with bets 1, 2, 5 and 10 and a
    /// stored bet of 3, the index is 1 (bet 2), so +1 gives 5. A stored bet of 0.5 gives index -1,
    /// and with direction 0 that clamps to bet 1.
    /// </summary>
    public double AdjustBet(int direction) {
        double currentBet = UserManager.Instance.User.BetAmount;
        List<Bet> availBets = Engine.GameConfig.Instance.GetBetsForLevel(UserManager.Instance.User.Level.LevelNum);
        int key = 0;
        // The list is expected to be in ascending order and to have at least one entry, because
        // the result indexes into it.
        for (int i = 0; i < availBets.Count; i++) {
            if (availBets[i].BetAmount > currentBet) {
                key = i - 1;
                break;
            } else {
                key = i;
            }
        }
        key += direction;
        if (key < 0) key = 0;
        else if (key >= availBets.Count) key = availBets.Count - 1;
        return availBets[key].BetAmount;
    }

    /// <summary>
    /// Adjustments are ignored while the UI forbids them. With secondary UI disabled, animations
    /// still clear and autospin still stops, but the bet stays the same.
    /// </summary>
    public void UIAddBet() {
        if (!this.UI.UIAdjustmentsAllowed) {
            return;
        }
        this.CurrentScreen.GetComponent<SlotMachineView>().RaiseClearAnimations();
        this.Autospinning = false;
        if (this.SecondaryUIEnabled) {
            this.Bet = UserManager.Instance.SetBet(AdjustBet(1));
            this.UI.ShowBetReminder();
        }
    }

    public void UISubBet() {
        if (!this.UI.UIAdjustmentsAllowed) {
            return;
        }
        this.CurrentScreen.GetComponent<SlotMachineView>().RaiseClearAnimations();
        this.Autospinning = false;
        if (this.SecondaryUIEnabled) {
            this.Bet = UserManager.Instance.SetBet(AdjustBet(-1));
            this.UI.ShowBetReminder();
        }
    }

    public void LoadLobby() {
        this.UI.Modal = ModalMode.Off;
        Application.LoadLevel("LobbyLoader");
    }

	/// <summary>
	/// Null screens are ignored. Bonus views are reset before they are shown or hidden, except that
	/// PickRandomBonusView resets only when hidden and DoubleOrNothingView only when shown.
	/// </summary>
	public void ToggleVisibility(ScreenBehavior sb, bool value) {
        if (sb == null)
            return;
        if (!value && sb is PickRandomBonusView) {
            (sb as PickRandomBonusView).Reset();
        } else if (sb is DealNoDealBonusView) {
            (sb as DealNoDealBonusView).Reset();
        } else if (sb is FindPairBonusView) {
            (sb as FindPairBonusView).Reset();
        } else if (sb is HiLoBonusView) {
            (sb as HiLoBonusView).Reset();
        } else if (value && sb is DoubleOrNothingView) {
            (sb as DoubleOrNothingView).Reset();
        } else if (sb is WheelBonusView) {
            (sb as WheelBonusView).Reset();
        } else if (sb is PachinkoBonusView) {
            (sb as PachinkoBonusView).Reset();
        }
        sb.gameObject.SetActive(value);
        // On show, the background receives a message named by the screen's ScreenType, or
        // "DoubleOrNothing" for that view, so it can match the screen.
        if (value) {
            if (sb is DoubleOrNothingView) {
                this.Background.SendMessage("DoubleOrNothing", SendMessageOptions.DontRequireReceiver);
            } else {
                this.Background.SendMessage(sb.ScreenType, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Reads and writes the flag on the current screen's slot state machine, which must be a
    /// SlotsStateMachine.
    /// </summary>
    public bool Autospinning
    {
        get
        {
            return (this.CurrentScreen.GetComponent<SlotMachineView>().GetStateMachine() as SlotsStateMachine).Autospinning;
        }
        set
        {
            // For an AutoSpinSlotsStateMachine the button art and sleep handling are left alone
            // and only the flag changes.
            if (!(this.CurrentScreen.GetComponent<SlotMachineView>().GetStateMachine() is AutoSpinSlotsStateMachine)) {
                if (value) {
                    UI.SetSpinButtonArt("slotmachine_button_spin_auto");
                    this.UI.CancelReenableSleep();
                    // The device stays awake while autospinning.
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                } else {
                    UI.SetSpinButtonArt("slotmachine_button_spin");
                    this.UI.StartReenableSleep();
                }
            }
            (this.CurrentScreen.GetComponent<SlotMachineView>().GetStateMachine() as SlotsStateMachine).Autospinning = value;
        }
    }

    private void OnApplicationQuit() {
        StatsManager.Instance.SessionEnd();
    }

    /// <summary>
    /// Pausing ends the stats session. Resuming starts a new one and collects any incentives earned
    /// while the game was away.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            StatsManager.Instance.SessionEnd();
        } else {
            StatsManager.Instance.SessionStart();
            this.CheckIncentives();
        }
    }

    public void ShowAllPaylines() {
        if (this.CurrentScreen is SlotMachineView) {
            (this.CurrentScreen as SlotMachineView).ShowAllPaylines();
        }
    }

    /// <summary>
    /// The setter looks for a payout on the current slot's symbol named "Exp". If it finds one, it
    /// sets the pooled Exp symbol's value to that payout's scaled count at this bet times the
    /// user's experience multiplier.
    /// </summary>
    public double Bet {
        get {
            return this.bet;
        }

        set {
            this.bet = value;
            if (this.CurrentScreen is SlotMachineView) {
                Payout payout =  (this.CurrentScreen as SlotMachineView).Config.Payouts.Find((Payout p) => {
                    return p.Symbol.Name == "Exp";
                });
                if (payout != null) {
                    SymbolViewPool.Instance.ChangeExpValue((payout.GetScaledPayout(value, UserManager.Instance.User, 1.0)).Count * UserManager.Instance.GetExpMultiplier());
                }
            }
            this.UI.Bet = this.bet;
        }
    }

    /// <summary>
    /// Ducks the background music for the value returned by playing the summary sound, plus 5
    /// seconds.
    /// </summary>
    public void DisplayFreeSpinDialog(double amount) {
        this.UI.DisplayFreeSpinDialog(amount);
        this.DuckBGAudio(5f + SlotsAudioManager.Instance.Play(Resources.Load("Audio/RewardSummaryDialog") as AudioClip, 1f, 0f, -1f));
    }

    public void DuckBGAudio(float time) {
        this.Background.SendMessage("DuckBGAudio", time, SendMessageOptions.DontRequireReceiver);
    }

    private void UI_OnShakeScreen() {
        this.CurrentScreen.Shake(0.0f);
    }

    private void UI_OnMusicPlayed(float length) {
        DuckBGAudio(length);
    }

    /// <summary>
    /// Collects pending incentive rewards and refreshes the credits display only if at least one
    /// reward includes a "Credits" resource. The user is saved and the check is logged in every
    /// case.
    /// </summary>
    public void CheckIncentives() {
        List<Incentive> rewards = IncentiveManager.Instance.CollectRewards();
        bool showCreditsAlert = false;
        // Both loops stop at the first credits resource, because one match is enough to trigger
        // the refresh.
        foreach(Incentive reward in rewards) {
            if(reward.Reward != null && reward.Reward.Count > 0) {
                foreach(Resource rw in reward.Reward) {
                    if(rw.Name == "Credits") {
                        showCreditsAlert = true;
                        break;
                    }
                }
                if(showCreditsAlert)
                    break;
            }
        }
        if(showCreditsAlert) {
            this.UI.UpdateCredits(UserManager.Instance.User.Credits, false);
            StatsManager.Instance.QuickEvent("Incentives_ReceivedCredits");
        }
        UserManager.Instance.Save(true);
        StatsManager.Instance.QuickEvent("Incentives_Checked");
    }

    public bool TryRateAppFlow(double winMultiplier) {
        return this.UI.TryRateAppFlow(winMultiplier);
    }

    void UI_OnDoubleOrNothing()
    {
        if (this.OnDoubleOrNothing != null) this.OnDoubleOrNothing();
    }

    /// <summary>
    /// The "DON" experiment's NoButton group always hides the button, whatever is asked for.
    /// </summary>
    public void ToggleDoubleOrNothing(bool visible)
    {
        if (UserManager.Instance.GetExperiment("DON") == DoubleOrNothingExperimentType.NoButton)
        {
            visible = false;
        }

        this.UI.ToggleDoubleOrNothing(visible);
    }

    /// <summary>
    /// Users who are not eligible never see the button.
    /// </summary>
    public void ToggleWatchToEarn(bool visible)
    {
        if (!AdManager.Instance.EligableForWatchToEarn()) {
            visible = false;
        }

        this.UI.ToggleWatchToEarn(visible);
		// An impression is logged only when the button is actually shown.
		if(visible)
		{
			AdManager.Instance.LogEvent("watchToEarnButtonImpression", "megabet");
		}

    }

    public void ShowWatchToEarnDialog() {
        this.UI.WatchToEarnDialog.Open("afterBonus", false);
        this.UI.Modal = ModalMode.Dialog;
    }
    public void TriggerEffect(TriggerPoint trigger) {
        this.Background.SendMessage("TriggerEffects", trigger, SendMessageOptions.DontRequireReceiver);
    }
}
