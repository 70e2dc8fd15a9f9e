/*
 * Plays a queue of slot animations one at a time before the bonus check, creating a fresh instance
 * of this state for each animation while sharing the same list. EnterState marks the head
 * animation as run and shows it. It then waits either for the animation's Duration or, when
 * Duration is negative, for the view's animation-complete event. CycleAnimation rotates the queue
 * and moves to CheckBonusGameState once the queue is empty or every remaining animation has run.
 */
using System;
using System.Collections.Generic;

using Engine;

public class PlayPreBonusCheckAnimationGameState : SlotsGameState 
{
	/// <summary>
	///  This List of SlotsAnimations is all the animations we need to play before
	///  we should finally decide that the spin is over.
	/// </summary>
	private List<SlotAnimation> Animations;
	
	// UGH, need to set this if there is more animations coming
	private bool NextStateIsAnimation = false;
	public PlayPreBonusCheckAnimationGameState( List<SlotAnimation> anims )
	{
		Animations = anims;
	}
	
	public override void EnterState()
	{
		if(UserManager.Instance.User.BuffManager.GetValidActiveBuffs(SlotMachine.Config.Name,SlotMachine.Config.BetResource).Find(b=> (b is MeltingStickySymbolBuff))==null)
		{
			GameLogic.SecondaryUIEnabled = true;
		}	
		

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
			
			// A notification is shown only for animations with a non-zero Duration.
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
		GameLogic.SecondaryUIEnabled = false;
		// Unsubscribing stops this old instance from cycling the shared list. Animations are left
		// running when the next state is another animation state.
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
		StateMachine.TransitionTo( new CheckBonusGameState() );
	}
	
	public void CycleAnimation()
	{
		if (Active)
		{
			if (Animations.Count > 0)
			{
				SlotAnimation current = Animations[0];
				
				// The head is removed and looping animations go to the back, so [A looping, B]
				// becomes [B, A]. After B plays the list becomes [A, B], both have RanOnce set,
				// and the bonus check follows.
				Animations.Remove(current);
				
				if (current.CanLoop)
				{
					Animations.Add(current);
				}	
			}			
					
			if (Animations.Count == 0)
			{
				StateMachine.TransitionTo( new CheckBonusGameState() );
			}
			else
			{
				if(!HasUnplayedAnimations())
				{
					StateMachine.TransitionTo( new CheckBonusGameState() );
				}
				else
				{	
					NextStateIsAnimation = true;
					StateMachine.TransitionTo( new PlayPreBonusCheckAnimationGameState(Animations));
				}	
			}			
		}
	}

	bool HasUnplayedAnimations()
	{
		return (Animations.Find(a=> (a.RanOnce == false))!=null);
	}
}
