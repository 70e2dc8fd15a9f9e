using System;
using System.Collections.Generic;
using UnityEngine;
using Engine;

public class SlotMachineView : ScreenBehavior
{
    public bool DragModeEnabled { get; set; }

    public event EventHandler OnAnimationComplete;

    public event EventHandler OnClearAnimations;

    public event EventHandler OnSpin;

    public event EventHandler OnWaitComplete;

    public GameObject TakeSnapshot(Camera camera)
    {
        return default;
    }

    public SlotMachineConfig Config { get; set; }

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

    public void RaiseAnimationComplete()
    {
    }

    public void RaiseBonusRound()
    {
    }

    public void RaiseCannotAffordSpin()
    {
    }

    public void RaiseClearAnimations()
    {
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
