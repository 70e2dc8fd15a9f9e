using System;
using System.Collections.Generic;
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

    public bool DragModeEnabled { get; set; }

    public event EventHandler OnAnimationComplete;

    public event EventHandler OnClearAnimations;

    public event EventHandler OnSpin;

    public event EventHandler OnWaitComplete;

    public GameObject TakeSnapshot(Camera camera)
    {
        return default;
    }

    public SlotMachineConfig Config
    {
        get
        {
            return GameConfig.Instance.Machines.Find(m => m.Name == MachineName);
        }
    }

    public Transform DooberTarget { get; set; }

    public void AddTimerEntry(float time, Action action)
    {
    }

    public void BuildEffects()
    {
    }

    public void DisplayAnimation(SlotAnimation slotAnimation)
    {
    }

    public void PlayBonusSound()
    {
    }

    public void PlayFreespinSound()
    {
    }

    private void Awake()
    {
        SlotsStateMachine machine = FreeSpins ? new AutoSpinSlotsStateMachine() : new SlotsStateMachine();
        machine.View = this;
        StateMachine = machine;
    }

    public void RaiseAnimationComplete()
    {
        if (OnAnimationComplete != null)
        {
            OnAnimationComplete(this, EventArgs.Empty);
        }
    }

    public void RaiseBonusRound()
    {
    }

    public void RaiseCannotAffordSpin()
    {
    }

    public void RaiseClearAnimations()
    {
        if (OnClearAnimations != null)
        {
            OnClearAnimations(this, EventArgs.Empty);
        }
    }

    public void RaiseFreeSpin()
    {
    }

    public void SaveUser()
    {
    }

    public void SetReelSpinSpeed(float time)
    {
    }

    public void ShowAllPaylines()
    {
        for (int i = 0; i < Config.Paylines.Count; i++)
        {
            Debug.Log("Payline " + (i + 1) + ": " + string.Join(" ", Config.Paylines[i]));
        }
    }

    public void Spin()
    {
    }

    public void StopAnimations(bool flag = false)
    {
    }

    public void UpdateStickySymbols(List<StickySymbolBuff> stickySymbolBuffs, bool flag, bool flag2)
    {
    }
}
