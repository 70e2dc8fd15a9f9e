using System;
using System.Collections.Generic;

using Engine;

/// <summary>
/// Same one-per-instance cycling as the pre-bonus state, ending in FinalizeSpinGameState. A spin
/// press or clear also ends it early.
/// </summary>
public class PlayPostSpinAnimationGameState : SlotsGameState 
{
	/// <summary>
	///  This List of SlotsAnimations is all the animations we need to play before
	///  we should finally decide that the spin is over.
	/// </summary>
	private List<SlotAnimation> Animations;
	
	// UGH, need to set this if there is more animations coming
	private bool NextStateIsAnimation = false;
	public PlayPostSpinAnimationGameState( List<SlotAnimation> anims )
	{
		Animations = anims;
	}
	
	public override void EnterState()
	{
		if(UserManager.Instance.User.BuffManager.GetValidActiveBuffs(SlotMachine.Config.Name,SlotMachine.Config.BetResource).Find(b=> (b is Engine.MeltingStickySymbolBuff))==null)
		{
			GameLogic.SecondaryUIEnabled = true;
		}	
		
		// Each cycle creates a new instance, so these handlers are removed in ExitState. Otherwise
		// earlier instances would keep reacting.
		View.OnSpin 				+= View_OnSpin;
		View.OnClearAnimations 		+= View_OnClearAnimations;
		GameLogic.OnDoubleOrNothing += TriggerDoubleOrNothing;
		
		base.EnterState();
		
		if (Animations.Count > 0)
		{
			SlotAnimation current = Animations[0];
			current.RanOnce = true;
			
			if (current.UILockTime > 0.0f)
				View.DragModeEnabled = false;
			else
				View.DragModeEnabled = true;
			
			if(current.Duration >= 0f)
				View.AddTimerEntry(current.Duration, () => { CycleAnimation(); });
			else
				View.OnAnimationComplete += OnAnimationCompleteCycle;
				
			View.DisplayAnimation(current);
			
			if (current.Duration != 0)
			{
				if (!String.IsNullOrEmpty(current.Notif))
				{
					GameLogic.UI.UpdateNotif(current.Notif);
				}	
			}	
		}
		else
		{
			View.DragModeEnabled = true;
			CycleAnimation();
		}
	}

	void OnAnimationCompleteCycle(object sender, EventArgs e)
	{
		CycleAnimation();
	}
	
	public override void ExitState()
	{
		View.OnClearAnimations -= View_OnClearAnimations;
		View.OnSpin 				-= View_OnSpin;
		GameLogic.OnDoubleOrNothing -= TriggerDoubleOrNothing;
		GameLogic.SecondaryUIEnabled = false;
		View.OnAnimationComplete -= OnAnimationCompleteCycle;		
		
		if(!NextStateIsAnimation)
			View.StopAnimations();
		
		base.ExitState();
	}


	private void View_OnClearAnimations(object sender, EventArgs e)
	{
		Animations.RemoveAt(0);
		foreach(SlotAnimation animation in Animations)
		{
			if(animation.Mandatory == true)
			{
				View.DisplayAnimation(animation);
			}	
		}
		StateMachine.TransitionTo( new FinalizeSpinGameState() );
	}
	
	public void CycleAnimation()
	{
		if (Active)
		{
			if (Animations.Count > 0)
			{
				SlotAnimation current = Animations[0];
				
				Animations.Remove(current);
				
				if (current.CanLoop)
				{
					Animations.Add(current);
				}	
			}			
					
			// SPECIAL CASE HERE
			// We don't wait on a line animation in autospin
			if((StateMachine is AutoSpinSlotsStateMachine) && !HasUnplayedAnimations())
			{
				StateMachine.TransitionTo( new FinalizeSpinGameState());
			}	
			else if (Animations.Count == 0)
			{
				StateMachine.TransitionTo( new FinalizeSpinGameState());
			}
			else
			{
				if(Autospinning && !HasUnplayedAnimations())
				{
					StateMachine.TransitionTo( new FinalizeSpinGameState());
				}
				else
				{	
					NextStateIsAnimation = true;
					StateMachine.TransitionTo( new PlayPostSpinAnimationGameState(Animations));
				}	
			}			
		}
	}

	bool HasUnplayedAnimations()
	{
		return (Animations.Find(a=> (a.RanOnce == false))!=null);
	}
	
	/// <summary>
	/// Callback handler for when we are stopped since the user clicked spin.
	/// </summary>
	void View_OnSpin(object sender, EventArgs e)
	{
		bool userInitiated = false;
		// Expects at least one queued animation; an empty list throws here.
		SlotAnimation slotAnimation = Animations[0];
		
		// These animations are user initiated, so we shouldn't save every time one completes
		if(slotAnimation is WinningLineAnimation || slotAnimation is AllWinningLinesAnimations)
		{
			userInitiated = true;
		}
		
		Animations.RemoveAt(0);
		// Skipping still shows the remaining mandatory animations.
		foreach(SlotAnimation animation in Animations)
		{
			if(animation.Mandatory == true)
			{
				View.DisplayAnimation(animation);
			}	
		}
		// Line-win animations are reported as user-initiated so StopAnimations can treat them
		// differently.
		StateMachine.TransitionTo( new FinalizeSpinGameState(userInitiated) );
	}
}
