using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Engine;

/// <summary>
/// A slot screen: the machine's reels, its state machine and the animations that the states show.
/// </summary>
public class SlotMachineView : ScreenBehavior
{
    public string MachineName;

    /// <summary>
    /// The free-spin screen spins by itself while the user has free spins.
    /// </summary>
    public bool FreeSpins;

    public SymbolView SymbolViewPrefab;
    public SymbolBGEffect EffectPrefab;
    public TransitionDialog BonusDialog;
    public TransitionDialog FreeSpinDialog;

    public event EventHandler OnAnimationComplete;
    public event EventHandler OnClearAnimations;
    public event EventHandler OnSpin;
    public event EventHandler OnWaitComplete;

    private SlotMachine slotMachine;
    private GameObject[] reels;
    private SymbolView[,] symbols;
    private SymbolBGEffect[,] effects;
    private readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
    private float spinTime = 1f;

    public bool DragModeEnabled { get; set; }

    public Transform DooberTarget { get; set; }

    public SlotMachineConfig Config
    {
        get
        {
            return GameConfig.Instance.Machines.Find(m => m.Name == MachineName);
        }
    }

    public SlotMachine SlotMachine
    {
        get
        {
            if (slotMachine == null)
            {
                slotMachine = new SlotMachine() { Config = Config, FreeSpins = FreeSpins };
            }
            return slotMachine;
        }
    }

    private void Awake()
    {
        SlotsStateMachine machine = FreeSpins ? new AutoSpinSlotsStateMachine() : new SlotsStateMachine();
        machine.View = this;
        StateMachine = machine;
        ((GameLogic)FindObjectOfType(typeof(GameLogic))).TransitionComplete += Game_TransitionComplete;
    }

