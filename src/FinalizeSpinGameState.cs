/*
 * Ends a spin by stopping animations and choosing what runs next. In the autospin state machine it
 * spins again if the bet is still allowed, or finishes autospin if not. Otherwise it refreshes
 * credits, may show the post-bonus watch-to-earn dialog or the rate-app flow, and then spins again
 * or returns to idle.
 */
using System;
using Engine;

public class FinalizeSpinGameState : SlotsGameState 
{

	bool userInitiated = false;

	public FinalizeSpinGameState(bool initiated = false)
	{
		userInitiated = initiated;
	}
	#region IGameState implementation
	public override void EnterState ()
	{
		base.EnterState ();
		
		View.StopAnimations(userInitiated);
			
		/// For Autospinner: Go back to the attempt spin state
		if(StateMachine is AutoSpinSlotsStateMachine)
		{
			if(SlotMachine.CanSpin(User.BetAmount, User))
			{
				View.SetReelSpinSpeed(SlotMachine.Config.SpinningSpeed);
				AttemptSpin();
			}
			else
			{
				StateMachine.TransitionTo(new FinishAutoSpin());
			}
		}
		else
		{
        	GameLogic.UI.UpdateCredits(User.Credits,false);
        		
        	
			var winning = LastSpin.AllWinnings().SumResource("Credits");
			// The win as a multiple of the bet, passed to the rate-app check: 200 on a bet of 20
			// gives 10.
			var multi = winning / LastSpin.BetAmount;

			bool doBonusCheck = false;
			if(AdManager.Instance.EligableForWatchToEarn())
			{
				// The dialog needs a bonus winning this spin, a ready full-screen ad, and either
				// no PostBonusVideo date or one already past. Showing it sets that date 10 minutes
				// ahead as a cooldown.
				if(LastSpin.Result.Winnings.Find(w => w is BonusWinning) != null && AdManager.Instance.HasFullScreenAdReady)
				{
					if(UserManager.Instance.User.Dates.ContainsKey("PostBonusVideo"))
					{
						if(UserManager.Instance.User.Dates["PostBonusVideo"] < DateTime.UtcNow)
						{	doBonusCheck = true;}
					}
					else
					{	doBonusCheck = true;}	
				}
			}

			if(doBonusCheck)
			{
				
				// Both the dialog and the rate-app branch turn off GameLogic.Autospinning before
				// the autospin check below.
				GameLogic.Autospinning = false;
				
				UserManager.Instance.User.Dates["PostBonusVideo"] = DateTime.UtcNow + TimeSpan.FromMinutes(10);
				GameLogic.ShowWatchToEarnDialog();
			}
			else if(GameLogic.TryRateAppFlow(multi))
			{
				GameLogic.Autospinning = false;
			}			

			/// When we're done animating the spin (and the game is not in 
			/// autospin mode), then go back to normal
			if(Autospinning)
			{
				View.SetReelSpinSpeed(SlotMachine.Config.SpinningSpeed);
				AttemptSpin();
				GameLogic.ToggleDoubleOrNothing(false);
			}
			else
			{
				StateMachine.TransitionTo(new IdleGameState() );
			}
		}
	}
	#endregion
}
