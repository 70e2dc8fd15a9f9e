/*
 * Collects game analytics for one player and sends them to Flurry, Amplitude, Adjust, Facebook and
 * the ad manager through one lazily created instance. SessionEnd stamps a possible end time and
 * saves. SessionStart compares that stamp against SESSION_TIMEOUT to decide whether a new session
 * begins; if so, it flushes the previous session's economy totals, snapshots session-start values
 * and sends daily, retention and reactivation events. Named events go through LogEvent, which
 * sends string-converted parameters to Flurry and sends Amplitude the event plus user properties
 * built by AppendSegmentationStats from experiments, player state, the session-start snapshot and
 * social data. Purchase tracking, first-time-user milestones and bucketing helpers feed the same
 * path and update the player's Stats and resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;

public class StatsManager {

	#region Settings

	// Timeout in seconds specifies the amount of time between app quit and app relaunch for it to be considered a new session.
	public static long SESSION_TIMEOUT = 30;

	#endregion

	#region Address as singleton
	
	/// <summary>
	/// Created on first read of Instance and kept for the life of the process, so flags and
	/// counters below persist across sessions within one run.
	/// </summary>
	private static StatsManager instance;
	
	private StatsManager() {
		// Flurry takes milliseconds, so the default of 30 seconds becomes 30000. This runs once,
		// at construction, so later changes to SESSION_TIMEOUT reach SessionStart's check but not
		// Flurry.
		FlurryAndroid.setContinueSessionMillis(SESSION_TIMEOUT*1000);
	}
	
	
	#endregion
	
	/// <summary>
	/// Init does nothing while either flag is set; SessionStart clears both to force the analytics
	/// sessions to restart.
	/// </summary>
	private bool Initialized = false;
	private bool InitializedByLoad = false;
	
	/// <summary>
	/// Starts the Flurry session when a Flurry config exists and initialises and starts Amplitude
	/// when an Amplitude config exists. Either config may be missing, and the instance is still
	/// marked initialised. byLoad is only recorded.
	/// </summary>
	public void Init(bool byLoad = false) {
		if(!Initialized && !InitializedByLoad) {
			FlurryConfig flurryConfig = PlatformConstants.GetMetricConfig<FlurryConfig>();
			if(flurryConfig != null) {
				string key = flurryConfig.Key;
				FlurryAndroid.onStartSession(key, false, false);
			}
			
			AmplitudeConfig amplitudeConfig = PlatformConstants.AmplitudeConfig;
			if(amplitudeConfig != null) {
				string key = amplitudeConfig.Key;
				bool loggingEnabled = false;
				
				// Amplitude is keyed by the current user's UserID, so UserManager must already
				// hold a user before Init runs.
				Amplitude.Instance.init(key, UserManager.Instance.User.UserID);
				Amplitude.Instance.startSession();
				Amplitude.Instance.logging = loggingEnabled;
			}
			
			
			Initialized = true;
			InitializedByLoad = byLoad;
		}
	}
	
	/// <summary>
	/// Lazily creates the single instance; the first read runs the constructor and its Flurry
	/// session setting.
	/// </summary>
	public static StatsManager Instance {
		get {
			if(instance == null) {
				instance = new StatsManager();
			}
			return instance;
		}
	}
	
	public void SetAge(int age) {
	}
	
	public void SetGender(int gender) {
	}
	
	/// <summary>
	/// A fresh dictionary is required because LogEvent adds a "sum" entry to whatever dictionary it
	/// is given.
	/// </summary>
	public void QuickEvent(string eventName, bool primary = false) {		
		LogEvent(eventName, new Dictionary<string, object>(), false, 0, primary);
	}
	
	/// <summary>
	/// Names of FTUE milestones already sent. FTUEMilestone checks this list so each milestone is
	/// logged at most once per run.
	/// </summary>
	public List<string> TrackedFTUEMilestones = new List<string>();
	private int FTUESpinCount = 0;
	private int FTUEBigWinCount = 0;
	private int FTUEFreeSpinCount = 0;
	private int FTUEBonusCount = 0;
	/// <summary>
	/// Starts at 1, so the first credit check counts 500-credit steps from floor(1/500) = 0.
	/// </summary>
	private double FTUEHighestCredits = 1;
	/// <summary>
	/// Gates every FTUE method. NewInstall switches it on, so milestones are tracked for freshly
	/// installed players.
	/// </summary>
	public bool TrackFTUE = false;
	
	/// <summary>
	/// Logs the milestone only when tracking is on and the name has not been sent before, then
	/// records it. Calling it twice with the same name logs once.
	/// </summary>
	public void FTUEMilestone(string eventName) {
		if(TrackFTUE && !TrackedFTUEMilestones.Contains(eventName)) {
			Milestone(eventName);
			TrackedFTUEMilestones.Add(eventName);
		}
	}
	
	public void FTUESpin() {
		if(TrackFTUE) {
			FTUESpinCount++;
			// Fires on every 15th spin up to 300, giving 20 milestones from ftue_spins_15 to
			// ftue_spins_300; spins after 300 still count but log nothing.
			if(FTUESpinCount % 15 == 0 && FTUESpinCount > 0 && FTUESpinCount <= 300) {
				FTUEMilestone("ftue_spins_" + FTUESpinCount);
			}
		}
	}
	
	public void FTUEBigWin() {
		if(TrackFTUE) {
			FTUEBigWinCount++;
			// Only the first ten big wins produce milestones, ftue_bigwin_1 through
			// ftue_bigwin_10; the same cap applies to free spins and bonuses below.
			if(FTUEBigWinCount <= 10) {
				FTUEMilestone("ftue_bigwin_" + FTUEBigWinCount);
			}
		}		
	}
	
	public void FTUEFreeSpin() {
		if(TrackFTUE) {
			FTUEFreeSpinCount++;
			if(FTUEFreeSpinCount <= 10) {
				FTUEMilestone("ftue_freespin_" + FTUEFreeSpinCount);
			}
		}		
	}
	
	public void FTUEBonus() {
		if(TrackFTUE) {
			FTUEBonusCount++;
			if(FTUEBonusCount <= 10) {
				FTUEMilestone("ftue_bonus_" + FTUEBonusCount);
			}
		}		
	}
	
	/// <summary>
	/// True only for FTUE players in the FTUEBonus experiment group 1, on exactly the sixth spin,
	/// before any bonus has occurred. Any type other than "Bonus" checks the free-spin count
	/// instead of the bonus count.
	/// </summary>
	public bool ShouldTriggerFTUEBonus(string type = "Bonus") {
		if(TrackFTUE && UserManager.Instance.GetExperiment("FTUEBonus") == 1) {
			if(type == "Bonus") {
				if(FTUEBonusCount == 0 && FTUESpinCount == 6) {
					return true;
				}
			} else {
				if(FTUEFreeSpinCount == 0 && FTUESpinCount == 6) {
					return true;
				}
			}
		}
		return false;
	}
	
	public void FTUECredits() {
		if(TrackFTUE) {
			double creds = UserManager.Instance.User.Credits;
			// Logs one milestone per 500-credit step crossed since the highest balance seen.
			// Example: highest 1, credits 1700 gives old 0 and new 3, logging ftue_credits_500,
			// 1000 and 1500. Checks stop once the recorded high exceeds 10000; from 9800 to 12600
			// the last run logs 10000 through 12500.
			if(creds > FTUEHighestCredits && FTUEHighestCredits <= 10000) {
				int newCredCount = System.Convert.ToInt32(System.Math.Floor(creds / 500));
				int oldCredCount = System.Convert.ToInt32(System.Math.Floor(FTUEHighestCredits / 500));
				if(newCredCount > oldCredCount) {
					for(int i = oldCredCount + 1; i <= newCredCount; i++) {
						FTUEMilestone("ftue_credits_" + (i * 500).ToString());	
					}
				}
				// Raising the high-water mark means a drop and later recovery does not repeat the
				// same steps.
				FTUEHighestCredits = creds;
			}
		}
	}
	
	/// <summary>
	/// Unlike FTUEMilestone this does no deduplication or FTUE gating; each call logs an event.
	/// </summary>
	public void Milestone(string eventName) {
		QuickEvent(eventName);
	}
	
	/// <summary>
	/// Builds a new dictionary for Flurry, which takes string values; each value is converted with
	/// ToString, so values must be non-null. The caller's dictionary is not changed here.
	/// </summary>
	public Dictionary<string, string> ConvertParamsToString(Dictionary<string, object> parameters) {
		Dictionary<string, string> newDict = new Dictionary<string, string>();
		foreach(KeyValuePair<string, object> kvp in parameters) {
			newDict[kvp.Key] = kvp.Value.ToString();
		}
		return newDict;
	}
	
	/// <summary>
	/// StatTarget.NoFlurry skips only Flurry; Amplitude always receives the event. The Flurry copy
	/// is made before "sum" is added, so Flurry never sees it.
	/// </summary>
	public void LogEvent(string eventName, Dictionary<string, object> parameters, bool isTimed = false, long CLV = 0, bool primary = false, double sum = 0, StatTarget target = StatTarget.All) {
		if(target != StatTarget.NoFlurry) {
			FlurryAndroid.logEvent(eventName, ConvertParamsToString(parameters), isTimed);	
		}
		
		// Mutates the caller's dictionary; Dictionary.Add throws if it already holds a "sum" key,
		// so callers pass parameters without one and must not reuse a dictionary across two
		// LogEvent calls.
		parameters.Add("sum", sum);
		
		Dictionary<string, object> userProperties = new Dictionary<string, object>();
		// Fresh segmentation properties are set on Amplitude before each event, so the event is
		// tagged with the player's current experiments, credits, level and session-start snapshot.
		AppendSegmentationStats(userProperties);
		Amplitude.Instance.setUserProperties(userProperties);
		Amplitude.Instance.logEvent(eventName, parameters);
	}
	
	public void EndTimedEvent(string eventName) {
		FlurryAndroid.endTimedEvent(eventName);
	}
	
	private Dictionary<string, object> sessionStartStats;
	private Dictionary<string, object> socialStats;
	
	/// <summary>
	/// Decides whether a new session has begun and, if so, sends the session and daily analytics
	/// and updates streak, bonus and grace resources. A continuing session only reports an app
	/// update when UserManager flags one.
	/// </summary>
	public void SessionStart() {
		User user = UserManager.Instance.User;
		
		bool newSession = false;
		
		// A missing install date marks a fresh install; NewInstall sets the date, which the casts
		// further down depend on.
		if(user.Stats.InstallDate == null) {
			NewInstall();
			newSession = true;
		}
		
		if(user.Stats.LastPossibleSessionEnd != null) {
			UnityEngine.Debug.Log("Since session end: " + (DateTime.UtcNow - (DateTime)user.Stats.LastPossibleSessionEnd).TotalSeconds);
		}
		
		// Example: a session end stamped 45 seconds ago exceeds the default 30, so a new session
		// starts; 20 seconds continues the old one. A null stamp never triggers this branch.
		if(user.Stats.LastPossibleSessionEnd != null && (DateTime.UtcNow - (DateTime)user.Stats.LastPossibleSessionEnd).TotalSeconds > SESSION_TIMEOUT) {
			newSession = true;
			
			// Clearing Initialized and InitializedByLoad forces Init to restart the Flurry and
			// Amplitude sessions.
			Initialized = false;
			InitializedByLoad = false;
			Init();
		}
		
		if(newSession) {
			// The previous session's economy totals are sent now if SessionEnd's save was not
			// followed by a flush.
			if(!user.Stats.SessionDataFlushed) {
				SendSessionEndData();
			}
			
			user.Stats.SessionDataFlushed = false;
			user.Stats.HasSpunOnceThisSession = false;
			
			// Snapshot before the events below, because LogEvent merges it into the Amplitude user
			// properties of every event that follows.
			SetSessionStartStats();
			
			// Increment session counter
			UserManager.Instance.User.GetResource("Sessions").Count += 1;
			
			// Send playerInfo metric
			string eventName = "startSessionPlayerInfo";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("level", user.Level.LevelNum.ToString());
			parameters.Add("UserID", user.UserID);
			// Example: level 25 gives "20-29".
			parameters.Add("levelBucket", getLevelBucket(user.Level.LevelNum));
			// InstallDate is cast without a null check. This is safe here because NewInstall, at
			// the top of SessionStart, sets it whenever it is missing.
			parameters.Add("installWeek", GetWeekOf(((DateTime)user.Stats.InstallDate).ToPST().Date).ToString("d"));
			parameters.Add("payerStatus", user.Stats.PayerStatus.ToString());
			parameters.Add("playerTenure", Math.Floor((DateTime.UtcNow - (DateTime)user.Stats.InstallDate).TotalDays).ToString());
			parameters.Add("totalCredits", user.Credits.ToString());
			parameters.Add("totalCreditsBucket", getCreditsBucket(user.Credits));
			parameters.Add("pendingIncentives", user.PendingIncentives.Count.ToString());
			LogEvent(eventName, parameters, false, 0, true);
			
			// Send purchaseHistory metric if paying player
			if (user.Stats.PayerStatus) {
				eventName = "startSessionPurchaseHistory";
				parameters = new Dictionary<string, object>();
				parameters.Add("totalPurchased", user.Stats.SumPurchases.ToString());
				parameters.Add("firstPurchasePrice", user.Stats.FirstPurchasePrice.ToString());
				parameters.Add("totalTransactions", user.Stats.TotalTransactions.ToString());
				LogEvent(eventName, parameters, false, 0, true);
			}
			
			UnityEngine.Debug.Log("USER LAST DAY: " + user.Stats.LastPlayed);
			// Crazy Stats
			if(user.Stats.LastPlayed != null) {
				TimeSpan Delta = DateTime.UtcNow - (DateTime)user.Stats.LastPlayed;
				// Players returning after more than seven days get a reactivate event; 12 days
				// gives bucket "7d" and 40 days gives "30d".
				if(Delta.TotalDays > 7) {
					eventName = "reactivate";
					parameters = new Dictionary<string, object>();
					parameters.Add("lastPlayed", Delta.TotalDays.ToString());
					parameters.Add("reactivateBucket", (Delta.TotalDays > 30 ? "30d" : "7d"));
					parameters.Add("reactivationWeek", GetWeekOf(DateTime.UtcNow.ToPST()).ToString("d"));
					parameters.Add("reactivationDay", DateTime.UtcNow.ToPST().ToString("d"));
					
					LogEvent(eventName, parameters);
				}
				
				// Counts calendar-day boundaries rather than elapsed hours by flooring whole days
				// since DateTime.MinValue on each ConvertToLocal value. Example: last played
				// 23:50, now 00:10 the next day gives 1, so the daily bonus resets while the
				// streak survives.
				double dayDelta = Math.Floor((DateTime.UtcNow.ConvertToLocal() - DateTime.MinValue).TotalDays) - Math.Floor((((DateTime)user.Stats.LastPlayed).ConvertToLocal() - DateTime.MinValue).TotalDays);
				UnityEngine.Debug.Log("TOTAL DAY DELTA: " + dayDelta);
				
				if(dayDelta >= 1) {
					user.GetResource("Daily_Bonus_Collected").Count = 0;
				}
				// Missing a full calendar day resets the consecutive-day streak. Playing on the
				// next day keeps it, and the daily block below then increments it.
				if(dayDelta >= 2) {
					user.GetResource("Concurrent_Days_Played").Count = 0;
				}
				
				// Reset on every new session that has a previous play time, regardless of the day
				// delta.
				user.GetResource("TangoGiftReceived").Count = 0;
			}
			// This block runs at most once per PST calendar day, because LastPlayedDay is set
			// inside it. The daily grace-day burn and upper-band bump therefore happen once a day.
			if(user.Stats.LastPlayedDay == null || DateTime.UtcNow.ToPST().Date != ((DateTime)user.Stats.LastPlayedDay).ToPST().Date) {
				eventName = "firstSessionPlayerInfo";
				parameters = new Dictionary<string, object>();
				parameters.Add("level", user.Level.LevelNum.ToString());
				parameters.Add("UserID", user.UserID);
				parameters.Add("levelBucket", getLevelBucket(user.Level.LevelNum));
				parameters.Add("installWeek", GetWeekOf(((DateTime)user.Stats.InstallDate).ToPST().Date).ToString("d"));
				parameters.Add("payerStatus", user.Stats.PayerStatus.ToString());
				parameters.Add("playerTenure", Math.Floor((DateTime.UtcNow - (DateTime)user.Stats.InstallDate).TotalDays).ToString());
				parameters.Add("totalCredits", user.Credits.ToString());
				parameters.Add("totalCreditsBucket", getCreditsBucket(user.Credits));
				parameters.Add("pendingIncentives", user.PendingIncentives.Count.ToString());
				LogEvent(eventName, parameters, false, 0, true);
				
				// Whole days since install, so a player installed 3.4 days ago logs retained_d3.
				// This goes through Milestone, so it is not deduplicated.
				Milestone("retained_d" + Math.Floor((DateTime.UtcNow - (DateTime)user.Stats.InstallDate).TotalDays).ToString());
				
				// Send purchaseHistory metric if paying player
				if (user.Stats.PayerStatus) {
					eventName = "firstSessionPurchaseHistory";
					parameters = new Dictionary<string, object>();
					parameters.Add("totalPurchased", user.Stats.SumPurchases.ToString());
					parameters.Add("firstPurchasePrice", user.Stats.FirstPurchasePrice.ToString());
					parameters.Add("totalTransactions", user.Stats.TotalTransactions.ToString());
					LogEvent(eventName, parameters, false, 0, true);
				}
				
				// Written before the resource changes so this block cannot run again on the same
				// PST day.
				user.Stats.LastPlayedDay = DateTime.UtcNow;
				user.GetResource("Concurrent_Days_Played").Count += 1;
				// Burn a managed grace day
				if(UserManager.Instance.User.GetResource("ManagedGraceDays").Count > 0) {
					UserManager.Instance.User.GetResource("ManagedGraceDays").Count -= 1;
				}
				// Added once per PST day, alongside the grace-day burn above.
				UserManager.Instance.User.GetResource("SpinsSinceUpperBand").Count += Engine.GameConfig.Instance.ManagedUpperBandDailyBump;
			}
			
			// Counts sessions, not days, despite the name: it increments on every new session.
			user.GetResource("RatingSessionDays").Count++;
			
			// Updated last because the reactivation and day-delta checks above must read the
			// previous value.
			user.Stats.LastPlayed = DateTime.UtcNow;
			
			// Try to give the player a "noon gift" incentive
			IncentiveManager.Instance.FlushAndCreateNoonIncentive();
		} else if(UserManager.Instance.UpdatedThisSession) {
			// Clearing the flag means one update produces one Adjust "Update" event.
			UserManager.Instance.UpdatedThisSession = false;
			Updated();
		}
	}
	
	
	/// <summary>
	/// Sends one startSessionSocialData event. When logged in to Facebook it counts all friends and
	/// those with Installed set; otherwise it sends only fbConnected "false".
	/// </summary>
	public void SendSocialData() {
		if(FB.IsLoggedIn) {
			int friends = 0;
			int installedFriends = 0;
			foreach(string fbid in UserManager.Instance.User.FBFriends.Keys) {
				if(UserManager.Instance.User.FBFriends[fbid].Installed) {
					installedFriends++;
				}
				friends++;
			}

			string eventName = "startSessionSocialData";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("fbConnected", "true");
			parameters.Add("fbFriends", friends.ToString());
			parameters.Add("fbConnectedFriends", installedFriends.ToString());
			LogEvent(eventName, parameters, false, 0, true);
		} else {
			string eventName = "startSessionSocialData";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("fbConnected", "false");
			LogEvent(eventName, parameters, false, 0, true);
		}
	}
	
	/// <summary>
	/// Adds properties into the given dictionary and returns that same dictionary. When the user
	/// load failed it adds nothing. Keys are set with the indexer, so existing values are
	/// overwritten, and the session-start snapshot and social stats, written last, win over earlier
	/// keys with the same name.
	/// </summary>
	public Dictionary<string, object>  AppendSegmentationStats(Dictionary<string, object> original) {
		if(!UserManager.Instance.LoadFailed) {
			List<string> expNames = UserManager.Instance.GetAllExperimentNames();
			
			foreach(string name in expNames) {
				original["Experiment_" + name] = UserManager.Instance.GetExperiment(name).ToString();
			}
			
			User user = UserManager.Instance.User;
			original["totalCredits"] = user.Credits.ToString();
			original["totalCreditsBucket"] = getCreditsBucket(user.Credits);
			original["level"] = user.Level.LevelNum.ToString();
			original["levelBucket"] = getLevelBucket(user.Level.LevelNum);
			original["payerStatus"] = user.Stats.PayerStatus.ToString();
			// The result mode is reported only for players in Managed experiment group 1; everyone
			// else reports "Off".
			if(UserManager.Instance.GetExperiment("Managed") == 1) {
				original["managedResultMode"] = user.ResultMode.ToString();
			} else {
				original["managedResultMode"] = "Off";
			}
				
			
			if(sessionStartStats != null) {
				foreach(string key in sessionStartStats.Keys) {
					original[key] = sessionStartStats[key];
				}
			}
			
			if(socialStats != null) {
				foreach(string key in socialStats.Keys) {
					original[key] = socialStats[key];
				}
			}
		}
		
		return original;
	}
	
	/// <summary>
	/// Replaces the snapshot with a new dictionary of values at session start. It casts
	/// InstallDate, so it needs a recorded install date, as SessionStart provides.
	/// </summary>
	public void SetSessionStartStats() {
		User user = UserManager.Instance.User;
		
		sessionStartStats = new Dictionary<string, object>();
		sessionStartStats["sessionStartTotalCredits"] = user.Credits.ToString();
		sessionStartStats["sessionStartTotalCreditsBucket"] = getCreditsBucket(user.Credits);
		sessionStartStats["sessionStartLevel"] = user.Level.LevelNum.ToString();
		sessionStartStats["UserID"] = user.UserID;
		
		sessionStartStats["sessionStartLevelBucket"] = getLevelBucket(user.Level.LevelNum);
		sessionStartStats["installWeek"] = GetWeekOf(((DateTime)user.Stats.InstallDate).ToPST().Date).ToString("d");
		sessionStartStats["sessionStartPayerStatus"] = user.Stats.PayerStatus.ToString();
		sessionStartStats["playerTenure"] = Math.Floor((DateTime.UtcNow - (DateTime)user.Stats.InstallDate).TotalDays).ToString();
		sessionStartStats["platform"] = "Android";
	}
	
	/// <summary>
	/// Stores the caller's dictionary itself, so later changes to it appear in subsequent events'
	/// user properties.
	/// </summary>
	public void SetSocialStats(Dictionary<string, object> data) {
		socialStats = data;
	}
	
	/// <summary>
	/// Returns a new dictionary each call; like the snapshot, it needs a recorded install date.
	/// </summary>
	public Dictionary<string, object> BuildPlayerStateStats() {
		User user = UserManager.Instance.User;
		
		Dictionary<string, object> stats = new Dictionary<string, object>();
		stats.Add("level", user.Level.LevelNum.ToString());
		stats.Add("levelBucket", getLevelBucket(user.Level.LevelNum));
		stats.Add("installWeek", GetWeekOf(((DateTime)user.Stats.InstallDate).ToPST().Date).ToString("d"));
		stats.Add("payerStatus", user.Stats.PayerStatus.ToString());
		stats.Add("playerTenure", Math.Floor((DateTime.UtcNow - (DateTime)user.Stats.InstallDate).TotalDays).ToString());
		stats.Add("totalCredits", user.Credits.ToString());
		stats.Add("totalCreditsBucket", getCreditsBucket(user.Credits));
		
		return stats;
	}
	
	/// <summary>
	/// Set on the first call and never cleared in this class, so experiment events are sent once
	/// per run rather than once per analytics session.
	/// </summary>
	private bool sentThisSession = false;
	public void SendExperimentStats() {
		if(!sentThisSession) {
			sentThisSession = true;
			List<string> expNames = UserManager.Instance.GetAllExperimentNames();
			
			foreach(string name in expNames) {
				// Event name carries experiment and group, e.g. "Experiment_FTUEBonus_1".
				string eventName = "Experiment_" + name + "_" + UserManager.Instance.GetExperiment(name);
				Dictionary<string, object> parameters = new Dictionary<string, object>();
				parameters.Add("ExperimentHash", UserManager.Instance.User.UserID.GetHashCode().ToString());
				LogEvent(eventName, parameters, false, 0, true);
			}
		}
	}
	
	/// <summary>
	/// Records a purchase: marks the payer and first-purchase metrics on the first one, updates
	/// totals, logs a purchase event and grants managed grace days. price is in cents, since the
	/// event's sum is price / 100.0.
	/// </summary>
	public void TrackPurchase(double amount, double price) {
		User user = UserManager.Instance.User;
		
		// If this is the user's first purchase, track that they're a payer player, and set some flags
		if (!user.Stats.PayerStatus) {
			user.Stats.PayerStatus = true;
			// Set First Purchase metrics
			user.Stats.FirstPurchasePrice = price;
			user.Stats.FirstPurchaseLevel = user.Level.LevelNum;
			// Whole days since install, e.g. 9.7 days gives tenure 9.
			user.Stats.FirstPurchaseTenure = (int)Math.Floor((DateTime.UtcNow - ((DateTime)user.Stats.InstallDate)).TotalDays);
		}

		user.Stats.TotalTransactions += 1;
		user.Stats.SumPurchases += amount;
		
		// Both first-purchase fields are nullable; the firstTxn parameters are sent only when both
		// are set, which the first-purchase block guarantees for purchases tracked here.
		if(user.Stats.FirstPurchaseLevel.HasValue && user.Stats.FirstPurchaseTenure.HasValue) {
			string eventName = "purchase";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("level", user.Level.LevelNum.ToString());
			parameters.Add("transactionNumber", user.Stats.TotalTransactions.ToString());
			parameters.Add("timeSinceLastTransaction", (user.Stats.LastPurchase == null ? "null" : (DateTime.UtcNow - (DateTime)user.Stats.LastPurchase).TotalDays.ToString()));
			parameters.Add("purchaseAmount", amount.ToString());
			parameters.Add("purchasePrice", price.ToString());
			parameters.Add("firstTxnLevel", user.Stats.FirstPurchaseLevel.ToString());
			parameters.Add("firstTxnTenure", user.Stats.FirstPurchaseTenure.ToString());
			// Subtracts the purchased amount from the current balance, so it buckets the
			// pre-purchase balance when the credits have already been applied.
			parameters.Add("creditsBeforePurchase", getCreditsBucket(user.Credits - amount));
			parameters.Add("userID", user.UserID);
			LogEvent(eventName, parameters, false, 0, false, price / 100.0);
		} else {
			string eventName = "purchase";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("level", user.Level.LevelNum.ToString());
			parameters.Add("transactionNumber", user.Stats.TotalTransactions.ToString());
			parameters.Add("timeSinceLastTransaction", (user.Stats.LastPurchase == null ? "null" : (DateTime.UtcNow - (DateTime)user.Stats.LastPurchase).TotalDays.ToString()));
			parameters.Add("purchaseAmount", amount.ToString());
			parameters.Add("purchasePrice", price.ToString());
			parameters.Add("creditsBeforePurchase", getCreditsBucket(user.Credits - amount));
			parameters.Add("userID", user.UserID);
			LogEvent(eventName, parameters, false, 0, false, price / 100.0);
		}
		
		// Written after the event so timeSinceLastTransaction measures from the previous purchase.
		user.Stats.LastPurchase = DateTime.UtcNow;
		
		// Free Managed Grace at time of purchase
		if(UserManager.Instance.User.GetResource("ManagedGraceDays").Count <= 0) {
			// A negative grace count is raised to 0 first, so e.g. -2 plus a configured 3 gives 3,
			// not 1.
			UserManager.Instance.User.GetResource("ManagedGraceDays").Count = 0;
		}
		UserManager.Instance.User.GetResource("ManagedGraceDays").Count += Engine.GameConfig.Instance.ManagedGraceDays; 
	}
	
	/// <summary>
	/// Logs the verification outcome with the same parameter layout as TrackPurchase, minus
	/// timeSinceLastTransaction, and reports revenue to partners only for verified purchases.
	/// </summary>
	public void TrackPurchaseVerification(double amount, double price, PurchaseVerificationResult result, bool LastPurchaseWasSale = false) {
		User user = UserManager.Instance.User;
		
		string eventName;
		long cents = 0;
		switch(result) {
		case PurchaseVerificationResult.Real:
			eventName = "purchase_verified";
			// Only verified purchases get a cent value; fake and unsure results keep 0 and skip
			// the revenue block below. Example: price 499 gives cents 499, reported as 4.99.
			cents = (long)price;
			break;
		case PurchaseVerificationResult.Fake:
			eventName = "purchase_invalid";
			break;
		default:
			eventName = "purchase_unsure";
			break;
		}
		
		if(user.Stats.FirstPurchaseLevel.HasValue && user.Stats.FirstPurchaseTenure.HasValue) {
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("level", user.Level.LevelNum.ToString());
			parameters.Add("transactionNumber", user.Stats.TotalTransactions.ToString());
			parameters.Add("purchaseAmount", amount.ToString());
			parameters.Add("purchasePrice", price.ToString());
			parameters.Add("firstTxnLevel", user.Stats.FirstPurchaseLevel.ToString());
			parameters.Add("firstTxnTenure", user.Stats.FirstPurchaseTenure.ToString());
			parameters.Add("creditsBeforePurchase", getCreditsBucket(user.Credits - amount));
			parameters.Add("userID", user.UserID);
			if(LastPurchaseWasSale) {
				parameters.Add("placement", AdManager.Instance.LastSalePlacement);
				LastPurchaseWasSale = false;
			}
			LogEvent(eventName, parameters, false, cents, true, price / 100.0);
		} else {
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("level", user.Level.LevelNum.ToString());
			parameters.Add("transactionNumber", user.Stats.TotalTransactions.ToString());
			parameters.Add("purchaseAmount", amount.ToString());
			parameters.Add("purchasePrice", price.ToString());
			parameters.Add("creditsBeforePurchase", getCreditsBucket(user.Credits - amount));
			parameters.Add("userID", user.UserID);
			if(LastPurchaseWasSale) {
				parameters.Add("placement", AdManager.Instance.LastSalePlacement);
				LastPurchaseWasSale = false;
			}
			LogEvent(eventName, parameters, false, cents, true, price / 100.0);
		}
	
		
		
		// Also skipped when a verified price truncates to 0 cents.
		if(cents > 0) {
			// Track partners + other POST purchase tracking
			
			// Map our "purchase amount" -> item name for the remaining networks
			string itemName = "purchase" + UserManager.Instance.GetExperiment("E2").ToString() + "pass2";
			
			// Track Adjust purchase
			Adjust.trackRevenue(cents, null, null);
			
			// Matches the package by its exact Amount, so the amount passed in must equal one
			// configured package amount.
			PurchasePackage package = PlatformConstants.PurchasePackages.Find(p => p.Amount == amount);
			AdManager.Instance.TrackPurchase(package.ProductName, cents / 100.0);
			
			// Track Amplitude Revenue
			Amplitude.Instance.logRevenue(package.ProductName, 1, cents / 100.0);
			
			// Track Facebook purchase
			FB.AppEvents.LogPurchase((float)(cents / 100.0), "USD", null);
		}
	}
	
	/// <summary>
	/// Upper bounds are inclusive and checked in order: 3 gives "1-3", 4 gives "4-9". Zero or
	/// negative levels fall into "1-3", and anything above 119 returns "Unknown".
	/// </summary>
	public string getLevelBucket(int level) {
		if(level <= 3) { return "1-3"; }
		if(level <= 9) { return "4-9"; }
		if(level <= 19) { return "10-19"; }
		if(level <= 29) { return "20-29"; }
		if(level <= 39) { return "30-39"; }
		if(level <= 49) { return "40-49"; }
		if(level <= 59) { return "50-59"; }
		if(level <= 69) { return "60-69"; }
		if(level <= 79) { return "70-79"; }
		if(level <= 89) { return "80-89"; }
		if(level <= 99) { return "90-99"; }
		if(level <= 109) { return "100-109"; }
		if(level <= 119) { return "110-119"; }
		return "Unknown";
	}
	
	/// <summary>
	/// Inclusive upper bounds: 250 gives "0-250" and 250.5 gives "251-1000". Negative balances land
	/// in "0-250"; above 5000000 gives "5000000+".
	/// </summary>
	public string getCreditsBucket(double credits) {
		if(credits <= 250) { return "0-250"; }
		if(credits <= 1000) { return "251-1000"; }
		if(credits <= 5000) { return "1001-5000"; }
		if(credits <= 10000) { return "5001-10000"; }
		if(credits <= 50000) { return "10001-50000"; }
		if(credits <= 300000) { return "50001-300000"; }
		if(credits <= 1000000) { return "300001-1000000"; }
		if(credits <= 5000000) { return "1000001-5000000"; }
		
		return "5000000+";
	}
	
	/// <summary>
	/// Same scheme as getCreditsBucket with finer bands between 10000 and 300000, e.g. 30000 gives
	/// "25001-50000" here but "10001-50000" there.
	/// </summary>
	public string getCreditsBucketForBets(double credits) {
		if(credits <= 250) { return "0-250"; }
		if(credits <= 1000) { return "251-1000"; }
		if(credits <= 5000) { return "1001-5000"; }
		if(credits <= 10000) { return "5001-10000"; }
		if(credits <= 25000) { return "10001-25000"; }
		if(credits <= 50000) { return "25001-50000"; }
		if(credits <= 100000) { return "50001-100000"; }
		if(credits <= 300000) { return "100001-300000"; }
		if(credits <= 1000000) { return "300001-1000000"; }
		if(credits <= 5000000) { return "1000001-5000000"; }
		
		return "5000000+";
	}
	
	/// <summary>
	/// Reports an app update to Adjust only; SessionStart calls it for a continuing session after
	/// an update.
	/// </summary>
	public void Updated() {
		Adjust.trackEvent("Update", null);
	}
	
	/// <summary>
	/// Stamps the install date, logs the install, turns on FTUE tracking, opens a timed levelUp
	/// event and reports the install to Adjust. SessionStart calls it when no install date exists.
	/// </summary>
	private void NewInstall() {
		User user = UserManager.Instance.User;
		if(user.Stats == null) {
			user.Stats = new Stats();
		}
		
		user.Stats.InstallDate = DateTime.UtcNow;
		
		string eventName = "install";
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("installWeek", GetWeekOf(((DateTime)user.Stats.InstallDate).ToPST().Date).ToString("d"));
		parameters.Add("installDay", ((DateTime)user.Stats.InstallDate).ToPST().Date.ToString("d"));
		LogEvent(eventName, parameters, false, 0, true);
		
		TrackFTUE = true;
		// Logged as a timed event with isTimed true, so Flurry keeps it open until EndTimedEvent
		// is called with the same name.
		Instance.LogEvent("levelUp", new Dictionary<string, object>() { { "level", user.Level.LevelNum.ToString() } }, true, 0, true);
		
		// Track INSTALL with Adjust
		Adjust.trackEvent("Install", null);
	}
	
	/// <summary>
	/// Walks back one day at a time to the Monday of the given date's week, at most six steps; a
	/// Monday returns itself and a Thursday returns three days earlier. The time of day is kept
	/// unchanged.
	/// </summary>
	private DateTime GetWeekOf(DateTime date) {
		DateTime WeekOf = date;
		while(WeekOf.DayOfWeek != DayOfWeek.Monday) {
			WeekOf -= TimeSpan.FromDays(1);
		}
		
		return WeekOf;
	}
	
	// Keep track of possible session end times, on session end
	public void SessionEnd() {
		// SessionStart compares this stamp with the relaunch time to decide whether a new session
		// began, so the save below must persist it before the app may be killed.
		UserManager.Instance.User.Stats.LastPossibleSessionEnd = DateTime.UtcNow;
		UnityEngine.Debug.Log("Session ended at: " + UserManager.Instance.User.Stats.LastPossibleSessionEnd);
		UserManager.Instance.Save(true);
		
		Amplitude.Instance.endSession();
	}
	
	/// <summary>
	/// Sends the session's spin summary and per-source credit inflow, outflow and net flow, then
	/// resets the counters and marks the data flushed so SessionStart does not resend it.
	/// </summary>
	public void SendSessionEndData() {
		User user = UserManager.Instance.User;
		
		// Skipped when no bets were made, which also keeps the average from dividing by zero; the
		// bet count is sent as the event's sum.
		if(user.Stats.BetCount > 0) {
			string eventName = "spins";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("avgBetAmount", (user.Stats.SumBets/user.Stats.BetCount).ToString());
			parameters.Add("playerLevel", user.Level.LevelNum.ToString());
			LogEvent(eventName, parameters, false, 0, true, user.Stats.BetCount);
		}
		
		user.Stats.SpinCount = 0;
		user.Stats.BetCount = 0;
		user.Stats.SumBets = 0;
		
		List<string> allSources = new List<string>();
		foreach(string source in user.Stats.CreditInflow.Keys) {
			string eventName = "economyCreditInflow";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("source", source);
			LogEvent(eventName, parameters, false, 0, true, user.Stats.CreditInflow[source]);
			
			if(!allSources.Contains(source)) { allSources.Add(source); }
		}
		foreach(string source in user.Stats.CreditOutflow.Keys) {
			string eventName = "economyCreditOutflow";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("source", source);
			LogEvent(eventName, parameters, false, 0, true, user.Stats.CreditOutflow[source]);
			
			if(!allSources.Contains(source)) { allSources.Add(source); }
		}
		
		// Net flow per source across both maps. Example: inflow 500 and outflow 200 for one source
		// gives 300; a source only in outflow gives a negative quantity.
		foreach(string source in allSources) {
			double quantity = 0;
			if(user.Stats.CreditInflow.ContainsKey(source)) {
				quantity += user.Stats.CreditInflow[source];
			}
			if(user.Stats.CreditOutflow.ContainsKey(source)) {
				quantity -= user.Stats.CreditOutflow[source];
			}
			
			string eventName = "economyCreditFlow";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("source", source);
			parameters.Add("quantity", quantity.ToString());
			parameters.Add("playerLevel", user.Level.LevelNum.ToString());
			LogEvent(eventName, parameters, false, 0, false);
		}
		
		// Flag and cleared maps are saved together below, so a relaunch neither resends nor loses
		// these totals.
		user.Stats.SessionDataFlushed = true;
		user.Stats.CreditInflow.Clear();
		user.Stats.CreditOutflow.Clear();
		
		UserManager.Instance.Save(true);
	}
	
	public void ForceUpload() {
	}
}