    /// <summary>
    /// Once this screen is shown, a waiting state machine goes on; an idle free-spin screen starts
    /// its spins. A late TransitionComplete (a bonus's entrance that ends after its balls have
    /// landed) finds the free-spin screen already spinning, and starts nothing.
    /// </summary>
    private void Game_TransitionComplete(object sender, EventArgs e)
    {
        if (GameStateMachine.Instance.Game.CurrentScreen != this)
        {
            return;
        }
        if (FreeSpins && !(StateMachine.CurrentState is WaitGameState))
        {
            AddTimerEntry(0f, () =>
            {
                if (StateMachine.CurrentState is IdleGameState)
                {
                    ((AutoSpinSlotsStateMachine)StateMachine).TotalWinnings = 0;
                    ((SlotsStateMachine)StateMachine).CurrentState.AttemptSpin();
                }
            });
        }
        else if (OnWaitComplete != null)
        {
            OnWaitComplete(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Builds the reels from the machine's ReelPrefab, shows each reel's first symbols and waits
    /// for a spin.
    /// </summary>
    private void Start()
    {
        reels = new GameObject[Config.Reels.Count];
        symbols = new SymbolView[Config.Reels.Count, Config.Rows];
        Symbol[,] grid = new Symbol[Config.Reels.Count, Config.Rows];
        for (int x = 0; x < reels.Length; x++)
        {
            reels[x] = Instantiate(GameStateMachine.Instance.Game.ReelPrefab) as GameObject;
            reels[x].name = "Reel" + x;
            reels[x].transform.parent = transform;
            reels[x].transform.localPosition = new Vector3(x * 150f, 0f, 0f);
            for (int y = 0; y < Config.Rows; y++)
            {
                grid[x, y] = Config.GetSymbol(Config.Reels[x][y]);
            }
        }
        ShowGrid(grid);
        StateMachine.TransitionTo(new IdleGameState());
    }

    private void Update()
    {
        foreach (KeyValuePair<float, Action> timer in timers.Where(t => t.Key <= Time.time).ToList())
        {
            timers.Remove(timer);
            timer.Value();
        }
    }

    public void AddTimerEntry(float delay, Action action)
    {
        timers.Add(new KeyValuePair<float, Action>(Time.time + delay, action));
    }

    public void Spin()
    {
        if (OnSpin != null)
        {
            OnSpin(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Turns the reels for the spin time, then shows where they stopped.
    /// </summary>
    public void SpinReels(SpinResult result, Action stopped)
    {
        AddTimerEntry(spinTime, () =>
        {
            ShowGrid(result.Grid);
            stopped();
        });
    }

    public void SetReelSpinSpeed(float speed)
    {
        spinTime = 1f / speed;
    }

    /// <summary>
    /// Gives the shown symbols back to the pool and takes views for the new ones.
    /// </summary>
    private void ShowGrid(Symbol[,] grid)
    {
        for (int x = 0; x < reels.Length; x++)
        {
            for (int y = 0; y < Config.Rows; y++)
            {
                if (symbols[x, y] != null)
                {
                    SymbolViewPool.Instance.ReleaseSymbolView(symbols[x, y]);
                }
                SymbolView view = SymbolViewPool.Instance.GetSymbolView(SymbolViewPrefab);
                view.name = "Reel" + x + "Row" + y;
                view.transform.parent = reels[x].transform;
                view.transform.localPosition = new Vector3(0f, -100f * y, 0f);
                view.CurrentReelIndex = x;
                view.Symbol = grid[x, y];
                symbols[x, y] = view;
            }
        }
    }

    /// <summary>
    /// The shown positions of a symbol.
    /// </summary>
    public IEnumerable<SymbolWithPosition> Find(Symbol symbol)
    {
        for (int x = 0; x < reels.Length; x++)
        {
            for (int y = 0; y < Config.Rows; y++)
            {
                if (symbols[x, y].Symbol == symbol)
                {
                    yield return new SymbolWithPosition() { x = x, y = y, Symbol = symbol };
                }
            }
        }
    }

    /// <summary>
    /// One effect behind each symbol position, shown behind winning symbols.
    /// </summary>
    public void BuildEffects()
    {
        effects = new SymbolBGEffect[Config.Reels.Count, Config.Rows];
        for (int x = 0; x < Config.Reels.Count; x++)
        {
            for (int y = 0; y < Config.Rows; y++)
            {
                effects[x, y] = Instantiate(EffectPrefab) as SymbolBGEffect;
                effects[x, y].name = "Effect" + x + y;
                effects[x, y].transform.parent = transform;
                effects[x, y].transform.localPosition = new Vector3(x * 150f, -100f * y, 1f);
            }
        }
    }

    public void Highlight(IEnumerable<SymbolWithPosition> positions, float duration)
    {
        foreach (SymbolWithPosition position in positions)
        {
            effects[position.x, position.y].Display(duration, true, "win_glow");
        }
    }

    public void SwapToWild(List<SymbolWithPosition> positions)
    {
        Symbol wild = Config.Symbols.Find(s => s.Type == "Wild");
        foreach (SymbolWithPosition position in positions)
        {
            symbols[position.x, position.y].SwappedSymbol = wild;
        }
    }

    public void DisplayAnimation(SlotAnimation animation)
    {
        animation.Play(this);
    }

    /// <summary>
    /// Ends what is showing. The user is saved unless the player skipped the animations.
    /// </summary>
    public void StopAnimations(bool userInitiated = false)
    {
        foreach (SymbolBGEffect effect in effects)
        {
            if (effect.gameObject.activeSelf)
            {
                effect.CancelAnimation();
            }
        }
        GameStateMachine.Instance.Game.UI.CancelBigWin();
        if (!userInitiated)
        {
            SaveUser();
        }
    }

    /// <summary>
    /// Shows each sticky at its place, marked with its row in CurrentStickyPos; clear first gives
    /// the shown stickies back to the pool, leaving their places empty until the next spin.
    /// </summary>
    public void UpdateStickySymbols(List<StickySymbolBuff> stickies, bool clear, bool animate)
    {
        for (int x = 0; clear && x < reels.Length; x++)
        {
            for (int y = 0; y < Config.Rows; y++)
            {
                if (symbols[x, y].CurrentStickyPos >= 0)
                {
                    SymbolViewPool.Instance.ReleaseSymbolView(symbols[x, y]);
                    symbols[x, y] = null;
                }
            }
        }
        foreach (StickySymbolBuff sticky in stickies)
        {
            SymbolView view = symbols[sticky.Reel, sticky.Row];
            view.Symbol = Config.GetSymbol(sticky.Symbol);
            view.CurrentStickyPos = sticky.Row;
            if (animate)
            {
                effects[sticky.Reel, sticky.Row].Display(1f, true, "sticky_apply");
            }
        }
    }

    public void SaveUser()
    {
        UserManager.Instance.Save(true);
    }

    public void PlayBonusSound()
    {
        SlotsAudioManager.Instance.Play(Resources.Load("Audio/BonusTriggered") as AudioClip);
    }

    public void PlayFreespinSound()
    {
        SlotsAudioManager.Instance.Play(Resources.Load("Audio/FreeSpinTriggered") as AudioClip);
    }

    public void RaiseAnimationComplete()
    {
        if (OnAnimationComplete != null)
        {
            OnAnimationComplete(this, EventArgs.Empty);
        }
    }

    public void RaiseClearAnimations()
    {
        if (OnClearAnimations != null)
        {
            OnClearAnimations(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// On the free-spin screen the spins are spent: the summary goes and the main slot comes back.
    /// </summary>
    public void RaiseCannotAffordSpin()
    {
        GameLogic game = GameStateMachine.Instance.Game;
        if (FreeSpins)
        {
            game.UI.FreeSpinSummaryDialog.SetActive(false);
            game.Transition(TransitionTarget.MainSlot, FreeSpinTransition, null);
            return;
        }
        game.UI.UpdateNotif("Not enough credits for a bet of " + UserManager.Instance.User.BetAmount);
    }

    private TransitionType FreeSpinTransition
    {
        get
        {
            return (TransitionType)Enum.Parse(typeof(TransitionType), Config.FreespinTransition);
        }
    }

    public void RaiseBonusRound()
    {
        StatsManager.Instance.FTUEBonus();
        GameStateMachine.Instance.Game.Transition(TransitionTarget.Bonus, TransitionType.FlashWhite, BonusDialog);
    }

    /// <summary>
    /// A quick transition starts the free spins without asking.
    /// </summary>
    public void RaiseFreeSpin()
    {
        StatsManager.Instance.FTUEFreeSpin();
        TransitionType type = FreeSpinTransition;
        GameStateMachine.Instance.Game.Transition(TransitionTarget.FreeSpinSlot, type, type == TransitionType.Quick ? null : FreeSpinDialog);
    }

    public void ShowAllPaylines()
    {
        for (int i = 0; i < Config.Paylines.Count; i++)
        {
            Debug.Log("Payline " + (i + 1) + ": " + string.Join(" ", Config.Paylines[i]));
        }
    }

    /// <summary>
    /// A picture of the screen as the camera sees it, hidden until the flip shows it.
    /// </summary>
    public GameObject TakeSnapshot(Camera camera)
    {
        GameObject snapshot = new GameObject(name + "Snapshot");
        snapshot.AddComponent<tk2dSprite>().SetSprite(UserManager.Instance.CurrentTheme + "_" + ScreenType);
        snapshot.SetActive(false);
        return snapshot;
    }
}
