// The scenes and prefabs that the Unity editor would hold, built as objects with the fields a scene sets.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Binds each of the four scene names to the method that builds it. Program calls this before
    /// its first LoadScene, so every name that the scene command takes must be registered here.
    /// </summary>
    public static void Register()
    {
        Player.RegisterScene("CardTest", CardTest);
        Player.RegisterScene("LobbyLoader", LobbyLoader);
        Player.RegisterScene("Lobby1", Lobby1);
        Player.RegisterScene("Slot", Slot);
    }

    /// <summary>
    /// Every object in the scenes is made here. The parent is set before SetActive, and a null
    /// parent leaves the object at the root. Passing active as false builds the object hidden.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each component gets a GameObject of its own, named by name. Where parts must share one
    /// object, as with the MapCard's sprite or a card's tk2dSprite, the code calls AddComponent on
    /// the returned component's gameObject instead.
    /// </summary>
    private static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    private static tk2dSprite Sprite(string name, Transform parent, string sprite)
    {
        tk2dSprite s = Add<tk2dSprite>(name, parent);
        s.SetSprite(sprite);
        return s;
    }

    /// <summary>
    /// The text starts empty unless given. Commit is not called here; LobbyLoader calls it itself
    /// on its Loading text.
    /// </summary>
    private static tk2dTextMesh Text(string name, Transform parent, string text = "")
    {
        tk2dTextMesh t = Add<tk2dTextMesh>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// A button: a tk2dUIItem with its sprite and, when given, a label.
    /// </summary>
    private static tk2dUIItem Button(string name, Transform parent, string sprite, string label = null, bool active = true)
    {
        // The active flag applies to the tk2dUIItem's object. The sprite and label are its
        // children, named after the button: "SpinButton" gets "SpinButtonSprite".
        tk2dUIItem button = Add<tk2dUIItem>(name, parent, active);
        Sprite(name + "Sprite", button.transform, sprite);
        // A null label makes no text child, but an empty string still makes one. CollectButton and
        // WatchButton in Lobby1 each get an empty label object this way.
        if (label != null)
        {
            Text(name + "Label", button.transform, label);
        }
        return button;
    }

    /// <summary>
    /// The store with a button for each package, and the dialogs of the ad network's credits.
    /// </summary>
    private static void Store(UILogic ui, Transform parent)
    {
        // The store's root is active under parent, while its Panel starts hidden. The buy buttons,
        // close button and status text all sit under the Panel.
        PurchaseDialog store = Add<PurchaseDialog>("Store", parent);
        store.Panel = Make("PurchaseDialog", store.transform, false);
        // Makes one button per PurchasePackages entry, in list order. Each is named by its
        // ProductName and labelled with its amount: Amount 5000 gives "5000 credits".
        store.BuyButtons = PlatformConstants.PurchasePackages.ConvertAll(p => Button(p.ProductName, store.Panel.transform, "package", p.Amount + " credits")).ToArray();
        store.CloseButton = Button("PurchaseClose", store.Panel.transform, "button_close");
        store.StatusText = Text("PurchaseStatus", store.Panel.transform);
        ui.PurchaseDialog = store;
        // Only the store goes under parent; the redeemed-credits and watch-to-earn dialogs always
        // hang, hidden, under ui.transform. Lobby1 passes the lobby root while Machine passes
        // ui.transform, so only in the lobby do the two places differ.
        ui.RedeemedCreditsDialog = Add<RedeemedCreditsDialog>("RedeemedCreditsDialog", ui.transform, false);
        ui.RedeemedCreditsDialog.Text = Text("RedeemedText", ui.RedeemedCreditsDialog.transform);
        ui.RedeemedCreditsDialog.OKButton = Button("RedeemedOK", ui.RedeemedCreditsDialog.transform, "button_ok");
        ui.WatchToEarnDialog = Add<WatchToEarnDialog>("WatchToEarnDialog", ui.transform, false);
        ui.WatchToEarnDialog.Text = Text("WatchText", ui.WatchToEarnDialog.transform);
        ui.WatchToEarnDialog.WatchButton = Button("WatchVideo", ui.WatchToEarnDialog.transform, "button_watch");
        ui.WatchToEarnDialog.CloseButton = Button("WatchClose", ui.WatchToEarnDialog.transform, "button_close");
    }

    /// <summary>
    /// Registers the component's whole GameObject under the object's name, which Add or Button set.
    /// It returns the component, so the call can wrap an Add or a Button inline.
    /// </summary>
    private static T Prefab<T>(T component) where T : Component
    {
        Player.RegisterPrefab(component.name, component.gameObject);
        return component;
    }

    private static void CardTest()
    {
        // Built without the helpers: the PlayingCard, its tk2dSprite and the CardTest component
        // all share this one object, and CardTest is handed the card.
        GameObject go = new GameObject("Card");
        PlayingCard card = go.AddComponent<PlayingCard>();
        card.Sprite = go.AddComponent<tk2dSprite>();
        card.FaceSprite = "card_ace_spades";
        card.BackSprite = "card_back";
        go.AddComponent<CardTest>().Card = card;
    }

    private static void LobbyLoader()
    {
        PreLobbyLogic logic = Add<PreLobbyLogic>("PreLobby");
        // The three names match the machines that Slot registers under Machines/. The collection
        // is made from a 1x1 texture with empty Rect and Vector2 arrays.
        logic.LobbyCards = tk2dSpriteCollectionData.CreateFromTexture(new Texture2D(1, 1), tk2dSpriteCollectionSize.Default(),
            new string[] { "GoldRush", "PharaohsTomb", "LuckySevens" }, new Rect[0], new Vector2[0]);
        Text("Loading", null, "Loading...").Commit();
        // The two transition prefabs are registered only when Resources.Load finds nothing named
        // HighRollerTransition.
        if (Resources.Load("HighRollerTransition") == null)
        {
            Prefab(Sprite("HighRollerTransition", null, "highroller_transition"));
            Prefab(Sprite("Lobby2BG", null, "lobby2_background"));
        }
    }

    private static void Lobby1()
    {
        // The lobby's UILogic holds the camera and, through Store, the purchase, redeemed-credits
        // and watch-to-earn dialogs. It is separate from the UILogic that Machine builds for each
        // machine.
        UILogic ui = Add<UILogic>("UI");
        ui.Camera = Add<Camera>("UICamera", ui.transform);

        LobbyLogic lobby = Add<LobbyLogic>("Lobby");
        Transform root = lobby.transform;
        // Store must run first, because the next line copies ui.PurchaseDialog, which Store sets,
        // onto the lobby.
        Store(ui, root);
        lobby.PurchaseDialog = ui.PurchaseDialog;
        lobby.LevelUI = Add<LobbyLevelUI>("LevelUI", root);
        lobby.LevelUI.LevelText = Text("Level", lobby.LevelUI.transform);
        lobby.LevelUI.ExpText = Text("Exp", lobby.LevelUI.transform);
        lobby.CreditsText = Text("Credits", root);
        lobby.Cards = new List<MapCard>();

        // In the MapCard prefab, the UI item and sprite sit on the card's own object, the header
        // and description are children, and the download bar starts hidden.
        MapCard card = Prefab(Add<MapCard>("MapCard"));
        card.gameObject.AddComponent<tk2dUIItem>();
        card.gameObject.AddComponent<tk2dSprite>().SetSprite("map_card");
        card.HeaderSprite = Sprite("Header", card.transform, "card_header");
        card.DescriptionText = Text("Description", card.transform);
        card.DownloadBar = Add<tk2dUIProgressBar>("DownloadBar", card.transform, false);
        lobby.MapCardPrefab = card;
        // MapDot is registered first, and its sprite is then added to that same registered object.
        lobby.MapDotPrefab = Prefab(Add<MapDot>("MapDot"));
        lobby.MapDotPrefab.gameObject.AddComponent<tk2dSprite>().SetSprite("map_dot");
        // The next-lobby and last-lobby buttons are registered prefabs at the root, not under the
        // lobby. Each gets a hidden child named ProgressBar.
        lobby.NextLobbyButton = Prefab(Button("NextLobbyButton", null, "button_next_lobby"));
        Add<tk2dUIProgressBar>("ProgressBar", lobby.NextLobbyButton.transform, false);
        lobby.LastLobbyButton = Prefab(Button("LastLobbyButton", null, "button_last_lobby"));
        Add<tk2dUIProgressBar>("ProgressBar", lobby.LastLobbyButton.transform, false);
        // The FlyupText's tk2dTextMesh sits on the prefab's own object.
        lobby.FlyupTextPrefab = Prefab(Add<FlyupText>("FlyupText"));
        lobby.FlyupTextPrefab.Text = lobby.FlyupTextPrefab.gameObject.AddComponent<tk2dTextMesh>();

        lobby.MapContent = Make("MapContent", root);
        lobby.MapBG = Make("MapBG", root);
        // Places three backgrounds, map_bg_0 to map_bg_2, under MapBG at z 0, 500 and 1000.
        for (int i = 0; i < 3; i++)
        {
            Sprite("MapBG" + i, lobby.MapBG.transform, "map_bg_" + i).transform.position = new Vector3(0f, 0f, 500f * i);
        }
        MovingBarrel barrel = Add<MovingBarrel>("Barrel", lobby.MapBG.transform);
        barrel.gameObject.AddComponent<tk2dSprite>().SetSprite("barrel");
        barrel.Moving = true;
        barrel.LeftDirection = true;
        lobby.MapScroll = Add<tk2dUIScrollableArea>("MapScroll", root);
        // The cross-promotion item starts hidden, with a sprite that has no sprite name set.
        lobby.CrossPromoSprite = Add<tk2dUIItem>("CrossPromo", root, false);
        lobby.CrossPromoSprite.gameObject.AddComponent<tk2dSprite>();

        lobby.PurchaseButton = Button("PurchaseButton", root, "button_purchase");
        // CollectButton starts with the disabled bonus sprite and an empty label; WatchButton
        // starts hidden.
        lobby.CollectButton = Button("CollectButton", root, "button_bonus_disabled", "");
        lobby.WatchButton = Button("WatchButton", root, "button_watch", "", false);
        lobby.HighRollerButton = Button("HighRollerButton", root, "highroller_locked");
        lobby.OffersButton = Button("OffersButton", root, "button_offers");
        // The notification jewel is a hidden child of OffersButton, with its own sprite child.
        lobby.EarnButtonNotif = Add<NotifJewel>("EarnNotif", lobby.OffersButton.transform, false);
        Sprite("EarnNotifSprite", lobby.EarnButtonNotif.transform, "notif_jewel");
        lobby.LeaderboardButton = Button("LeaderboardButton", root, "button_leaderboard");
        lobby.Music = Add<AudioSource>("Music", root);
        // LoadTarget is made at the root, not under the lobby.
        lobby.LoadTarget = Add<LoadTarget>("LoadTarget");

        lobby.ModalBG = Make("ModalBG", root, false);
        lobby.CoinEmitter = Add<DooberEmitter>("CoinEmitter", root);
        // The Coin sprite is registered as a prefab, and its object becomes DooberPrefab.
        // DooberEmitter.Emit instantiates copies of it at random points in its area.
        lobby.CoinEmitter.DooberPrefab = Prefab(Add<tk2dSprite>("Coin")).gameObject;
        lobby.NetworkIssuesDialog = Add<NetworkIssuesDialog>("NetworkIssuesDialog", root, false);
        lobby.NetworkIssuesDialog.CloseButton = Button("NetworkIssuesOK", lobby.NetworkIssuesDialog.transform, "button_ok");
        // The network-issues text is fixed here and kept in no field.
        Text("NetworkIssuesText", lobby.NetworkIssuesDialog.transform, "Network issues: the machine could not be downloaded.");
        lobby.GenericTextDialog = Add<GenericTextDialog>("GenericTextDialog", root, false);
        lobby.GenericTextDialog.Text = Text("GenericText", lobby.GenericTextDialog.transform);
        lobby.GenericTextDialog.CloseButton = Button("GenericTextOK", lobby.GenericTextDialog.transform, "button_ok");
        lobby.ModNotif = Add<UserModNotif>("UserModNotif", root, false);
        lobby.ModNotif.Text = Text("UserModText", lobby.ModNotif.transform);
        lobby.ModNotif.CloseButton = Button("UserModOK", lobby.ModNotif.transform, "button_ok");
    }

    private static void Slot()
    {
        // Symbol, effect, flyup and machine prefabs are registered only when Resources.Load finds
        // no ChineseGardenMachine. The SlotLoader and DoubleOrNothing prefab below are built on
        // every load.
        if (Resources.Load("ChineseGardenMachine") == null)
        {
            // This one symbol prefab, with its sprite and value text, is shared by both slot views
            // of every machine.
            SymbolView symbol = Prefab(Add<SymbolView>("Symbol"));
            symbol.Sprite = symbol.gameObject.AddComponent<tk2dSprite>();
            symbol.ValueText = Text("SymbolValue", symbol.transform);
            SymbolBGEffect effect = Prefab(Add<SymbolBGEffect>("Effect", null, false));
            // The static flyup must be set before any Machine call, because Board reads it as each
            // ball's FlyupTextPrefab.
            flyup = Prefab(Add<FlyupText>("BallFlyup"));
            flyup.Text = flyup.gameObject.AddComponent<tk2dTextMesh>();
            effect.gameObject.AddComponent<tk2dSprite>();
            effect.Animation = effect.gameObject.AddComponent<tk2dSpriteAnimator>();
            foreach (string name in new string[] { "GoldRush", "PharaohsTomb", "LuckySevens" })
            {
                // Registers names such as "Machines/GoldRush/GoldRushMachine". Each call builds a
                // fresh machine, but all of them share the same symbol and effect prefabs.
                Player.RegisterPrefab("Machines/" + name + "/" + name + "Machine", Machine(name, symbol, effect));
            }
            // ChineseGarden is registered under the bare name that the guard above checks.
            Player.RegisterPrefab("ChineseGardenMachine", Machine("ChineseGarden", symbol, effect));
        }
        SlotLoader loader = Add<SlotLoader>("SlotLoader");
        loader.Progress = Add<tk2dUIProgressBar>("LoadProgress", loader.transform);
        loader.LoadCam = Add<Camera>("LoadCamera", loader.transform);
        // The DoubleOrNothing prefab is registered on every load, unlike the prefabs in the guard.
        // Its ScreenType matches the name of one of BGManager's screen methods, as the slot and
        // bonus screen types do.
        DoubleOrNothingView doubleView = Prefab(Add<DoubleOrNothingView>("DoubleOrNothing"));
        doubleView.ScreenType = "DoubleOrNothing";
        doubleView.DealerCard = Card("DealerCard", doubleView.transform);
        // With the dealer's card, DoubleOrNothingView.Reset deals Cards.Length + 1 = 4 ranks, with
        // the dealer's at index 0.
        doubleView.Cards = new PlayingCard[] { Card("Card1", doubleView.transform), Card("Card2", doubleView.transform), Card("Card3", doubleView.transform) };
        doubleView.ResultText = Text("DoubleResult", doubleView.transform);
        loader.DoubleOrNothingPrefab = doubleView;
        // Reel is a bare GameObject, so it goes to RegisterPrefab directly; Prefab takes only a
        // component.
        loader.ReelPrefab = Make("Reel");
        Player.RegisterPrefab("Reel", loader.ReelPrefab);
        loader.HelpPrefab = Prefab(Add<HelpDialog>("HelpDialog"));
        loader.HelpPrefab.PlayButton = Button("HelpPlay", loader.HelpPrefab.transform, "button_play");
        Text("HelpText", loader.HelpPrefab.transform, "Line up three or more symbols from the left on a payline to win.");
    }

    /// <summary>
    /// Carries the flyup prefab from Slot to Board; it holds whichever BallFlyup prefab Slot made
    /// last.
    /// </summary>
    private static FlyupText flyup;

    /// <summary>
    /// The card shows its back, and its face sprite is left unset; DoubleOrNothingView.Reset sets
    /// the face from the dealt rank. The tk2dUIItem is required, because DoubleOrNothingView.Awake
    /// gets it from each player card to hook up Pick.
    /// </summary>
    private static PlayingCard Card(string name, Transform parent)
    {
        PlayingCard card = Add<PlayingCard>(name, parent);
        card.Sprite = card.gameObject.AddComponent<tk2dSprite>();
        card.BackSprite = "card_back";
        card.gameObject.AddComponent<tk2dUIItem>();
        return card;
    }

    /// <summary>
    /// The pachinko board: balls over pegs over buckets with their prizes.
    /// </summary>
    private static void Board(PachinkoBonusView bonus)
    {
        Transform board = bonus.transform;
        // Each of the three passes adds one ball, one peg and one bucket to the bonus view's own
        // object.
        bonus.Balls = new PachinkoBall[3];
        for (int i = 0; i < 3; i++)
        {
            PachinkoBall ball = Add<PachinkoBall>("Ball" + (i + 1), board);
            ball.gameObject.AddComponent<tk2dSprite>();
            ball.gameObject.AddComponent<PachinkoHitSound>();
            ball.FlyupTextPrefab = flyup;
            bonus.Balls[i] = ball;
            // The peg's sprite object gets PachinkoPeg and, like each ball, a PachinkoHitSound.
            Sprite("Peg" + (i + 1), board, "pachinko_peg").gameObject.AddComponent<PachinkoPeg>().gameObject.AddComponent<PachinkoHitSound>();
            // The prize is 100 × (i+1)²: 100, 400 and 900, so the buckets are named "Bucket100",
            // "Bucket400" and "Bucket900".
            double prize = 100 * (i + 1) * (i + 1);
            PachinkoBucketArea bucket = Sprite("Bucket" + prize, board, "pachinko_bucket").gameObject.AddComponent<PachinkoBucketArea>();
            bucket.Prize = prize;
            // Each bucket carries a Collider2D set as a trigger.
            bucket.gameObject.AddComponent<Collider2D>().isTrigger = true;
        }
        bonus.PrizeText = Text("BonusPrize", board);
    }

    /// <summary>
    /// A machine as the editor holds it: GameLogic with its screens, the background and the HUD.
    /// </summary>
    private static GameObject Machine(string name, SymbolView symbol, SymbolBGEffect effect)
    {
        GameObject machine = Make(name + "Machine");
        GameLogic logic = Add<GameLogic>("GameLogic", machine.transform);
        // Both slot views share the symbol and effect prefabs and the machine name. Only the
        // free-spin view has FreeSpins set and the ScreenType "FreeSpin".
        SlotMachineView main = Add<SlotMachineView>("MainSlot", machine.transform);
        main.MachineName = name;
        main.ScreenType = "Slot";
        main.SymbolViewPrefab = symbol;
        main.EffectPrefab = effect;
        SlotMachineView free = Add<SlotMachineView>("FreeSpinSlot", machine.transform);
        free.SymbolViewPrefab = symbol;
        free.EffectPrefab = effect;
        free.MachineName = name;
        free.ScreenType = "FreeSpin";
        free.FreeSpins = true;
        PachinkoBonusView bonus = Add<PachinkoBonusView>("Bonus", machine.transform);
        bonus.ScreenType = "Bonus";
        Board(bonus);
        // The pick dialog starts hidden with three pick buttons. It points at the bonus view, and
        // both slot views use it as their BonusDialog.
        PickRewardTransitionDialog pick = Add<PickRewardTransitionDialog>("PickRewardDialog", machine.transform, false);
        pick.Bonus = bonus;
        pick.Picks = new tk2dUIItem[] { Button("Pick1", pick.transform, "pick"), Button("Pick2", pick.transform, "pick"), Button("Pick3", pick.transform, "pick") };
        main.BonusDialog = pick;
        free.BonusDialog = pick;
        logic.MainSlot = main;
        logic.FreeSpinSlot = free;
        logic.Bonus = bonus;
        logic.Screens = new ScreenBehavior[] { main, free, bonus, null };
        logic.LargeNotifPosition = 120f;
        // BGManager's sprite and AudioSource share its object. Its Start sets the music volume
        // from Music, so Music is assigned here while the machine is built.
        logic.Background = Add<BGManager>("Background", machine.transform);
        logic.Background.Background = logic.Background.gameObject.AddComponent<tk2dSprite>();
        logic.Background.Music = logic.Background.gameObject.AddComponent<AudioSource>();

        // Each machine has its own UILogic with a UI camera and a flip camera. Its HUD holds the
        // texts and buttons below.
        UILogic ui = Add<UILogic>("UI", machine.transform);
        ui.Camera = Add<Camera>("UICamera", ui.transform);
        ui.FlipCamera = Add<Camera>("FlipCamera", ui.transform);
        ui.Hud = Make("Hud", ui.transform);
        Transform hud = ui.Hud.transform;
        ui.CreditsText = Text("Credits", hud);
        ui.WinText = Text("Win", hud);
        ui.BetText = Text("Bet", hud);
        ui.ExpText = Text("Exp", hud);
        ui.NotifText = Text("Notif", hud);
        // These three text meshes are added directly, hidden and with no text, instead of through
        // Text.
        ui.LargeNotifText = Add<tk2dTextMesh>("LargeNotif", hud, false);
        ui.BetReminderText = Add<tk2dTextMesh>("BetReminder", hud, false);
        ui.BigWinText = Add<tk2dTextMesh>("BigWin", hud, false);
        ui.SpinButton = Button("SpinButton", hud, "slotmachine_button_spin");
        ui.BetUpButton = Button("BetUpButton", hud, "button_bet_up");
        ui.BetDownButton = Button("BetDownButton", hud, "button_bet_down");
        ui.MenuButton = Button("MenuButton", hud, "button_menu");
        ui.QuestsButton = Button("QuestsButton", hud, "button_quests");
        ui.LevelUI = Add<LevelUI>("LevelUI", hud);
        ui.LevelUI.Diamonds = Make("Diamonds", ui.LevelUI.transform).transform;
        // The menu dialog starts hidden and holds the lobby, sound, help and close buttons.
        ui.MenuDialog = Add<MenuDialog>("MenuDialog", ui.transform, false);
        ui.LobbyButton = Button("LobbyButton", ui.MenuDialog.transform, "button_lobby");
        ui.SoundButton = Button("SoundButton", ui.MenuDialog.transform, "button_sound");
        ui.HelpButton = Button("HelpButton", ui.MenuDialog.transform, "button_help");
        ui.MenuCloseButton = Button("MenuCloseButton", ui.MenuDialog.transform, "button_close");
        ui.LevelUpDialog = Make("LevelUpDialog", ui.transform, false);
        ui.LevelUpText = Text("LevelUpText", ui.LevelUpDialog.transform);
        ui.LevelUpOKButton = Button("LevelUpOK", ui.LevelUpDialog.transform, "button_ok");
        ui.RateAppFlow = Add<RateAppFlow>("RateAppFlow", ui.transform);
        ui.RateAppFlow.Dialog = Make("RateDialog", ui.RateAppFlow.transform, false);
        Text("RateText", ui.RateAppFlow.Dialog.transform, "Enjoying the game? Rate us!");
        ui.RateAppFlow.RateButton = Button("RateButton", ui.RateAppFlow.Dialog.transform, "button_rate");
        ui.RateAppFlow.LaterButton = Button("RateLater", ui.RateAppFlow.Dialog.transform, "button_close");
        // The double-or-nothing and watch-to-earn buttons start hidden and have no label.
        ui.DoubleOrNothingButton = Button("DoubleOrNothingButton", hud, "button_double", null, false);
        ui.ShakeButton = Button("ShakeButton", hud, "button_shake");
        ui.WatchToEarnButton = Button("WatchToEarnButton", hud, "button_watch", null, false);
        // One hidden dialog object serves as both main.FreeSpinDialog and ui.TransitionDialog, and
        // holds the begin button.
        main.FreeSpinDialog = Add<TouchToBeginTransitionDialog>("TransitionDialog", ui.transform, false);
        ui.TransitionDialog = main.FreeSpinDialog.gameObject;
        Text("TransitionText", ui.TransitionDialog.transform, "Touch to begin your free spins");
        ui.TransitionConfirmButton = Button("TransitionConfirm", ui.TransitionDialog.transform, "button_begin");
        ui.FreeSpinSummaryDialog = Make("FreeSpinSummaryDialog", ui.transform, false);
        ui.FreeSpinSummaryText = Text("FreeSpinSummaryText", ui.FreeSpinSummaryDialog.transform);
        ui.HighRollerDialog = Make("HighRollerDialog", ui.transform, false);
        Text("HighRollerText", ui.HighRollerDialog.transform, "The high roller machine is unlocked!");
        ui.HighRollerPlayButton = Button("HighRollerPlay", ui.HighRollerDialog.transform, "button_play");
        ui.HighRollerLaterButton = Button("HighRollerLater", ui.HighRollerDialog.transform, "button_close");
        // Store comes last with ui.transform as the parent, so the store and both credit dialogs
        // all sit under this machine's UI.
        Store(ui, ui.transform);
        return machine;
    }
}
