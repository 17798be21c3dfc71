// The scene and prefabs that the Unity editor would hold, built in code: every object the scripts reference,
// with the data that makes each job run. The start program and the tests both build it here.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the whole game scene in code, one builder method per part: the player prefab, the menu,
/// the shop panels and items, and the in-game UI. All of it hangs under one root object, and small
/// helpers create, parent and wire each node.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Runs in a fixed order: reset the engine and the singletons, build everything under an
    /// inactive root, then activate the root once at the end. Under Unity's activation rules, no
    /// component on the root is awakened or enabled until every field assigned here is already set.
    /// </summary>
    public static void Build()
    {
        Engine.Reset();
        // The AdsManager and FarmManager constructors only claim the static instance when it is
        // null. If these fields were not cleared, a second Build would leave each singleton
        // pointing at the objects from the previous scene.
        foreach (Type type in typeof(GameManager).Assembly.GetTypes())
        {
            // GetField returns null for types with no public static field named instance, and the
            // null-conditional call skips those types.
            type.GetField("instance", BindingFlags.Public | BindingFlags.Static)?.SetValue(null, null);
        }
        // The language is set before any UI exists, so the menu is built with English already
        // current.
        Lean.Localization.LeanLocalization.CurrentLanguage = "English";

        var scene = new GameObject("Scene");
        // Keeping the root inactive while it is filled is what holds every component back until
        // the final SetActive(true).
        scene.SetActive(false);
        Transform root = scene.transform;
        // Templates are parked under this inactive node, so they never run on their own and only
        // serve as sources for copies.
        Transform prefabs = Node("Prefabs", root, false).transform;

        var game = Node("GameManager", root).AddComponent<GameManager>();
        GameObject cameraObject = Node("Main Camera", root);
        // A z of -10 keeps the camera in front of the z = 0 plane where players, food and walls
        // are placed.
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        game.mainCamera = cameraObject.AddComponent<Camera>();
        // In Unity, orthographicSize is half the visible height, so the view spans 32 world units
        // top to bottom.
        game.mainCamera.orthographicSize = 16f;
        game.camera = cameraObject.AddComponent<FollowCamera>();
        game.playerCount = 8;
        // This matches the four tag-mode colours set below: red, blue, green and purple.
        game.tagModeColorCount = 4;
        // The play area runs from -40 to 40 on both axes, which is where FarmManager scatters
        // food.
        game.areaRangeX = new[] { -40, 40 };
        game.areaRangeY = new[] { -40, 40 };
        game.inGameObjectColors = new[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.5f, 0.9f), new Color(0.3f, 0.8f, 0.4f), new Color(0.95f, 0.8f, 0.2f), new Color(0.6f, 0.3f, 0.8f), new Color(0.95f, 0.55f, 0.2f) };
        // The chained assignment gives team mode and tag mode the same red, and the next line does
        // the same for blue.
        game.teamModeRedColor = game.tagModeRedColor = new Color(0.9f, 0.2f, 0.2f);
        game.teamModeBlueColor = game.tagModeBlueColor = new Color(0.2f, 0.4f, 0.9f);
        game.tagModeGreenColor = new Color(0.2f, 0.8f, 0.3f);
        game.tagModePurpleColor = new Color(0.6f, 0.2f, 0.8f);
        game.playerPrefab = BuildPlayer(prefabs);
        game.knivesParent = Node("Knives", root).transform;
        game.androidURL = "https://play.google.com/store/apps/details?id=com.evnerel.knifearena";
        game.appleID = "knife-arena";
        game.googlePlayStoreUrl = "https://play.google.com/store/apps/dev?id=evnerel";
        game.AppStoreUrl = "https://apps.apple.com/developer/evnerel";
        game.iogamesURL = "https://evnerel.net";
        game.facebookUrl = "https://www.facebook.com/evnerel";
        game.youtubeURL = "https://www.youtube.com/evnerel";
        game.instagramUrl = "https://www.instagram.com/evnerel";
        game.twitterUrl = "https://twitter.com/evnerel";
        // These values go through Set because it reaches non-public fields by reflection. Each
        // boxed value must fit the field's type, for example the int 3 for joinSameServerMaxCount.
        Set(game, ("zPlayerPrefsPassword", "knife-arena-prefs"), ("zPlayerPrefsSalt", "arena-salt"), ("ffaModeLeaderboardID", "leaderboard_ffa"),
            ("teamModeLeaderboardID", "leaderboard_teams"), ("oneSignalAppID", "knife-arena-push"), ("playersParent", Node("Players", root).transform), ("joinSameServerMaxCount", 3));
        // The walls sit centred at ±42 and are 2 units thick, so they span 41 to 43. Their inner
        // faces at ±41 lie just outside the ±40 area. A length of 86 covers -43 to 43, which
        // closes the corners.
        foreach (var (x, y, width, height) in new[] { (-42f, 0f, 2f, 86f), (42f, 0f, 2f, 86f), (0f, -42f, 86f, 2f), (0f, 42f, 86f, 2f) })
        {
            var wall = Add<BoxCollider2D>("Block", root);
            wall.gameObject.tag = "Block";
            wall.size = new Vector2(width, height);
            wall.transform.position = new Vector3(x, y, 0f);
        }

        // The food template is a bare GameObject because FarmManager.foodTemplate is typed as
        // GameObject. Its trigger collider reports overlaps without physically blocking anything.
        var food = Add<CircleCollider2D>("Food", prefabs);
        food.gameObject.tag = "Food";
        food.isTrigger = true;
        food.gameObject.AddComponent<SpriteRenderer>();
        // XpFood holds references to its own collider and body, so they are assigned to its fields
        // here rather than looked up later.
        var xpFood = Add<XpFood>("XpFood", prefabs);
        xpFood.gameObject.tag = "XpFood";
        xpFood.thisCollider = xpFood.gameObject.AddComponent<CircleCollider2D>();
        xpFood.thisCollider.isTrigger = true;
        xpFood.rb = xpFood.gameObject.AddComponent<Rigidbody2D>();
        // A drag of 3 makes any velocity the XP food receives die away instead of carrying it on
        // indefinitely.
        xpFood.rb.drag = 3f;
        xpFood.gameObject.AddComponent<SpriteRenderer>();
        var farm = Add<FarmManager>("FarmManager", root);
        farm.foodTemplate = food.gameObject;
        farm.xpFoodTemplate = xpFood;
        // FarmManager reads these counts on its first Initialize. If playerList holds 8 players at
        // that point, it creates 120 foods and 80 XP foods.
        farm.foodCount = 120;
        farm.xpFoodCountPerPlayer = 10;
        farm.foodRespawnTime = 3f;
        Add<UpdateManager>("UpdateManager", root);
        // adsAppID is a private serialized field, so it can only be written through Set.
        Set(Add<AdsManager>("AdsManager", root), ("adsAppID", "knife-arena-ads"));

        Transform canvas = Node("Canvas", root).transform;
        BuildMenu(Add<MenuUIManager>("MenuUI", canvas), prefabs);
        // The in-game UI starts inactive, so only the menu half of the canvas is live when the
        // scene activates.
        BuildInGame(Add<InGameUIManager>("InGameUI", canvas, false));

        scene.SetActive(true);
    }

    /// <summary>
    /// Builds the single player template under the prefab node. The template has a physics body, a
    /// Character child holding the body, eye and hand, three knives held at the hand, a name label
    /// above it and a heart panel below it.
    /// </summary>
    private static PlayerController BuildPlayer(Transform prefabs)
    {
        GameObject player = Node("Player", prefabs);
        player.tag = "Player";
        var controller = player.AddComponent<PlayerController>();
        var rb = player.AddComponent<Rigidbody2D>();
        rb.drag = 4f;
        var collider = player.AddComponent<CircleCollider2D>();
        collider.radius = 1f;
        controller.characterTransform = Node("Character", player.transform).transform;
        controller.playerBodyRenderer = Add<SpriteRenderer>("Body", controller.characterTransform);
        controller.eyeRenderer = Add<SpriteRenderer>("Eye", controller.characterTransform);
        controller.handTransform = Node("Hand", controller.characterTransform).transform;
        controller.handTransform.localPosition = new Vector3(0.8f, 1f, 0f);
        // The knife array is filled in the loop. Every knife starts inactive, parented to the
        // hand, and keeps a link back to its owner's controller.
        controller.knives = new Knife[3];
        for (int i = 0; i < controller.knives.Length; i++)
        {
            var knife = Add<Knife>("Knife" + i, controller.handTransform, false);
            knife.gameObject.tag = "Knife";
            knife.rb = knife.gameObject.AddComponent<Rigidbody2D>();
            // With simulated set to false, the physics engine ignores the knife's body while it
            // sits in the hand.
            knife.rb.simulated = false;
            knife.thisCollider = knife.gameObject.AddComponent<CircleCollider2D>();
            ((CircleCollider2D)knife.thisCollider).radius = 0.4f;
            knife.thisRenderer = knife.gameObject.AddComponent<SpriteRenderer>();
            knife.playerController = controller;
            controller.knives[i] = knife;
        }
        controller.nickNameTextMesh = Add<TextMesh>("NickName", player.transform);
        // A TextMesh is drawn through a MeshRenderer, so the name label needs one on the same
        // node.
        controller.nickNameTextMesh.gameObject.AddComponent<MeshRenderer>();
        controller.nickNameTextMesh.transform.localPosition = new Vector3(0f, 2.5f, 0f);
        Transform heartPanel = Node("HeartPanel", player.transform).transform;
        heartPanel.localPosition = new Vector3(0f, -2f, 0f);
        // These are movement and knife tuning values. Speed starts at 60 and has a floor of 30,
        // knife speed starts at 1200 and has a ceiling of 2000, and player size runs from the
        // default of 1 up to 2.
        controller.rotationSpeed = 8f;
        controller.startMovementSpeed = 60f;
        controller.minMovementSpeed = 30f;
        controller.startKnifeSpeed = 1200f;
        controller.maxKnifeSpeed = 2000f;
        controller.maxPlayerSize = 2f;
        controller.defaultKnifeSize = new Vector2(1f, 1f);
        controller.defaultKnifeRotation = new Vector3(0f, 0f, 180f);
        // These private fields are written by reflection. The hearts come from Node, so they form
        // a GameObject array of three, and that array type must be what the field accepts.
        Set(controller, ("defaultPlayerSize", 1f), ("rb", rb), ("fallingXpFoodCount", 5), ("thisCollider", collider), ("shieldColor", new Color(1f, 1f, 1f, 0.5f)),
            ("heartPanel", heartPanel), ("hearthSprites", Enumerable.Range(0, 3).Select(i => Node("Heart" + i, heartPanel)).ToArray()));
        return controller;
    }

    /// <summary>
    /// Builds the menu. Buttons are wired by the name of a MenuUIManager method, given as a string,
    /// so each name must match that method exactly. Panels start inactive, and the remaining fields
    /// are filled through Set at the end.
    /// </summary>
    private static void BuildMenu(MenuUIManager menu, Transform prefabs)
    {
        Transform m = menu.transform;
        // Center starts inactive, and it is listed later as the only entry in centerGameObjects.
        GameObject center = Node("Center", m, false);
        Transform c = center.transform;
        Btn("PlayButton", c, menu, "ClickPlayButton");
        Btn("GameModeLeftButton", c, menu, "ClickGameModeLeftArrowButton");
        Btn("GameModeRightButton", c, menu, "ClickGameModeRightArrowButton");
        menu.nameInputField = Add<InputField>("NameInputField", c);
        // The skins and knives buttons are kept through their Image, which Add placed on the
        // button node before the Button.
        menu.skinsButtonImage = Btn("SkinsButton", c, menu, "ClickSkinsPanel").image;
        menu.skinsPlayerBodyImage = Add<Image>("SkinsPlayerBodyImage", menu.skinsButtonImage.transform);
        menu.knifesButtonImage = Btn("KnifesButton", c, menu, "ClickKnifesPanel").image;
        menu.fontsButtonText = Label("FontsButtonText", Btn("FontsButton", c, menu, "ClickFontsPanel").transform, "Aa");
        menu.freeCoinButtons = new[] { Btn("FreeCoinButton", c, menu, "ClickFreeCoinPanel") };
        Btn("InfoButton", c, menu, "ClickInfoButton");
        Btn("TutorialButton", c, menu, "ClickTutorialButton");
        Btn("LeaderboardButton", c, menu, "ClickLeaderBoardButton");
        Btn("RateUsButton", c, menu, "ClickRateUsPanel");
        menu.videoAdsPrice = 50;
        menu.videoAdsAvailableColor = Color.green;
        menu.videoAdsNotAvailableColor = new Color(0.5f, 0.5f, 0.5f);
        menu.freeCoinPanelItemCountOnView = 3;
        // Each of the six items costs its index times 100, so item 0 is free and item 5 costs 500.
        // The font entries are Font objects that carry only a name.
        menu.skinItemDatas = Enumerable.Range(0, 6).Select(i => new SkinItemData { skinName = "Skin" + i, skinShowingIndex = i, skinPrice = i * 100, skinSprite = Art("Skin" + i) }).ToArray();
        menu.knifeItemDatas = Enumerable.Range(0, 6).Select(i => new KnifeItemData { knifeName = "Knife" + i, knifeShowingIndex = i, knifePrice = i * 100, knifeSprite = Art("Knife" + i) }).ToArray();
        menu.fontItemDatas = Enumerable.Range(0, 6).Select(i => new FontItemData { fontName = "Font" + i, fontShowingIndex = i, fontPrice = i * 100, fontValue = new Font { name = "Font" + i } }).ToArray();
        menu.videoAdsSprite = Art("VideoAds");
        menu.facebookSprite = Art("Facebook");
        menu.youtubeSprite = Art("YouTube");
        menu.instagramSprite = Art("Instagram");
        menu.twitterSprite = Art("Twitter");
        menu.googlePlayStoreSprite = Art("GooglePlayStore");
        menu.appStoreSprite = Art("AppStore");

        var freeCoinItem = Add<FreeCoinItem>("FreeCoinItem", prefabs);
        freeCoinItem.itemImage = freeCoinItem.gameObject.AddComponent<Image>();
        // The free-coin item wires its own Button to its own ClickItemButton, so copies made from
        // this template call their own instance.
        freeCoinItem.gameObject.AddComponent<Button>().onClick.AddPersistentListener(freeCoinItem, "ClickItemButton");
        freeCoinItem.itemText = Label("ItemText", freeCoinItem.transform);
        menu.freeCoinItemTemplate = freeCoinItem;
        var dailyBonusItem = Add<DailyBonusItem>("DailyBonusItem", prefabs);
        dailyBonusItem.dayText = Label("DayText", dailyBonusItem.transform);
        dailyBonusItem.priceText = Label("PriceText", dailyBonusItem.transform);
        // The claim button is stored as a GameObject because DailyBonusItem.Initialize only
        // toggles it active or inactive.
        dailyBonusItem.claimButton = Btn("ClaimButton", dailyBonusItem.transform, dailyBonusItem, "ClickClaimButton").gameObject;

        // This panel is also handed to Set as dailyBonusContent, so daily bonus items are parented
        // directly under it.
        menu.dailyBonusPanel = Node("DailyBonusPanel", m, false);
        menu.rateUsPanel = Panel("RateUsPanel", m, -1080f);
        // Both rating buttons call the same method, and the bool argument tells them apart: true
        // for rate, false for later.
        Btn("RateStarButton", menu.rateUsPanel.transform, menu, "ClickRateStarButton", true);
        Btn("RateLaterButton", menu.rateUsPanel.transform, menu, "ClickRateStarButton", false);
        // The free-coin panel keeps its content transform but discards its exit button.
        menu.freeCoinPanel = ShopPanel(menu, "FreeCoin", "ClickFreeCoinPanelArrow", MenuUIManager.ExitType.FreeCoinPanel, out menu.freeCoinPanelContent, out _);
        GameObject info = Panel("InfoPanel", m, -1080f);
        // Exit and store buttons pass their enum value as an int argument.
        Btn("InfoExitButton", info.transform, menu, "ClickExitButton", (int)MenuUIManager.ExitType.InfoPanel);
        Btn("InfoGooglePlayButton", info.transform, menu, "ClickStoreButton", (int)MenuUIManager.StoreType.GooglePlayStore);
        Btn("InfoAppStoreButton", info.transform, menu, "ClickStoreButton", (int)MenuUIManager.StoreType.AppStore);
        GameObject earnCoin = Panel("EarnCoinPanel", m, -1080f);
        Btn("EarnCoinExitButton", earnCoin.transform, menu, "ClickExitButton", (int)MenuUIManager.ExitType.EarnCoinPanel);
        GameObject tutorial = Panel("TutorialPanel", m, -1080f);
        Btn("TutorialExitButton", tutorial.transform, menu, "ClickExitButton", (int)MenuUIManager.ExitType.TutorialPanel);
        GameObject notification = Panel("InternetConnectionNotification", m, -1080f);
        Btn("ConnectionExitButton", notification.transform, menu, "ClickExitButton", (int)MenuUIManager.ExitType.InternetConnectionNotification);
        GameObject skins = ShopPanel(menu, "Skins", "ClickSkinsPanelArrow", MenuUIManager.ExitType.SkinsPanel, out Transform skinsContent, out menu.skinsPanelExitButton);
        GameObject knifes = ShopPanel(menu, "Knifes", "ClickKnifesPanelArrow", MenuUIManager.ExitType.KnifesPanel, out Transform knifesContent, out menu.knifePanelExitButton);
        GameObject fonts = ShopPanel(menu, "Fonts", "ClickFontsPanelArrow", MenuUIManager.ExitType.FontsPanel, out Transform fontsContent, out menu.fontPanelExitButton);

        // Each name here must match a MenuUIManager field exactly, including case, as with
        // moreiogamesbutton, because the GetField call in Set does not ignore case. The menu shows
        // four shop items per view, offers seven daily bonus amounts, and has one icon per
        // Languages name in the enum's value order.
        Set(menu, ("coinText", Label("CoinText", m)), ("gameModeText", Label("GameModeText", c)), ("centerGameObjects", new[] { center }),
            ("languageButton", Btn("LanguageButton", c, menu, "ClickLanguageButton")),
            ("googlePlayButton", Btn("GooglePlayButton", c, menu, "ClickStoreButton", (int)MenuUIManager.StoreType.GooglePlayStore)),
            ("appStoreButton", Btn("AppStoreButton", c, menu, "ClickStoreButton", (int)MenuUIManager.StoreType.AppStore)),
            ("moreiogamesbutton", Btn("MoreIoGamesButton", c, menu, "ClickStoreButton", (int)MenuUIManager.StoreType.MitarioGames)),
            ("skinsPanelItemCountOnView", 4), ("knifePanelItemCountOnView", 4), ("fontsPanelItemCountOnView", 4),
            ("skinItemTemplate", ShopItem("SkinItem", prefabs, ItemInShop.ItemType.Skin)), ("knifeItemTemplate", ShopItem("KnifeItem", prefabs, ItemInShop.ItemType.Knife)),
            ("fontItemTemplate", ShopItem("FontItem", prefabs, ItemInShop.ItemType.Font)), ("dailyBonusItemTemplate", dailyBonusItem),
            ("skinsPanelContent", skinsContent), ("knifePanelContent", knifesContent), ("fontsPanelContent", fontsContent), ("dailyBonusContent", menu.dailyBonusPanel.transform),
            ("earnCoinText", Label("EarnCoinText", earnCoin.transform)), ("skinsPanel", skins), ("knifesPanel", knifes), ("fontsPanel", fonts),
            ("infoPanel", info), ("earnCoinPanel", earnCoin), ("tutorialPanel", tutorial), ("blackPanel", Node("BlackPanel", m, false)),
            ("ignoreRaycastPanel", Node("IgnoreRaycastPanel", m, false)), ("internetConnectionNotification", notification),
            ("loadingText", Label("LoadingText", m, "Loading...", false).gameObject), ("connectionText", Label("ConnectionText", m, "Connecting...", false).gameObject),
            ("loadingImage", Node("LoadingImage", m, false)), ("dailyBonusPrices", new[] { 50, 100, 150, 200, 250, 300, 500 }),
            ("localizationIcons", Enum.GetNames(typeof(MenuUIManager.Languages)).Select(Art).ToArray()));
    }

    /// <summary>
    /// Builds one inactive shop panel with a content node for its items. The left and right arrows
    /// pass -1 and +1 to the given arrow method, and the exit button passes the panel's ExitType.
    /// The content and the exit button are returned through out parameters.
    /// </summary>
    private static GameObject ShopPanel(MenuUIManager menu, string name, string arrowMethod, MenuUIManager.ExitType exitType, out Transform content, out Button exit)
    {
        GameObject panel = Panel(name + "Panel", menu.transform, -1080f);
        content = Node(name + "Content", panel.transform).transform;
        Btn(name + "LeftArrow", panel.transform, menu, arrowMethod, -1);
        Btn(name + "RightArrow", panel.transform, menu, arrowMethod, 1);
        exit = Btn(name + "ExitButton", panel.transform, menu, "ClickExitButton", (int)exitType);
        return panel;
    }

    /// <summary>
    /// Builds one shop-item template that carries the images and texts for every item type,
    /// whichever type it is set to. The skin, knife and font data objects are created empty, so
    /// none of them starts out null.
    /// </summary>
    private static ItemInShop ShopItem(string name, Transform prefabs, ItemInShop.ItemType type)
    {
        var item = Add<ItemInShop>(name, prefabs);
        Transform t = item.transform;
        item.itemType = type;
        item.skinItemData = new SkinItemData();
        item.knifeItemData = new KnifeItemData();
        item.fontItemData = new FontItemData();
        item.gameObject.AddComponent<Image>();
        item.backgroundButton = item.gameObject.AddComponent<Button>();
        item.backgroundButton.onClick.AddPersistentListener(item, "ClickItemButton");
        item.skinImage = Add<Image>("SkinImage", t);
        item.playerBodyImage = Add<Image>("PlayerBodyImage", t);
        item.knifeImage = Add<Image>("KnifeImage", t);
        // Only font items show the sample text "Aa". Every other type gets an empty label.
        item.fontText = Label("FontText", t, type == ItemInShop.ItemType.Font ? "Aa" : "");
        item.numberText = Label("NumberText", t);
        item.lockImage = Add<Image>("LockImage", t);
        item.buyButton = Btn("BuyButton", t, item, "ClickBuyButton", 0);
        item.coinText = Label("CoinText", item.buyButton.transform);
        // The social button is made through Add, so it gets the same Image as other buttons, but
        // it starts inactive.
        item.customBuyButton = Add<Button>("SocialButton", t, false);
        item.colorPanel = Node("ColorPanel", t, false);
        item.colorPreview = Add<Image>("ColorPreview", item.colorPanel.transform);
        // The colour arrows step by -1 and +1, like the shop panel arrows.
        Btn("ColorLeftButton", item.colorPanel.transform, item, "ClickColorArrow", -1);
        Btn("ColorRightButton", item.colorPanel.transform, item, "ClickColorArrow", 1);
        item.buyDefaultColor = Color.white;
        item.buyErrorColor = new Color(0.9f, 0.2f, 0.2f);
        return item;
    }

    /// <summary>
    /// Builds the in-game UI. The exit and statistics panels start inactive at local y 1080, the
    /// in-game counterpart to the menu's -1080. Score bars, texts and panels are then handed to
    /// InGameUIManager through Set.
    /// </summary>
    private static void BuildInGame(InGameUIManager ui)
    {
        Transform g = ui.transform;
        GameObject exitPanel = Panel("ExitPanel", g, 1080f);
        Btn("ExitYesButton", exitPanel.transform, ui, "ClickExitPanelAnswer", true);
        Btn("ExitNoButton", exitPanel.transform, ui, "ClickExitPanelAnswer", false);
        GameObject statistics = Panel("PlayerStatisticPanel", g, 1080f);
        Transform s = statistics.transform;
        Button videoAds = Btn("VideoAdsButton", s, ui, "ClickPlayerStatisticPanelVideoAdsButton");
        Btn("StatisticExitButton", s, ui, "ClickPlayerStatisticPanelExitButton");
        Image notification = Add<Image>("CustomNotification", g, false);
        // Five score bars are built. scoreBarCount is taken from this array's length, so the count
        // and the arrays always agree.
        Image[] scoreBars = Enumerable.Range(0, 5).Select(i => Add<Image>("ScoreBar" + i, g)).ToArray();
        ui.moveJoystick = Add<VirtualJoystick>("MoveJoystick", g, false);
        ui.pauseButton = Btn("PauseButton", g, ui, "ClickPauseButton");
        ui.scoreBoardDefaultColor = new Color(0f, 0f, 0f, 0.4f);
        ui.scoreBoardRedColor = new Color(0.9f, 0.2f, 0.2f);
        ui.scoreBoardBlueColor = new Color(0.2f, 0.4f, 0.9f);
        ui.scoreBoardGreenColor = new Color(0.2f, 0.8f, 0.3f);
        ui.scoreBoardPurpleColor = new Color(0.6f, 0.2f, 0.8f);
        // The score board format fills in rank, name and score, so 1, "Player", 120 gives "1.
        // Player : 120". The video-ads format turns 50 into "+50".
        Set(ui, ("scoreBoardTextFormat", "{0}. {1} : {2}"), ("playerStatisticPanelVideoAdsCoinTextFormat", "+{0}"), ("scoreText", Label("ScoreText", g)),
            ("bloodImage", Add<Image>("BloodImage", g, false)), ("fireButton", Btn("FireButton", g, ui, "ClickFireButton").gameObject),
            ("moveArea", Node("MoveArea", g)), ("scoreBarCount", scoreBars.Length), ("scoreBarBackgrounds", scoreBars),
            ("scoreBarTexts", scoreBars.Select(bar => Label("ScoreBarText", bar.transform)).ToArray()), ("exitPanel", exitPanel),
            ("playerStatisticPanel", statistics), ("playerStatisticPanelVideoAdsButton", videoAds.gameObject),
            ("ignoreRaycastPanel", Node("IgnoreRaycastPanel", g, false)), ("blackPanel", Node("BlackPanel", g, false)),
            ("customNotification", notification), ("customNotificationText", Label("NotificationText", notification.transform)),
            ("playerStatisticPanelScoreText", Label("StatisticScoreText", s)), ("playerStatisticPanelTotalKillsText", Label("StatisticKillsText", s)),
            ("playerStatisticPanelTimeAliveText", Label("StatisticTimeAliveText", s)), ("playerStatisticPanelEarnedCoinText", Label("StatisticEarnedCoinText", s)),
            ("playerStatisticPanelVideoAdsCoinText", Label("VideoAdsCoinText", videoAds.transform)));
    }

    private static GameObject Node(string name, Transform parent, bool active = true)
    {
        var node = new GameObject(name);
        // A freshly made GameObject sits at the origin, so after parenting it keeps a zero world
        // position until something moves it.
        node.transform.SetParent(parent);
        node.SetActive(active);
        return node;
    }

    /// <summary>
    /// Panels always start inactive, offset only in local y.
    /// </summary>
    private static GameObject Panel(string name, Transform parent, float y)
    {
        GameObject panel = Node(name, parent, false);
        panel.transform.localPosition = new Vector3(0f, y, 0f);
        return panel;
    }

    private static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        GameObject node = Node(name, parent, active);
        // Buttons are given an Image on the same node before the Button is added, so every button
        // created here has an Image beside it.
        if (typeof(T) == typeof(Button)) node.AddComponent<Image>();
        return node.AddComponent<T>();
    }

    private static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        var label = Add<Text>(name, parent, active);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Every button is created active. The optional argument is forwarded with the target and
    /// method name to AddPersistentListener.
    /// </summary>
    private static Button Btn(string name, Transform parent, Object target, string method, object argument = null)
    {
        var button = Add<Button>(name, parent);
        button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }

    /// <summary>
    /// These sprites carry only a name and no texture.
    /// </summary>
    private static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// Writes fields by name through reflection, public or not. A misspelt name makes GetField
    /// return null, so the SetValue call throws a NullReferenceException. A value whose type the
    /// field cannot take makes SetValue throw an ArgumentException.
    /// </summary>
    private static void Set(object target, params (string field, object value)[] values)
    {
        foreach (var (field, value) in values)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
