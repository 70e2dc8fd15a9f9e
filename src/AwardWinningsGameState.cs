/*
 * Turns the last spin's result into an ordered list of slot animations and hands it to
 * PlayPostSpinAnimationGameState. When that list is empty, it saves the user and goes straight to
 * FinalizeSpinGameState. EnterState first does the work the list depends on: adding to the
 * autospin total, checking for a level-up and unlocking high-roller tiers, whose results it passes
 * into BuildAnimations. While building, BuildAnimations also records quest resources and
 * leaderboard scores and toggles double-or-nothing and watch-to-earn. The order of the Add calls
 * is the order the animations play.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Engine;

public class AwardWinningsGameState : SlotsGameState
{
	public AwardWinningsGameState()
	{
	}
	
	public override void EnterState()
	{
		// In autospin the credit sum goes into the running TotalWinnings; outside autospin it is
		// tracked as inflow further down instead.
		if(StateMachine is AutoSpinSlotsStateMachine)
		{
			(StateMachine as AutoSpinSlotsStateMachine).TotalWinnings += LastSpin.AllWinnings().SumResource("Credits");
		}
		
		base.EnterState();
		
		float longestAnimationTime = 0f;
		
		bool levelUp = false;
		HighRollerConfig highRollerUnlock = null;
		
		// Level-up and high-roller unlocks are only checked outside the autospin state machine, so
		// in autospin BuildAnimations gets false and null.
		if(!(StateMachine is AutoSpinSlotsStateMachine))
		{
			levelUp = User.CheckLevelUp(false);
			if(levelUp == true)
			{	

				StatsManager.Instance.EndTimedEvent("levelUp");
				StatsManager.Instance.LogEvent("levelUp", new Dictionary<string, object>() {
					{ "level", User.Level.LevelNum.ToString() }
				});
				StatsManager.Instance.Milestone("level_" + User.Level.LevelNum.ToString());
				
				if( User.Level.CreditGrant > 0 )
					UserManager.Instance.User.Stats.TrackInflow("levelUp",User.Level.CreditGrant);
				GameLogic.UI.UpdateCredits(User.Credits,false);
			}
		
			// A config whose unlock key is not yet a resource unlocks once credits reach its
			// CreditAmount, and adding the key stops later spins from unlocking it again. If
			// several unlock in one pass, only the last one is passed on for the unlock animation.
			foreach(HighRollerConfig conf in User.LastBundleConfig.HighRollerConfigs )
			{
				string key = conf.GetUnlockKey();
				if(!User.Resources.ContainsKey(key))
				{
					if(User.Credits>=conf.CreditAmount)
					{
						/// We need to unlock this feature
						UnityEngine.Debug.Log("Unlocking HighRoller: " + conf.GetUnlockKey());
						User.Resources.Add(key, new Resource() { Name=key, Count=1});
						highRollerUnlock = conf;
					}
				}			
			}
		}		
		
		List<SlotAnimation> animations = BuildAnimations(levelUp, highRollerUnlock);
		
		if(animations.Count>0)
		{
			// Only the MegaWin and EpicWin tiers count here, so BigWin and FiveOfAKind do not fire
			// the FTUE big-win event.
			bool showedBigWin = animations.Find(a=> a is AllWinningLinesAnimations && 
			                                    ((a as AllWinningLinesAnimations).BigWin == BigWinType.MegaWin
			 || (a as AllWinningLinesAnimations).BigWin == BigWinType.EpicWin))!=null;
			 
			if(showedBigWin)
			{
				StatsManager.Instance.FTUEBigWin();	
			}
			
			StateMachine.TransitionTo(new PlayPostSpinAnimationGameState(animations));	
		
			foreach(SlotAnimation anim in animations)
			{
				// The spin button is locked for the largest UILockTime in the queue, not the sum,
				// so lock times of 0.5, 2 and 1 lock it for 2.
				longestAnimationTime = Math.Max(longestAnimationTime, anim.UILockTime);
			}
			
			
			GameLogic.LockSpinButton(longestAnimationTime);

			if(!(StateMachine is AutoSpinSlotsStateMachine))
			{
				UserManager.Instance.User.Stats.TrackInflow(SlotMachine.Config.Name,LastSpin.AllWinnings().SumResource("Credits"));
			}
		}
		else
		{
			// Save here if we have no UI to animate!
			View.SaveUser();
			StateMachine.TransitionTo(new FinalizeSpinGameState());
		}		
	}
	
	public List<SlotAnimation> BuildAnimations(bool levelUp, HighRollerConfig highRollerUnlock)
	{
		List<SlotAnimation> animations = new List<SlotAnimation>();
		
		animations.Add(new WaitForBlockingDialog()); // first thing we do is wait for any blocking dialogs to show, TOTALLY reusable FIRST slot - can give it the event to subscribe to to release it, but it's a lot easier to just let it be an animation.

		bool anyReelShifted = false;
		// The shift animation is used when any reel's position shift is non-zero; with shifts
		// 0,0,2,0,0 the loop stops at the third reel.
		foreach(int shift in LastSpin.Result.PositionShifts)
		{
			if(!shift.Equals(0))
			{
				anyReelShifted = true;
				break;	
			}
		}

		if(anyReelShifted)
		{
			animations.Add( new ShiftReelsAnimation(LastSpin.Result.PositionShifts) );
			
		}
		else
		{
			animations.Add( new NoShiftReelsAnimation() );
		}
		
		
		////////////////////////////////
		////////// EXPERIENCE //////////
		////////////////////////////////
		
		var exps = LastSpin.Result.Winnings.FindAll(w=>
			               w is WinningIndependantScatter && w.Payout.RewardType == "Exp" 
			               && !(w as WinningIndependantScatter).DoubleExpAdded);

		// Only the first experience grant sets TriggerExpBar, so the bar is triggered once however
		// many grants follow.
		bool triggerExpBar = true;

		// totalExp starts from the spin's base experience and adds each grant's payout scaled by
		// the bet at factor 1.0, and it is stored as Single_Spin_Diamonds at the end.
		double totalExp = LastSpin.Result.SpinExp;

		foreach(var exp in exps)
		{
			animations.Add(new ExpGrantAnimation
			{
				Item = exp as WinningIndependantScatter,
				Count = exp.Payout.GetScaledPayout(LastSpin.BetAmount, User, 1.0f).Count,
				TriggerExpBar = triggerExpBar,
				DoubleExp = false,
			});
			triggerExpBar = false;

			totalExp += exp.Payout.GetScaledPayout(LastSpin.BetAmount, User, 1.0f).Count;
		}

		if (levelUp) 
		{
			animations.Add(new ShowLevelUpDialogAnimation {Level = User.Level});
		}
		
		if(highRollerUnlock!=null)
		{
			animations.Add(new ShowHighRollerUnlockAnimation() {Config = highRollerUnlock});
		}
		
		// Add animation for applying stickies
		if(!String.IsNullOrEmpty(SlotMachine.Config.StickyPattern))
		{
			List<StickySymbolBuff> stickies = new List<StickySymbolBuff>();
			List<Buff> validBuffs = User.BuffManager.GetValidActiveBuffs(SlotMachine.Config.Name, SlotMachine.Config.BetResource);
			foreach(Buff buff in validBuffs)
			{
				if(buff is StickySymbolBuff)
				{
					stickies.Add(buff as StickySymbolBuff);
				}
			}

			// If any sticky is not yet animated, the apply animation is queued and all stickies
			// are marked Animated, so later spins get the lock animation instead; with no
			// stickies, neither animation is added.
			if(stickies.Find(s=>s.Animated ==false)!=null)
			{
				animations.Add(new ApplyStickySymbolsAnimation{Stickies = stickies});
				foreach(StickySymbolBuff sticky in stickies)
				{
					sticky.Animated = true;
				}
			}
			else if(stickies.Count>0)
			{
				animations.Add(new LockStickySymbolsAnimation{Stickies = stickies});
			}
		}
		
		/// Build the animations based on the spins that occurred.
		
		/////// COLLECT WINNINGS ANIMATIONS //////
		
		
		// Find all the wild cards with winning payouts and transform them AFTER teh lines and spins are played
		List<SymbolWithPosition> wildReplacements = new List<SymbolWithPosition>();
		foreach(Winning win in LastSpin.Result.Winnings)
		{
			if(win is WinningLine)
			{
				WinningLine line = (win as WinningLine);
				for(int i=0; i < line.Symbols.Count; i = i + 1)
				{
					SymbolWithPosition sym = line.Symbols[i];
					
					// Only the first Payout.Count symbols of a line took part in the win, so with
					// a count of 3 only indices 0 to 2 are checked for hidden wilds. A position
					// shared by several lines is added only once.
					if(line.Payout.Count > i && sym.Symbol.Type=="HiddenWild")
					{
						if(wildReplacements.Find(s=>s.x ==sym.x && s.y==sym.y)==null)
						{
							wildReplacements.Add(sym);
						}
					}
				}
			}
		}
		 
		if(wildReplacements.Count>0)
		{
			animations.Add(new SwapSymbolAnimation(wildReplacements));
		}
		
		// Get ALL winnings that are credits based
		var credInterWinnings = LastSpin.Result.Winnings.FindAll(w=>(
			w is WinningLine || w is WinningScatter) && w.Payout.RewardType == "Credits");

		// The negated comparison sorts by descending Payout.Amount, so amounts 10 and 50 play as
		// 50 then 10.
		credInterWinnings.Sort(delegate(Winning a, Winning b) {
			if(a.Payout.RewardType == b.Payout.RewardType)
			{
				return - a.Payout.Amount.CompareTo(b.Payout.Amount);
			}
			else if(a.Payout.RewardType == "Credits")
			{
				return - 1;
			}
			else
			{
				return 1;
			}
		});


		List<WinningLine> lines = new List<WinningLine>();
		List<WinningScatter> scatters = new List<WinningScatter>();
		bool hasFiveOfAKind = false;

		foreach(Winning win in credInterWinnings)
		{
			if(win is WinningLine)
			{
				lines.Add(win as WinningLine);

				// A line paying on a count of 5 marks five of a kind, which a passed big-win
				// threshold below replaces.
				if((win as WinningLine).Payout.Count == 5)
					hasFiveOfAKind = true;
			}
			else if(win is WinningScatter)
			{
				scatters.Add(win as WinningScatter);
			}
		}
		
		// True if there was any valid interestion.
		// We dont care about partial interses.
		// So if full house, but TIger doesn't interest, then no win.
		bool anyCreditWins = false;
			
		if(LastSpin.AllWinnings().SumResource("Credits")>0)
		{
			anyCreditWins = true;
			
			bool autoSpinning = false;
			
			if( (StateMachine is AutoSpinSlotsStateMachine) )
			{
				autoSpinning = true;
			}
			
			BigWinType bigwin = BigWinType.Not;
			double winningsTotal = LastSpin.AllWinnings().SumResource("Credits");
			
			if(hasFiveOfAKind)
				bigwin = BigWinType.FiveOfAKind;
			
			// Tiers are multiples of the bet, and a threshold of 0 turns its tier off. Mega and
			// Ultra are tested only after Big passes, and Ultra is tested last: with bet 100 and
			// thresholds 10, 25 and 50, a total of 3000 is MegaWin and 6000 is EpicWin.
			if(SlotMachine.Config.BigWinThreshold>0 && 
				winningsTotal>LastSpin.BetAmount*SlotMachine.Config.BigWinThreshold)
			{
				bigwin=BigWinType.BigWin;
				
				if(SlotMachine.Config.MegaWinThreshold>0 && 
			 		winningsTotal>LastSpin.BetAmount*SlotMachine.Config.MegaWinThreshold)
				{
					bigwin=BigWinType.MegaWin;
				}
				
				if(SlotMachine.Config.UltraWinThreshold>0 && 
				   winningsTotal>LastSpin.BetAmount*SlotMachine.Config.UltraWinThreshold)
				{
					bigwin=BigWinType.EpicWin;
				}
			}
			
			if(bigwin != BigWinType.Not)
			{
				LeaderboardManager.Instance.ReportScore(Convert.ToInt32(LastSpin.AllWinnings().SumResource("Credits")), PlatformConstants.HIGHEST_WIN_LEADERBOARD_NAME);
			}
			
			string soundEff = null;
			// we're going to opt not to grab the per symbol win sound when mega or epic win sounds are playig until such time as we want to implement the mixed tiger and per symbol para in game sounds
			if (bigwin != BigWinType.MegaWin && bigwin != BigWinType.EpicWin) {
				Winning win = null;
				if(LastSpin.Result.Winnings.Count>0)
				{
					win = LastSpin.Result.Winnings[0];
				}
				if(win ==null || win.Payout == null || win.Payout.Symbol == null || string.IsNullOrEmpty(win.Payout.Symbol.MatchSound))
				{
					soundEff = SlotMachine.Config.GetWinSound(LastSpin.AllWinnings().SumResource("Credits"),LastSpin.BetAmount);
				}
				else
				if(win !=null && win.Payout.Symbol.MatchSound !=null)
				{	
					soundEff = win.Payout.Symbol.MatchSound;
				}
			}

			animations.Add(new AllWinningLinesAnimations(lines, scatters, LastSpin.AllWinnings().SumResource("Credits"), autoSpinning, bigwin, soundEff));
			// Win as a multiple of the bet: 500 credits on a bet of 50 gives 10.
			double multiplier = winningsTotal/LastSpin.BetAmount;
			
			UserManager.Instance.SetQuestResource("Single_Spin_Multiplier",multiplier, false);
			UserManager.Instance.SetQuestResource("Single_Spin_Absolute",winningsTotal, false);
			UserManager.Instance.SetQuestResource(SlotMachine.Config.Name +"_Credits_Earned",winningsTotal, true);

			// A pending post-bonus ad is used up here by clearing the flag and queuing the ad
			// after the win summary.
			if(AdManager.Instance.WaitingForPostBonusAd)
			{
				AdManager.Instance.WaitingForPostBonusAd = false;
				animations.Add( new ShowPostWinAd());
			}
		}

		// Per-winning animations follow in the descending order set above and are skipped while
		// Autospinning.
		if(!Autospinning)
		{
			//////////////////////////
			////// INTERESTION  //////
			//////////////////////////

			// // credit wins
			foreach(var creditWin in credInterWinnings)
			{
				if(creditWin is WinningLine)
				{
					animations.Add(new WinningLineAnimation(creditWin as WinningLine, LastSpin.BetAmount, User));
				}

				else if(creditWin is WinningScatter)
				{
					animations.Add(new WinningScatterAnimation(creditWin as WinningScatter, LastSpin.BetAmount, User));
				}
			}
		}
		if(!anyCreditWins)
		{
			// Don't display the "No Win" text if we're autospinning, too jarring
			if( Autospinning || StateMachine is AutoSpinSlotsStateMachine )
			{
				animations.Add(new SpacerAnimation(0.4f));
			}		
		}
		
		
		// The Record stuff
		if(anyCreditWins == true)
		{

			// Win and loss streak resources mirror each other: the one for this outcome gets 1
			// with the true flag, and the other is set to 0.
			UserManager.Instance.SetQuestResource("Concurrent_Win",1,true);
			UserManager.Instance.SetQuestResource("Concurrent_Loss",0,false);
			if( !(StateMachine is AutoSpinSlotsStateMachine) )
			{
				GameLogic.ToggleDoubleOrNothing(true);
				GameLogic.ToggleWatchToEarn(false);
			}	
		}
		else
		{
			UserManager.Instance.SetQuestResource("Concurrent_Loss",1,true);
			UserManager.Instance.SetQuestResource("Concurrent_Win",0,false);
		}
			
		UserManager.Instance.SetQuestResource("Single_Spin_Diamonds",totalExp,false);	

		return animations;		
	}	
}
