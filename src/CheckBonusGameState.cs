/*
 * Plays the trigger animation and sound for a pending bonus round or, outside autospin, for
 * pending free spins. After a timer, it raises that feature on the view and moves to
 * AwardWinningsGameState through a WaitGameState. With neither pending, it goes to
 * AwardWinningsGameState directly. A pending Bonus takes priority over free spins.
 */
using System;
using Engine;
using UnityEngine;

public class CheckBonusGameState : SlotsGameState 
{
	#region IGameState implementation
	public override void EnterState ()
	{
		base.EnterState ();
		
		if(User.GetResource("Bonus").Count>0)
		{
			View.DisplayAnimation( new BonusSymbolTriggeredAnimation(SlotMachine.Config.Payouts.Find(p=>p.RewardType=="Bonus").Symbol));
			View.AddTimerEntry( 3f, () => View_OnAnimationComplete());
			View.PlayBonusSound();
		}
		else if( !(this.StateMachine is AutoSpinSlotsStateMachine) && User.GetResource("FreeSpin").Count>0)
		{
			View.DisplayAnimation( new BonusSymbolTriggeredAnimation(SlotMachine.Config.Payouts.Find(p=>p.RewardType=="FreeSpin").Symbol)
			                       );
			// A Quick free-spin transition waits 1 second instead of 3 before the callback.
			if(SlotMachine.Config.FreespinTransition == "Quick")
				View.AddTimerEntry( 1f, () => View_OnAnimationComplete() );
			else
				View.AddTimerEntry( 3f, () => View_OnAnimationComplete() );
			View.PlayFreespinSound();
		}
		else
		{
			StateMachine.TransitionTo( new AwardWinningsGameState() );
		}
	}
	#endregion

/// <summary>
/// Callback event fired after the bonus
/// symbol finishes dit's triggered animation.
/// </summary>
private void View_OnAnimationComplete()
{
	/// Don't do anything if we're no longer active.
	if (Active)
	{
		Debug.Log("BONUS ANIMATION COMPLETE");
		// Resources are read again when the timer fires. The Active check above keeps a callback
		// from a state already left from transitioning again.
		if(User.GetResource("Bonus").Count>0)
		{
			(StateMachine as SlotsStateMachine).View.RaiseBonusRound();
			StateMachine.TransitionTo( new WaitGameState(new AwardWinningsGameState()) );			
		}
		else if( !(this.StateMachine is AutoSpinSlotsStateMachine) && User.GetResource("FreeSpin").Count>0)
		{
			
			/// Show our free spins notification message.
			GameLogic.UI.UpdateLargeNotif(Convert.ToInt32(User.GetResource("FreeSpin").Count).ToString() + " Free Power Spins!");	
			
			(StateMachine as SlotsStateMachine).View.RaiseFreeSpin();
			StateMachine.TransitionTo( new WaitGameState(new AwardWinningsGameState()));
			
		}
	}
}
}
