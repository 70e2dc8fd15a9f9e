/*
 * Runs the lobby scene. On Start it links to the shared managers, lays out a horizontally
 * scrolling map of machine cards and level dots for the current lobby from the bundle config, and
 * starts coroutines that refresh config from the network, count down the bonus timer and redeem ad
 * points. The shown balance is animated through the Credits property, which HOTween drives by
 * name. Moving to another lobby stores its background in the static LobbyBG and reloads the
 * "Lobby1" scene, where the new instance's SetupUI reads it. Picking a machine fills LoadTarget
 * and loads the "Slot" scene.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Engine;
using System.IO;
using Radical;
using Radical.Social;

public class LobbyLogic : MonoBehaviour
{
    /// <summary>
    /// Set by LoadLobby just before the scene reloads and read by SetupUI in the next lobby
    /// instance. It is static so it keeps its value across that scene load.
    /// </summary>
    public static GameObject LobbyBG;

    public LobbyLevelUI LevelUI;
    /// <summary>
    /// Filled by SetupUI with one card per playable machine in this lobby. "ComingSoon" entries and
    /// level dots are not added. SetupUI subscribes each card's play event after the layout loop.
    /// </summary>
    public List<MapCard> Cards;
    public MapCard MapCardPrefab;
    public MapDot MapDotPrefab;
    public GameObject MapContent;
    public GameObject MapBG;
    public tk2dUIScrollableArea MapScroll;
    public tk2dUIItem CrossPromoSprite;

    public tk2dUIItem PurchaseButton;
    public NotifJewel EarnButtonNotif;
    public tk2dUIItem CollectButton;
    public tk2dUIItem HighRollerButton;
    public tk2dUIItem WatchButton;
    public tk2dUIItem OffersButton;
    public tk2dTextMesh CreditsText;

    public PurchaseDialog PurchaseDialog;
    public GameObject ModalBG;
    public DooberEmitter CoinEmitter;

    public NetworkIssuesDialog NetworkIssuesDialog;
    public GenericTextDialog GenericTextDialog;
    public FlyupText FlyupTextPrefab;

    public tk2dSpriteCollectionData LobbySpriteData;

    public tk2dUIItem NextLobbyButton;
    public tk2dUIItem LastLobbyButton;
    public AudioSource Music;
    public tk2dUIItem LeaderboardButton;

    public tk2dSpriteCollectionData BGData;
    /// <summary>
    /// SetupUI looks up card header and "ComingSoon" sprites in this collection by machine name. It
    /// is never assigned in this class, so it must hold a collection before Start runs.
    /// </summary>
    public static tk2dSpriteCollectionData LobbyCardData;

    public UserModNotif ModNotif;

    /// <summary>
    /// After Start destroys every other LoadTarget, this is the one TransitionToSlot writes the
    /// chosen machine name and load type into before the slot scene loads.
    /// </summary>
    public LoadTarget LoadTarget;

    /// <summary>
    /// Found in the scene during Start. Its dialogs and events are used throughout, so Start needs
    /// a UILogic to exist.
    /// </summary>
    private UILogic UI;
    private RedeemedCreditsDialog RedeemedCreditsDialog;
    private WatchToEarnDialog WatchToEarnDialog;

    /// <summary>
    /// Non-null only while LoadLobby waits for a remote lobby. Lobby button clicks are ignored
    /// while it is set, and Update copies its request progress onto the progress bars.
    /// </summary>
    private LobbyLoader Loader;
    /// <summary>
    /// Copies of the next and last lobby button prefabs placed on the map. Each stays null when
    /// SetupUI decides not to show that button.
    /// </summary>
    private tk2dUIItem NextButtonInstance;
    private tk2dUIItem LastButtonInstance;

    /// <summary>
    /// Backing value for the shown balance. It can lag behind the user's real credits while a
    /// credit tween is still running.
    /// </summary>
    private double credits = 0;
    /// <summary>
    /// Endless bounce played once a bonus can be collected. BuildCollectionTimer kills it and puts
    /// the button back at its rest position before starting a new countdown.
    /// </summary>
    private Sequence CollectionButtonLoop;
    private Tweener CreditTween;

    public event EventHandler<SlotSelectEventArgs> OnSlotSelected;
    public event EventHandler TransitionComplete;
    public event Action ReloadLobby;

    void Start()
    {
        Debug.Log("Lobby Loaded");
        StatsManager.Instance.QuickEvent("Lobby_Started");

        // UI is used on the next lines with no null check, so the scene must contain a UILogic.
        UI = FindObjectOfType(typeof(UILogic)) as UILogic;
        UI.Camera.gameObject.SetActive(false);
        RedeemedCreditsDialog = UI.RedeemedCreditsDialog;
        WatchToEarnDialog = UI.WatchToEarnDialog;

        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        GameStateMachine.Instance.Lobby = this;

		// A fresh LobbyGameState is entered only when coming from the initial load or back from a
		// machine while already in lobby state. Any other current state is left alone.
		if(GameStateMachine.Instance.CurrentState is InitLoadingGameState || // Initial opening of the game
		   GameStateMachine.Instance.CurrentState is LobbyGameState) // Back from a machine
        {
            GameStateMachine.Instance.TransitionTo(new LobbyGameState());
        }
        
        // SetupUI runs before CheckIncentives and DoNetworkUpdates so the credit display and the
        // map exist when those later steps update them.
        SetupUI();
        
        UserManager.Instance.ResetBonuses();
        UserManager.Instance.Save(true);        

        // Find & destroy any additional loaders
        object[] loaders = FindObjectsOfType(typeof(LoadTarget));
        // Keeps only the LoadTarget assigned to this lobby, so the one TransitionToSlot writes to
        // is the only one left in the scene.
        foreach (object loader in loaders)
        {
            if (loader != LoadTarget)
                Destroy((loader as LoadTarget).gameObject);
        }

        // LoadedLobbyOnce is set near the end of DoNetworkUpdates, so the greeting plays on the
        // lobby's first appearance and not when returning from a machine later.
        if (!AdManager.Instance.LoadedLobbyOnce)
            SlotsAudioManager.Instance.PlayFromSet(new List<string>(){ "VO_Welcome_01" });

        CheckIncentives();

        StartCoroutine(DoNetworkUpdates());
        StatsManager.Instance.ForceUpload();
        StatsManager.Instance.QuickEvent("Lobby_StartCompleted", false);
        UserManager.Instance.BackupSave();
        UserManager.Instance.CheckForCompletedAchievements();
        if(UserManager.Instance.User.MuteMusic)
        {
            Music.volume = 0;
        }
        else
        {
            Music.volume = 1;
        }

        // Both buttons start hidden. DoNetworkUpdates shows them again once the offer wall
        // experiment or the leaderboard check allows it.
        OffersButton.gameObject.SetActive(false);
        LeaderboardButton.gameObject.SetActive(false);
        // Removed again in OnDestroy. Until then every balance change can unlock high roller
        // configs.
        UserManager.Instance.User.OnCreditsChanged += HandleOnCreditsChanged;
    }

    void OnDestroy()
    {
            UserManager.Instance.User.OnCreditsChanged -= HandleOnCreditsChanged;
    }

    void Update()
    {
        // On Android the back key reports as Escape, so back in the lobby quits the app.
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();

        // Copies the load progress, from 0 to 1, onto the progress bar of each lobby button that
        // exists. Both bars get the same value whichever one ShowLoadingBar made visible.
        if (Loader != null && Loader.Request != null)
        {
            tk2dUIProgressBar progBar = null;
            if (NextButtonInstance != null)
            {
                progBar = NextButtonInstance.GetComponentInChildren<tk2dUIProgressBar>();
                if (progBar != null)
                    progBar.Value = Loader.Request.progress;
            }

            if (LastButtonInstance != null)
            {
                progBar = LastButtonInstance.GetComponentInChildren<tk2dUIProgressBar>();
                if (progBar != null)
                    progBar.Value = Loader.Request.progress;
            }
        }

        // Called every frame, so any post-init actions queued on the user manager run as soon as
        // the lobby is up.
        UserManager.Instance.CheckAndRunPostInitActions();
    }

    /// <summary>
    /// Collects due incentive rewards, refreshes the list, then checks whether any collected reward
    /// holds a resource named "Credits". Only then does it roll up the balance and play the payout
    /// sounds. It is called from Start and again when the app resumes from pause.
    /// </summary>
    public void CheckIncentives()
    {
        List<Incentive> incentives = IncentiveManager.Instance.CollectRewards();
        IncentiveManager.Instance.RefreshIncentives();

        bool hasCreditReward = false;
        foreach (Incentive incentive in incentives)
        {
            if (incentive.Reward != null && incentive.Reward.Count > 0)
            {
                foreach (Resource resource in incentive.Reward)
                {
                    if (resource.Name == "Credits")
                    {
                        hasCreditReward = true;
                        // This break only leaves the inner loop, so the flag is tested again below
                        // to leave the outer one.
                        break;
                    }
                }
                if (hasCreditReward)
                    break;
            }
        }

        if (hasCreditReward)
        {
            // The user's balance already includes the reward. UpdateCredits tweens the shown value
            // up to it over five seconds.
            UpdateCredits(UserManager.Instance.User.Credits);
            SlotsAudioManager.Instance.Play(Resources.Load ("Audio/CreditsRollUp") as AudioClip);
            SlotsAudioManager.Instance.Play(Resources.Load("Audio/PayoutSound") as AudioClip);
            
            StatsManager.Instance.QuickEvent("Incentives_ReceivedCredits");
        }

        UserManager.Instance.Save(true);
        StatsManager.Instance.QuickEvent("Incentives_Checked");
    }
    
    /// <summary>
    /// Runs network steps one after another, each waiting on its request. First a new bundle
    /// config, which replaces LastBundleConfig only on success; then a per-user mod file; then
    /// stats, preloading, offer wall, ads, cross promotion, leaderboard and the ad hook. A failed
    /// request skips only its own step.
    /// </summary>
    IEnumerator DoNetworkUpdates()
    {
        WWW bundlewww = new WWW(PlatformConstants.S3_BASE + "/Content/" + PlatformConstants.GAME_VERSION + "/Bundles.bytes");
        yield return bundlewww;

        if (string.IsNullOrEmpty(bundlewww.error))
        {
            Stream s = new MemoryStream(bundlewww.bytes);
            BundleConfig bundle = new BundleConfig(s);
            UserManager.Instance.User.LastBundleConfig = bundle;
            Debug.Log("Bundle file loaded from Net");
            // The downloaded bytes are written to the persistent data path under the file name
            // PreLobbyLogic defines.
            File.WriteAllBytes(Application.persistentDataPath + "/" + PreLobbyLogic.DISK_BUNDLE_BYTES_NAME, bundlewww.bytes);
        }

        // The mod file is looked up by the user's id. A missing file shows up as a request error
        // and is only logged.
        WWW usermodwww = new WWW(PlatformConstants.S3_BASE + "/Users/" + UserManager.Instance.User.UserID + "/UserMod.bytes");
        yield return usermodwww;
        if (string.IsNullOrEmpty(usermodwww.error))
        {
            StatsManager.Instance.QuickEvent("UserMod_Found", true);
            Stream s = new MemoryStream(usermodwww.bytes);
            UserMod userMod = new UserMod(s);
            // Only a mod that runs on the user and carries a message shows the notice, opens the
            // modal background and raises ReloadLobby.
            if (userMod.TryExecuteMod(UserManager.Instance.User))
            {
                StatsManager.Instance.LogEvent("UserMod_Executed",  new Dictionary<string, object>{ { "Version", userMod.Version } }, false, 0L, true );
                if (!string.IsNullOrEmpty(userMod.Message))
                {
                    ModNotif.Text.text = userMod.Message;
                    ModNotif.Text.Commit();
                    ModNotif.gameObject.SetActive(true);
                    ModalBG.SetActive(true);
                    if (ReloadLobby != null)
                        ReloadLobby();
                }
            }
        }
        else {
            Debug.Log("No UserMod found!");
        }

        StatsManager.Instance.SendExperimentStats();
        StartCoroutine(AssetBundleManager.Instance.PreloadLoop(0f, 5f));

        // The offers button appears only for a positive value of the "OfferWall" experiment.
        if (UserManager.Instance.GetExperiment("OfferWall") > 0)
        {
            OffersButton.gameObject.SetActive(true);
        }
        // AdRedeemScan never ends on its own, so it keeps polling for as long as this component
        // runs its coroutines.
        StartCoroutine(AdRedeemScan());

        if (IsEligibleForCrossPromo())
        {
            // IsEligibleForCrossPromo has already found a promo. The lookup is repeated here to
            // get the object for the image and the click handler.
            Engine.CrossPromotion promo = UserManager.Instance.User.LastBundleConfig.GetCrossPromotion( UserManager.Instance.User, "Lobby", Util.GetPromoPlatform() );
            if (promo != null)
            {
                StartCoroutine(SetupPromoImage(promo, promo.ImageURL));
                // The handler captures this promo and, on click, records the click in the bundle
                // config, opens the link and logs the promo id and placement.
                CrossPromoSprite.OnClick += () => {
                    UserManager.Instance.User.LastBundleConfig.RegisterCrossPromoClick(UserManager.Instance.User, promo);
                    Application.OpenURL(promo.LinkURL);
                    StatsManager.Instance.LogEvent("CrossPromoClick", new Dictionary<string, object>{ { "promoID", promo.ID }, { "source", promo.Placement } } );
                };
            }
        }

        if (LeaderboardManager.Instance.CanShowLeaderboard())
        {
            LeaderboardManager.Instance.Init();
            LeaderboardButton.gameObject.SetActive(true);
        }

        // The first lobby load of the run fires "session_start" and sets the flag. Every later
        // load fires "return_to_lobby".
        if(AdManager.Instance.LoadedLobbyOnce)
            AdManager.Instance.TriggerAdHook("return_to_lobby");
        else
        {
            AdManager.Instance.TriggerAdHook("session_start");
            AdManager.Instance.LoadedLobbyOnce = true;
        }

        AssetBundleManager.Instance.DownloadNewData();

    }

    /// <summary>
    /// Eligible only when the promo sprite is assigned, the user is above level 5 and the bundle
    /// config has a promo for the "Lobby" placement on this platform. For example, level 5 gives
    /// false, and level 6 with a matching promo gives true. SetupUI also uses it to shift the last
    /// lobby button.
    /// </summary>
    private bool IsEligibleForCrossPromo()
    {
		if(CrossPromoSprite == null)
		{
			return false;
		}
		
        if (UserManager.Instance.User.Level.LevelNum <= 5)
        {
            return false;
        }

        Engine.CrossPromotion promo = UserManager.Instance.User.LastBundleConfig.GetCrossPromotion( UserManager.Instance.User, "Lobby", Util.GetPromoPlatform() );
        if (promo == null)
        {
            return false;
        }

        return true;
    }

	/// <summary>
	/// Downloads the promo image and turns it into a one-sprite collection named "Image". The
	/// sprite covers the whole texture and is anchored at its center, so a 200 by 100 texture gives
	/// the rect 0,0,200,100 and the anchor 100,50. The sprite is shown, and the first view recorded
	/// and logged, only when the download succeeds. On error the sprite is left as it was.
	/// </summary>
	public IEnumerator SetupPromoImage(Engine.CrossPromotion promo, string image)
    {
        Debug.Log("Attempting load of: " + image);
        
        WWW imageDownload = new WWW(image);

        yield return imageDownload;

        if (string.IsNullOrEmpty(imageDownload.error))
        {
            Debug.Log("Image loaded");

            tk2dSpriteCollectionData promoSpriteData = tk2dSpriteCollectionData.CreateFromTexture(imageDownload.texture, tk2dSpriteCollectionSize.Default(), new string[] {"Image"},
                                                                                                 new Rect[] { new Rect(0, 0, imageDownload.texture.width, imageDownload.texture.height) }, new Vector2[] { new Vector2(imageDownload.texture.width / 2f, imageDownload.texture.height / 2f) } );
        
            CrossPromoSprite.GetComponent<tk2dSprite>().SetSprite(promoSpriteData, "Image");

            CrossPromoSprite.gameObject.SetActive(true);
            UserManager.Instance.User.LastBundleConfig.RegisterCrossPromoFirstView(UserManager.Instance.User, promo);
            StatsManager.Instance.LogEvent("CrossPromoView", new Dictionary<string, object>{ { "promoID", promo.ID }, { "source", promo.Placement } } );
        }
        else
        {
            Debug.Log("Error loading profile image: " + image);
        }
    }

    /// <summary>
    /// Builds the map for the current lobby from bundles sorted by Level. The lobby spans from the
    /// first bundle in it to the first bundle of the next lobby. For example, levels 1,3,5,10 in
    /// lobbies 1,1,2,2 with lobby 1 current give a start index of 0 and an end index of 2. The next
    /// button shows, so the range becomes levels 1 to 4, with cards at 1 and 3 and dots at 2 and 4.
    /// </summary>
    private void SetupUI()
    {
        int lobbyLevel = UserManager.Instance.User.CurrentLobby;
        Debug.Log("LOBBY LEVEL: " + lobbyLevel);

        BundleDescription[] bundleArray = UserManager.Instance.User.LastBundleConfig.Bundles.OrderBy(delegate(BundleDescription b) {
            return b.Level;
        }).ToArray();

        // Get lobby config and find the max/min level slots that belong to that lobby.
        LobbyConfig lobbyConfig = UserManager.Instance.User.LastBundleConfig.GetLobbyConfig(lobbyLevel);
        int startingIndex = Array.FindIndex(bundleArray, b => b.Lobby == lobbyLevel);
        int endingIndex = Array.FindIndex(bundleArray, b => b.Lobby == (lobbyLevel + 1));
        // An unknown lobby falls back to the first bundle. A lobby with no following lobby runs to
        // the last bundle.
        if(startingIndex<0) startingIndex = 0;
        if(endingIndex<0) endingIndex = bundleArray.Length-1;

        int minIndex = bundleArray[startingIndex].Level;
        if(minIndex<1) 
            minIndex = 1;
        int maxIndex = bundleArray[endingIndex].Level;

        // The next button shows when the end bundle belongs to another lobby whose number is not
        // 0. The last button shows whenever this lobby does not start at the first bundle.
        bool showNextLobbyButton = bundleArray[endingIndex].Lobby != lobbyLevel && bundleArray[endingIndex].Lobby != 0;
        bool showLastLobbyButton = startingIndex > 0;            

        // The last slot should not be included if we're not in the last lobby
        if(showNextLobbyButton)
            maxIndex--;
        
        // Gather the machine data and build the UI
        float length = 330;
        // The running x position, length, starts at 330. Each level without a bundle gets a dot;
        // each bundle gets a card, or a plain sprite for "ComingSoon", 250 units wide and centered
        // in its slot.
        for (int i = minIndex; i <= maxIndex; i++) {
            BundleDescription machine = bundleArray.FirstOrDefault(delegate(BundleDescription b) {
                return b.Level == i;
            });

            if(machine == null)
            {
                MapDot dot = Instantiate( MapDotPrefab, Vector3.zero, Quaternion.identity ) as MapDot;
                dot.Level = i;
                dot.transform.parent = MapContent.transform;
                // Dots follow a sine wave 100 units high with a period of 20 levels. Level 10 sits
                // at y 100, level 20 at y -100, and level 5 at y 0.
                dot.transform.localPosition = new Vector3(length, 100*Mathf.Sin((Mathf.PI*i/10)-Mathf.PI/2), 0);

                // The gap after a dot is 20 units for levels ending in 1 or 8, and 15 otherwise.
                if( i % 10 == 8 || i % 10 == 1 )
                    length += 20f;
                else
                    length += 15f;

                continue;
            }
            else
            {
                // A "ComingSoon" entry takes the same space as a card but is only a sprite scaled
                // ten times. It gets no play handler and is not added to Cards.
                if (machine.Name == "ComingSoon")
                {
                    length += 125.0f;
                    GameObject go = new GameObject();
                    go.name = machine.Name;
                    go.transform.parent = MapContent.transform;
                    go.transform.localPosition = new Vector3(length, 0, 0); 
                    var sprite = go.AddComponent<tk2dSprite>();
                    sprite.SetSprite (LobbyCardData, machine.Name);
                    sprite.scale = new Vector3(10f, 10f, 10f);
                    length += 125.0f;
                    continue;
                }
                length += 125f;
                MapCard card = Instantiate( MapCardPrefab, Vector3.zero, Quaternion.identity ) as MapCard;
                card.transform.parent = MapContent.transform;
                card.transform.localPosition = new Vector3(length, 0, 0);
                card.DescriptionText.text = machine.Description;
                card.DescriptionText.Commit();
                card.LoadType = machine.LoadType;
                card.MachineName = machine.Name;

                this.Cards.Add(card);
                // The header sprite is set only when the collection has a sprite with the
                // machine's name; the -1 default means there is none. Otherwise the prefab's
                // header stays.
                if( LobbyCardData.GetSpriteIdByName(machine.Name, -1) != -1 )
                    card.HeaderSprite.SetSprite(LobbyCardData, machine.Name);

                length += 125f;
            }
        }

        // Setup the next lobby button
        if (NextLobbyButton != null && showNextLobbyButton)
        {
            // Adds 100 units for the button and places it 25 units left of the new end of the map.
            length += 100f;
            tk2dUIItem btnInstance = NextButtonInstance = Instantiate(NextLobbyButton, Vector3.zero, Quaternion.identity) as tk2dUIItem;
            btnInstance.transform.parent = MapContent.transform;
            btnInstance.transform.localPosition = new Vector3(length - 25, 0, 0);
            btnInstance.OnClick += NextLobbyButton_OnClick;
        }

        // Setup last lobby button
        if (LastLobbyButton != null && showLastLobbyButton)
        {
            tk2dUIItem btnInstance = LastButtonInstance = Instantiate(LastLobbyButton, Vector3.zero, Quaternion.identity) as tk2dUIItem;
            btnInstance.transform.parent = MapContent.transform;
			// The last lobby button sits at x 175, or at x 25 when a cross promo can show. This
			// check uses the bundle config loaded before DoNetworkUpdates replaces it.
			int xBtnOffset = 175;
			if(IsEligibleForCrossPromo())
			{
				xBtnOffset = 25;
			}
			
            btnInstance.transform.localPosition = new Vector3(xBtnOffset, 0, 0);
            btnInstance.OnClick += LastLobbyButton_OnClick;
        }

        // Setup the map scrollable area
        MapScroll.ContentLength = length - 330;
        MapScroll.Absolutes.y = length - 330;

        // Each background child is moved to the map's center and pushed back by z scaled by
        // length/2500. Its scale grows with distance: 25/2560 × (length + 2·tan(30°)·z). At length
        // 2500, a child at z 0 gets about 24.4, and one at z 100 gets about 25.5.
        float mapCenter = (length - 318) / 2;
        if (lobbyConfig == null || lobbyConfig.ScaleBackground)
        {
            for (int i = 0; i < MapBG.transform.GetChildCount(); i++)
            {
                Transform t = MapBG.transform.GetChild(i);
                float z = t.position.z;
                z *= length / 2500.0f;
                t.position = new Vector3(mapCenter, 0, z);

                // Scale the size of the images based on their distance from camera
                float scale = (25.0f / 2560.0f) * (length + 2 * Mathf.Tan(Mathf.PI / 6) * z);
                t.GetComponent<tk2dSprite>().scale = new Vector3(scale, scale, scale);
            }
        }

        // Checks to see if there's a lobby bg given in the config, then if there's one attached to lobbymanager
        // which is setup via the asset bundles.
        if (lobbyConfig != null && !string.IsNullOrEmpty(lobbyConfig.Filename))
        {
            MapBG.SetActive(false);
            if(LobbyBG != null)
            {
                GameObject instance = Instantiate(LobbyBG, Vector3.zero, Quaternion.identity) as GameObject;
                instance.transform.parent = MapBG.transform.parent;
            }
        }

        // Only the first high roller config drives the button. Its sprite changes to "highroller"
        // once the user holds that config's unlock key resource.
        HighRollerConfig highRollerConfig = UserManager.Instance.User.LastBundleConfig.HighRollerConfigs.FirstOrDefault();
        bool showHighRollerButton = highRollerConfig != null;
        HighRollerButton.gameObject.SetActive(showHighRollerButton);
        
        if (highRollerConfig != null && UserManager.Instance.User.Resources.ContainsKey(highRollerConfig.GetUnlockKey()))
        {
            HighRollerButton.GetComponentInChildren<tk2dSprite>().SetSprite("highroller");
        }
        
        foreach (MapCard card in Cards)
        {
            card.OnPlayClicked += CardPlayClicked;
        }

        NetworkIssuesDialog.OnClose += NetworkIssuesDialog_OnClose;
        PurchaseButton.OnClick += PurchaseButton_OnClick;
        CollectButton.OnClick += CollectButton_OnClick;
        WatchButton.OnClick += WatchButton_OnClick;
        HighRollerButton.OnClick += HighRollerButton_OnClick;
            
        // The balance and experience are set directly here, with no tween, so the lobby opens
        // showing the current values.
        Credits = UserManager.Instance.User.Credits;
        LevelUI.Exp = UserManager.Instance.User.Exp;

        StartCoroutine(BuildCollectionTimer());


        // The scene's PurchaseDialog replaces the inspector value. If none is found, its events
        // are not wired, and the purchase and sale handlers have no dialog to open.
        PurchaseDialog = FindObjectOfType(typeof(PurchaseDialog)) as PurchaseDialog;
        if (PurchaseDialog != null)
        {
            PurchaseDialog.OnPurchaseComplete += PurchaseDialog_OnPurchaseComplete;
            PurchaseDialog.OnClose += PurchaseDialog_OnClose;
            
            PurchaseDialog.ConsumeLeftoverItems();
        }

        UI.OnRewardRedeemed += UI_OnRewardRedeemed;
        UI.OnQuestCompleteDialogOpen += UI_OnQuestCompleteDialogOpen;
        UI.OnDialogBlockComplete += UI_OnDialogBlockComplete;

        RedeemedCreditsDialog.OnClose += RedeemedCreditsDialog_OnClose;
        WatchToEarnDialog.OnClose += WatchToEarnDialog_OnClose;
        LeaderboardButton.OnClick += LeaderboardButton_OnClick;
        
        AdManager.Instance.OnCreditsRedeemed += Ads_OnCreditsRedeemed;
        AdManager.Instance.OnSaleClicked += Ads_OnSaleClicked;
        OffersButton.OnClick += OffersButton_OnClick;

        AssetBundleManager.Instance.OnLoadError += Instance_OnLoadError;
        UserManager.Instance.CheckForCompleteQuests();
    }

    /// <summary>
    /// Enters the high roller machine if the user holds the unlock key resource, which
    /// HandleOnCreditsChanged adds once the balance reaches the config's credit amount. Otherwise
    /// it shows the credits needed.
    /// </summary>
    private void HighRollerButton_OnClick()
    {
        HighRollerConfig config = UserManager.Instance.User.LastBundleConfig.HighRollerConfigs.FirstOrDefault();   
        if (config == null)
        {
            throw new NotImplementedException("Missing High Roller config in Bundles.bytes in HighRoller Tab");
        }

        if (UserManager.Instance.User.Resources.ContainsKey(config.GetUnlockKey()))
        {
            BeginHighRollerTransition();
        }
        else
        {
            string message = string.Format("To unlock the high roller machine you will need {0} credits", config.CreditAmount);
            GenericTextDialog.Show(message, null);
        }
    }

    /// <summary>
    /// Places the transition prefab beside the map background and slides the map down 1500 units
    /// over four seconds. The slot scene loads after three seconds, so the slide is cut short by
    /// the scene change. Invoke finds the method by its name string, so renaming it breaks the
    /// transition without any error.
    /// </summary>
    private void BeginHighRollerTransition()
    {
        GameObject HighRollerTransitionPrefab = Resources.Load("HighRollerTransition") as GameObject;
        GameObject highRollerTransition = Instantiate(HighRollerTransitionPrefab) as GameObject;
        highRollerTransition.transform.parent = MapBG.transform.parent;

        Vector3 localPosition = MapContent.transform.localPosition;
        localPosition.y -= 1500;
        HOTween.To(MapContent.transform, 4f, new TweenParms().Prop("localPosition", localPosition));

        Invoke("EndHighRollerTransition", 3f);
    }

    /// <summary>
    /// Loads the first high roller config's Id as a local machine.
    /// </summary>
    private void EndHighRollerTransition()
    {
        HighRollerConfig config = UserManager.Instance.User.LastBundleConfig.HighRollerConfigs.FirstOrDefault();
        TransitionToSlot(config.Id, "Local");
    }

    /// <summary>
    /// Checks every high roller config against the user's current balance. A key missing from
    /// Resources is added with count 1 once credits reach its amount, and the button sprite is
    /// swapped. The unlock stays even if the balance drops later. For example, an amount of
    /// 1,000,000 unlocks when the balance moves to 1,000,050.
    /// </summary>
    private void HandleOnCreditsChanged(double oldValue, double newValue)
    {
        Debug.Log("Credits changed from " + oldValue + " to " + newValue);
        User user = UserManager.Instance.User;
        foreach(HighRollerConfig config in user.LastBundleConfig.HighRollerConfigs)
        {
            string key = config.GetUnlockKey();
            if (!user.Resources.ContainsKey(key) && user.Credits >= config.CreditAmount)
            {
                user.Resources.Add(key, new Resource() { Name = key, Count = 1 } );
                HighRollerButton.GetComponentInChildren<tk2dSprite>().SetSprite("highroller");
            }
        }
    }

    private void LeaderboardButton_OnClick()
    {
        LeaderboardManager.Instance.ShowLeaderboard(PlatformConstants.HIGHEST_WIN_LEADERBOARD_NAME);
    }

    /// <summary>
    /// Opens the purchase dialog with source "Sale" and starts the purchase of the given item right
    /// away.
    /// </summary>
    private void Ads_OnSaleClicked(string id)
    {
        PurchaseDialog.Open("Sale", true);
        PurchaseDialog.Purchase(id);
    }

    private void WatchToEarnDialog_OnClose()
    {
        ModalBG.SetActive(false);
    }

    /// <summary>
    /// The balance rolls up only after the redeemed credits dialog closes, not when the credits
    /// arrive.
    /// </summary>
    private void RedeemedCreditsDialog_OnClose()
    {
        ModalBG.SetActive(false);
        UpdateCredits(UserManager.Instance.User.Credits);
        SlotsAudioManager.Instance.Play(Resources.Load ("Audio/CreditsRollUp") as AudioClip);
    }

    private void WatchButton_OnClick()
    {
        WatchToEarnDialog.Open("lobby", true);
        ModalBG.gameObject.SetActive(true);
    }

    private void OffersButton_OnClick()
    {
        AdManager.Instance.ShowOfferWall();
        EarnButtonNotif.Trigger();
    }

    /// <summary>
    /// Only shows the amount. The balance refresh waits for RedeemedCreditsDialog_OnClose.
    /// </summary>
    private void Ads_OnCreditsRedeemed(float credits)
    {
        ModalBG.gameObject.SetActive(true);
        RedeemedCreditsDialog.Open(credits);
    }

    void UI_OnDialogBlockComplete()
    {
        ModalBG.SetActive(false);
    }

    void UI_OnQuestCompleteDialogOpen()
    {
        ModalBG.SetActive(true);
    }

    void FBViralDialog_OnCreditGrant()
    {
        UpdateCredits(UserManager.Instance.User.Credits);
    }

    void QuestDialog_OnClose()
    {
        ModalBG.SetActive(false);
        UserManager.Instance.CheckForCompletedAchievements();
    }

    void QuestButton_OnClick()
    {
        ModalBG.SetActive(true);
    }

    void FBViralDialog_OnClose()
    {
        ModalBG.SetActive(false);
    }

    void EarnButton_OnClick()
    {
        ModalBG.SetActive(true);
    }

    /// <summary>
    /// Refreshes both the balance and the experience bar from the user after a reward.
    /// </summary>
    void UI_OnRewardRedeemed(string msg)
    {
        UpdateCredits(UserManager.Instance.User.Credits);
        UpdateExp(UserManager.Instance.User.Exp);
    }

    void LastLobbyButton_OnClick()
    {
        // Can't go to the zeroth lobby
        if (UserManager.Instance.User.CurrentLobby <= 1)
            return;

        // Ignores clicks while a remote lobby is still loading, so only one LoadLobby runs at a
        // time.
        if (Loader != null)
            return;

        StartCoroutine(LoadLobby(UserManager.Instance.User.CurrentLobby - 1));
    }

    void NextLobbyButton_OnClick()
    {
        if (Loader != null)
            return;

        StartCoroutine(LoadLobby(UserManager.Instance.User.CurrentLobby + 1));
    }

    /// <summary>
    /// Prepares the background for the target lobby, then sets CurrentLobby and reloads the lobby
    /// scene, whose SetupUI reads both. LobbyBG is cleared first, so a lobby with no config or no
    /// local prefab gets no custom background. The load direction picks which button shows
    /// progress.
    /// </summary>
    IEnumerator LoadLobby(int lobbyIndex)
    {
		LobbyConfig lobbyConfig = UserManager.Instance.User.LastBundleConfig.GetLobbyConfig(lobbyIndex);
        bool isLoadingNextLobby = lobbyIndex > UserManager.Instance.User.CurrentLobby;

        LobbyBG = null;
		if (lobbyConfig != null)
		{
			if (lobbyConfig.IsRemote)
			{
				Loader = new LobbyLoader(lobbyConfig);
				Debug.Log("Attempting to load remote lobby from: " + Loader.GetAssetUrl());
				// The progress bar shows only when the remote bundle is not cached yet.
				if (!Loader.IsCached())
				{
					ShowLoadingBar(isLoadingNextLobby);
				}
				
				yield return StartCoroutine(Loader.Load());
				LobbyBG = Loader.LobbyBG;
				// Clearing Loader stops Update from copying progress and lets the lobby buttons
				// react to clicks again.
				Loader = null;
				HideLoadingBar();
			}
			else
			{
				string lobbyBgPath = lobbyConfig.Filename;

				if (lobbyBgPath.EndsWith(".unity3d"))
				{
					// Strips the 8-character ".unity3d" suffix, because Resources.Load takes a
					// path without an extension. For example, "Lobbies/Forest.unity3d" becomes
					// "Lobbies/Forest".
					lobbyBgPath = lobbyBgPath.Substring(0, lobbyBgPath.Length-8);
				}

				Debug.Log("Attempting to load local lobby from: " + lobbyBgPath);
				GameObject backgroundPrefab = (GameObject) Resources.Load(lobbyBgPath);
				if (backgroundPrefab != null)
				{
					LobbyBG = backgroundPrefab;
				}
			}
		}

        UserManager.Instance.User.CurrentLobby = lobbyIndex;
        Application.LoadLevelAsync("Lobby1");
    }

    /// <summary>
    /// Shows the progress bar on the next lobby button when loading forward, or on the last lobby
    /// button otherwise. If that button does not exist, nothing happens.
    /// </summary>
    void ShowLoadingBar(bool isLoadingNextLobby)
    {
        tk2dUIItem targetButton = LastButtonInstance;

        if (isLoadingNextLobby)
        {
            targetButton = NextButtonInstance;
        }

        if (targetButton == null)
        {
            return;
        }

        Transform progressBar = targetButton.transform.FindChildIncludingDeactivated("ProgressBar");
        if (progressBar == null)
        {
            Debug.Log("Couldnt find \"ProgressBar\" child in the next or last buttons");
            return;
        }
        progressBar.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the "ProgressBar" child on both lobby buttons, whichever one ShowLoadingBar turned on.
    /// </summary>
    void HideLoadingBar()
    {
        List<tk2dUIItem> targets = new List<tk2dUIItem>();
        if (NextButtonInstance != null)
        {
            targets.Add(NextButtonInstance);
        }

        if (LastButtonInstance != null)
        {
            targets.Add(LastButtonInstance);
        }

        Transform progressBar = null;
        foreach (tk2dUIItem targetButton in targets)
        {
            progressBar = targetButton.transform.FindChild("ProgressBar");
            if (progressBar != null)
            {
                progressBar.gameObject.SetActive(false);
            }
        }
    }

    void NetworkIssuesDialog_OnClose()
    {
        NetworkIssuesDialog.gameObject.SetActive(false);
        ModalBG.SetActive(false);
    }

    /// <summary>
    /// Runs the four-hour bonus cooldown from LastCollection. Every second it shows the time left
    /// on the collect button, or on the watch button when watch-to-earn is allowed and a
    /// full-screen ad is ready. For example, a collection 1h 0m 30s ago shows "2:59:30". When the
    /// cooldown ends, the collect button starts bouncing and switches to its collect sprite.
    /// </summary>
    IEnumerator BuildCollectionTimer()
    {
        CollectButton.GetComponentInChildren<tk2dSprite>().SetSprite("button_bonus_disabled");
        
        // A restart during the bounce kills the loop and puts the button back at its rest scale
        // and position, so the new countdown starts from a still button.
        if(CollectionButtonLoop != null)
        {
            CollectionButtonLoop.Kill();
            CollectionButtonLoop = null;
            CollectButton.transform.localScale = new Vector3(1,1,1);
            CollectButton.transform.localPosition = new Vector3(5.443512f,-6.63501f,0f);
        }

        while (DateTime.Now - UserManager.Instance.User.LastCollection < TimeSpan.FromHours(4))
        {
            TimeSpan remaining = TimeSpan.FromHours(4) - (DateTime.Now - UserManager.Instance.User.LastCollection);
            bool ShowWatchButton = AdManager.Instance.EligableForWatchToEarn() && AdManager.Instance.HasFullScreenAdReady;
            if(ShowWatchButton)
            {
                WatchButton.gameObject.SetActive(true);
                CollectButton.gameObject.SetActive(false);
                WatchButton.GetComponentInChildren<tk2dTextMesh>().text = string.Format("{0}:{1:00}:{2:00}", remaining.Hours, remaining.Minutes, remaining.Seconds);
                WatchButton.GetComponentInChildren<tk2dTextMesh>().Commit();
            }
            else
            {
                WatchButton.gameObject.SetActive(false);
                CollectButton.gameObject.SetActive(true);
                CollectButton.GetComponentInChildren<tk2dTextMesh>().text = string.Format("{0}:{1:00}:{2:00}", remaining.Hours, remaining.Minutes, remaining.Seconds);
                CollectButton.GetComponentInChildren<tk2dTextMesh>().Commit();
            }

            yield return new WaitForSeconds(1f);
        }

        WatchButton.gameObject.SetActive(false);
        CollectButton.gameObject.SetActive(true);

        // Loops forever: up 15 units in 0.3 s, down 15 in 0.5 s, then a one-second pause. The true
        // flag makes each move relative to where the button is.
        CollectionButtonLoop = new Sequence(new SequenceParms().Loops(-1));
        CollectionButtonLoop.Append(HOTween.To(CollectButton.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, 15, 0), true).Ease(EaseType.EaseOutQuad)));
        CollectionButtonLoop.Append(HOTween.To(CollectButton.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, -15, 0), true).Ease(EaseType.EaseOutBounce)));
        CollectionButtonLoop.AppendInterval(1.0f);
        CollectionButtonLoop.Play();

        // hacky way to work around a limitation in the tk2d Text mesh component.
        // it can't handle changing the z value of an empty string after startup
        CollectButton.GetComponentInChildren<tk2dTextMesh>().text = string.Empty;     
        CollectButton.GetComponentInChildren<tk2dTextMesh>().Commit();
        CollectButton.GetComponentInChildren<tk2dSprite>().SetSprite("button_bonus_collect");
        yield return null;
    }

    /// <summary>
    /// Detaches the handlers SetupUI attached to the purchase dialog, the UI and its dialogs,
    /// AdManager and AssetBundleManager, so those objects stop calling into this lobby.
    /// </summary>
    void OnDisable()
    {
        PurchaseDialog.OnPurchaseComplete -= PurchaseDialog_OnPurchaseComplete;
        PurchaseDialog.OnClose -= PurchaseDialog_OnClose;
        UI.OnQuestCompleteDialogOpen -= UI_OnQuestCompleteDialogOpen;
        UI.OnDialogBlockComplete -= UI_OnDialogBlockComplete;
        RedeemedCreditsDialog.OnClose -= RedeemedCreditsDialog_OnClose;
        WatchToEarnDialog.OnClose -= WatchToEarnDialog_OnClose;

        UI.OnRewardRedeemed -= UI_OnRewardRedeemed;

        AdManager.Instance.OnCreditsRedeemed -= Ads_OnCreditsRedeemed;
        AdManager.Instance.OnSaleClicked -= Ads_OnSaleClicked;
        
        RedeemedCreditsDialog.OnClose -= RedeemedCreditsDialog_OnClose;
        AssetBundleManager.Instance.OnLoadError -= Instance_OnLoadError;
    }

    void PurchaseDialog_OnClose(object sender, EventArgs e)
    {
        ModalBG.SetActive(false);
    }

    void PurchaseDialog_OnPurchaseComplete(object sender, EventArgs e)
    {
        UpdateCredits(UserManager.Instance.User.Credits);
    }

    /// <summary>
    /// Pays out only once more than four hours have passed. It then saves and restarts the
    /// countdown. The balance update waits one second so the coin burst and fly-up text lead.
    /// </summary>
    void CollectButton_OnClick()
    {
        if (DateTime.Now - UserManager.Instance.User.LastCollection > TimeSpan.FromHours(4))
        {
            Resource bonus = UserManager.Instance.User.CollectBonus();
            UserManager.Instance.Save(true);

            StartCoroutine(DelayedCreditUpdate(UserManager.Instance.User.Credits));
            StartCoroutine(BuildCollectionTimer());

            if(bonus != null)
            {
                SlotsAudioManager.Instance.Play( Resources.Load ("Audio/CreditsRollUp") as AudioClip);
                UserManager.Instance.User.Stats.TrackInflow("dailyBonus", bonus.Count);

                StatsManager.Instance.LogEvent("collectDailyBonus", new Dictionary<string, object>{ 
                    { "playerLevel", UserManager.Instance.User.Level.LevelNum.ToString() }, 
                    { "credits", bonus.Count.ToString()} }, false, 0L, true );

                CoinEmitter.Emit(60, 3.0f, Rect.MinMaxRect(-50, 100, 50, 40));
                FlyupText Flyup = Instantiate(FlyupTextPrefab, Vector3.zero, Quaternion.identity) as FlyupText;
                Flyup.Fire("+" + bonus.Count + " Credits", new Vector3(240.0954f, -164.8704f, 412f));

                // The balance minus the bonus is the balance before collecting. For example, 1,200
                // after a 1,000 bonus was 200; with a threshold of 500, win points are granted.
                if (UserManager.Instance.User.Credits - bonus.Count < UserManager.Instance.User.Level.LowBalanceThreshold0)
                {
                    UserManager.Instance.User.GrantWinPoints(UserManager.Instance.User.Level.WinPointsOnCollect);
                }
                
                IncentiveManager.Instance.FlushAndCreateDailyBonusIncentive();
                UserManager.Instance.SetQuestResource("Daily_Bonus_Collected", 1, true);
                // Invoke finds PostCollectionVideo by its name string three seconds after the
                // payout.
                Invoke("PostCollectionVideo", 3.0f);
            }
        }
    }

    /// <summary>
    /// Offers the watch-to-earn dialog after a collection, but only when the user qualifies and a
    /// full-screen ad is ready.
    /// </summary>
    public void PostCollectionVideo()
    {
        if (AdManager.Instance.EligableForWatchToEarn() && AdManager.Instance.HasFullScreenAdReady)
        {
            WatchToEarnDialog.Open("afterCollect", false);
            ModalBG.SetActive(true);
        }
    }

    /// <summary>
    /// Waits one second, then rolls the balance up to the user's current credits.
    /// </summary>
    IEnumerator DelayedCreditUpdate(double Credits)
    {
        yield return new WaitForSeconds(1.0f);
        UpdateCredits(UserManager.Instance.User.Credits);
    }

    void PurchaseButton_OnClick()
    {
        PurchaseDialog.Open("lobby", false);
        ModalBG.SetActive(true);
    }

    /// <summary>
    /// Local machines load right away. A remote machine first reports any earlier failed promoted
    /// download, clearing the flag and the card's bar, so the next click tries again. After that it
    /// loads the machine if it is already downloaded, or moves it to the front of the download
    /// queue and lets the card wait for it.
    /// </summary>
    void CardPlayClicked(object sender, MachineClickedEvent e)
    {
        Debug.Log(e.MachineName + " " + e.LoadType);
        if (e.LoadType == "Remote")
        {
            if (AssetBundleManager.Instance.PromotedDownloadFailure)
            {
                NetworkIssuesDialog.gameObject.SetActive(true);
                ModalBG.SetActive(true);
                AssetBundleManager.Instance.PromotedDownloadFailure = false;
                (sender as MapCard).ClearDownloadBar();
                return;
            }

            if (AssetBundleManager.Instance.IsMachineLoaded(e.MachineName))
            {
                TransitionToSlot(e.MachineName, e.LoadType);
                return;
            }

            AssetBundleManager.Instance.PromoteDownload(e.MachineName);
            StartCoroutine((sender as MapCard).AwaitDownload());
            return;
        }

        TransitionToSlot(e.MachineName, e.LoadType);
    }

    /// <summary>
    /// Clears the failure flag along with showing the dialog, so CardPlayClicked does not report
    /// the same failure a second time.
    /// </summary>
    void Instance_OnLoadError()
    {
        NetworkIssuesDialog.gameObject.SetActive(true);
        ModalBG.SetActive(true);
        AssetBundleManager.Instance.PromotedDownloadFailure = false;
    }

    /// <summary>
    /// Logs the choice and writes the machine name and load type into LoadTarget. The "Slot" scene
    /// then loads and reads them.
    /// </summary>
    public void TransitionToSlot(string name, string type) {
        StatsManager.Instance.LogEvent("selectMachine", new Dictionary<string, object>{{"machine", name}});
        
        Debug.Log("TRANSITIONING TO " +name);
        LoadTarget.MachineName = name;
        LoadTarget.LoadType = type;
        Application.LoadLevel("Slot");
    }

    public void UpdateExp(double value, bool instant = false)
    {
        LevelUI.Exp = value;
    }
    
    /// <summary>
    /// A lower value, or an instant update, sets the balance at once. A higher value counts up over
    /// five seconds through the "Credits" property, which HOTween finds by name. For example, 1,000
    /// to 1,500 counts up, and 1,000 to 800 jumps.
    /// </summary>
    public void UpdateCredits(double value, bool instant = false)
    {
        if (value < Credits || instant)
        {
            Credits = value;
        }
        else
        {
            CreditTween = HOTween.To(this, 5f, new TweenParms().Prop("Credits", new PlugDouble(value)));
        }
    }
    
    /// <summary>
    /// Each set, including every tween step, rewrites the text with thousands separators and two
    /// decimals. For example, 1234567.5 shows as "1,234,567.50" and 0 as "0.00".
    /// </summary>
    public double Credits {
        get {
            return credits;
        }
        set {
            credits = value;
            CreditsText.text = string.Format("{0:#,###0.00}",credits);
            CreditsText.Commit();
        }
    }

    void OnApplicationQuit()
    {
        Debug.Log("Lobby Session End Quit");
        StatsManager.Instance.SessionEnd();
    }

    /// <summary>
    /// Pausing ends the stats session. Resuming clears the stored notification id, checks
    /// incentives again so any that came due while away pay out, and starts a new session.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus)
        {
            Debug.Log("Lobby Session End Pause");
            StatsManager.Instance.SessionEnd();
        }
        else
        {
            Debug.Log("Lobby Session Start Pause");
            Debug.Log("NOTIF ID: " + ELANManager.GetNotifID());
            
            ELANManager.ClearNotifID();
            CheckIncentives();
            StatsManager.Instance.SessionStart();
        }
    }

    /// <summary>
    /// Asks AdManager to redeem points every 30 seconds for as long as this component runs its
    /// coroutines.
    /// </summary>
    IEnumerator AdRedeemScan()
    {
        while (true)
        {
            AdManager.Instance.RedeemPoints();
            yield return new WaitForSeconds(30.0f);
        }
    }

}
