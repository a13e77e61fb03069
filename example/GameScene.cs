// The example's scene: builds in code what the game's "Gameplay" scene holds in Unity, every
// screen and manager of src/ with its serialized fields set, and prefabs kept under an inactive
// holder. Art is blank placeholder sprites. Objects are named after their main component.
using System.Collections.Generic;
using ProjectCoffee;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start has to run once before any command: it registers Build for the scene, and Commands depends
/// on SwipeStart and on the object names chosen below, since it finds objects by name.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The same name links the builder registered in Start to the scene it then loads.
    /// </summary>
    public const string Name = "Gameplay";

    // Screen points of the bar: a swipe starts here and goes up.
    public static readonly Vector2 SwipeStart = new Vector2(320, 150);

    /// <summary>
    /// Set at the top of Build and read by Effect, SpriteEffect, Drink and the prefab barmen, so
    /// those helpers only work during or after Build; being inactive, the holder keeps its prefabs
    /// out of play and out of GameObject.Find.
    /// </summary>
    private static GameObject _prefabs;

    // Loads the language as the game's first scene does, then the game scene, and shows its
    // first frame.
    public static void Start()
    {
        // Registering before loading lets LoadScene below call Build to create the scene's
        // objects.
        EngineHost.RegisterScene(Name, Build);
        // The catalogue product carries the Sku "c2", the same as the fourth barman and store
        // item, the one whose coin button Build hides.
        GoogleIAB.AddCatalogueProduct("c2", "Barista (Master Bar)", "A barista who never spills", "$0.99");
        LanguageManager.LoadLanguage();
        // Waits at most 60 frames for the language to finish loading; if it is still not ready the
        // scene loads anyway.
        for (int i = 0; i < 60 && !LanguageManager.IsReady; i++) EngineHost.RunFrame();
        EngineHost.LoadScene(Name);
        EngineHost.RunFrame();
    }

    // The position is local to the parent.
    private static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        // Parenting before setting localPosition makes x and y relative to the parent; with no
        // parent the object sits at the root, where local and world positions match.
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, 0);
        // Activation comes last, so an object built inactive is still named, parented and placed.
        go.SetActive(active);
        return go;
    }

    // Adds a component and sets its serialized fields, as the scene file would.
    private static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        // Reuses a component of that type if the object already has one, so fields land on that
        // instance instead of a second copy.
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        // Fields come as name, value pairs, so the loop steps by two; "_node", "Title" sets the
        // field _node to "Title".
        for (int i = 0; i < fields.Length; i += 2) EngineHost.SetField(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    private static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        return Add<Text>(Obj(name, parent, active: active), "text", text);
    }

    private static Text Translated(string name, GameObject parent, string first, string second, string node, params string[] args)
    {
        var label = Label(name, parent);
        // The translation entry is named by first parent, second parent and node; the text is
        // marked formatted only when arguments are passed, as the about screen does with "1.0".
        Add<MultiLanguageText>(label.gameObject, "_firstParent", first, "_secondParent", second, "_node", node,
            "_formatedString", args.Length > 0, "_args", args);
        return label;
    }

    private static SpriteRenderer Sprite(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        // Every sprite object gets a new Sprite named after the object, which is the name Show
        // prints.
        return Add<SpriteRenderer>(Obj(name, parent, x, y, active), "sprite", new Sprite(name));
    }

    private static Image Picture(string name, GameObject parent, bool active = true)
    {
        return Add<Image>(Obj(name, parent, active: active), "sprite", new Sprite(name));
    }

    private static GameObject Button(string name, GameObject parent, string text = null, bool active = true)
    {
        var button = Obj(name, parent, active: active);
        Add<Button>(button);
        // Each button carries a child label named after it plus "Text", showing the given text or,
        // when none is given, the button's own name.
        Label(name + "Text", button, text ?? name);
        return button;
    }

    private static GameObject Effect(string name, float killAfter = 0f)
    {
        // Effects are built under the prefab holder; GameManager copies the launch and table-hit
        // ones to a transform's position when it needs them.
        var effect = Sprite(name, _prefabs).gameObject;
        // A positive time adds a killTime set to that time; PerfectParticle passes none and gets
        // no killTime.
        if (killAfter > 0f) Add<killTime>(effect, "time", killAfter);
        return effect;
    }

    // A sprite effect whose image rises, scales or fades and then destroys its object.
    private static GameObject SpriteEffect(string name, float alpha)
    {
        var effect = Obj(name, _prefabs);
        var image = Picture(name + "Sprite", effect);
        // The image's alpha is the effect's starting opacity: FlashEFX is given 0, the coin and
        // scale effects 1.
        image.color = new Color(1, 1, 1, alpha);
        // All three sprite effects share these timings: half a second of movement, 0.3 seconds
        // each to fade in, fade out and scale, growing to twice the size.
        Add<SpriteEFX>(effect, "_sprite", image.gameObject, "_movementTime", 0.5f, "_timeFadeOut", 0.3f, "_timeFadeIn", 0.3f, "_scale", 2f, "_timeScale", 0.3f);
        return effect;
    }

    private static GameObject Drink(string id)
    {
        var drink = Obj(id, _prefabs);
        // Every drink is tagged "coffee", beer included.
        drink.tag = "coffee";
        // Sorting order 2 draws the drink above sprites left at the default order.
        var sprite = Add<SpriteRenderer>(drink, "sprite", new Sprite(id), "sortingOrder", 2);
        // Each drink is a physics body with drag 2 and a 0.4 by 0.4 box collider.
        Add<Rigidbody2D>(drink, "drag", 2f);
        Add<BoxCollider2D>(drink, "size", new Vector2(0.4f, 0.4f));
        // The id passed in, "coffee" or "beer", is kept as the drink's id, and "glass_break" names
        // its breaking sound.
        Add<Coffee>(drink, "_layerTouch", (LayerMask)256, "_velocityDivision", 2f, "_spriteRenderer", sprite,
            "_soundBreakGlass", "glass_break", "_drikID", id);
        return drink;
    }

    private static GameObject Barman(string sku, int coins, GameObject parent, float y)
    {
        // Body and hand hang under a Pivot child, the hand 0.5 to the right; the angry face sits
        // 0.5 higher and starts hidden.
        var barman = Obj("Barman_" + sku, parent, 0, y);
        var pivot = Obj("Pivot", barman);
        var body = Sprite("Body_" + sku, pivot);
        var hand = Sprite("Hand_" + sku, pivot, 0.5f);
        var face = Sprite("AngryFace_" + sku, pivot, 0, 0.5f, false);
        // One Sku fills the barman's name, id and Sku, and coins is stored as its coin value: 0,
        // 20, 40 or 0 for the four prefabs below.
        Add<Barman>(barman, "_name", sku, "_IDBarman", sku, "_pivotBarman", pivot, "_barmanBody", body, "_barmanHand", hand,
            "_barmanFace", face, "_soundScary", "angry_grunt", "_soundScary2", "angry_scream", "_soundScary3", "angry_laugh",
            "_spriteBartender", new Sprite("Bartender_" + sku), "_coinsValue", coins, "_sku", sku);
        return barman;
    }

    private static Hand Hand(string id)
    {
        // Hand is created with new, not as a component, and its private fields are set one at a
        // time through the same setter Add uses.
        var hand = new Hand();
        EngineHost.SetField(hand, "_handID", id);
        EngineHost.SetField(hand, "_handOpened", new Sprite("HandOpened_" + id));
        EngineHost.SetField(hand, "_handClosed", new Sprite("HandClosed_" + id));
        return hand;
    }

    private static void Build()
    {
        // Created first so each prefab helper below has its parent.
        _prefabs = Obj("Prefabs", active: false);
        // A single root object at the origin is handed to every screen, popup and store item that
        // takes a center anchor.
        var center = Obj("CenterAnchor");
        // Windows that slide in start 2000 units below the view and inactive.
        var hiddenY = -2000f;

        // Prefabs.
        var coffee = Drink("coffee");
        var beer = Drink("beer");
        // The same list in the same order goes to GameManager and BarmanManager; GameManager falls
        // back to the first entry, "c1free", until a barman is chosen.
        var barmen = new List<GameObject>
        {
            Barman("c1free", 0, _prefabs, 0), Barman("c3", 20, _prefabs, 0), Barman("c5", 40, _prefabs, 0), Barman("c2", 0, _prefabs, 0)
        };
        // LaunchEFX is killed after half a second and TableHitEFX after one; PerfectParticle has
        // no timed end of its own.
        var launchEffect = Effect("LaunchEFX", 0.5f);
        var tableHitEffect = Effect("TableHitEFX", 1f);
        var perfectParticle = Effect("PerfectParticle");
        var flashEffect = SpriteEffect("FlashEFX", 0f);
        var coinEffect = SpriteEffect("CoinEFX", 1f);
        var scaleEffect = SpriteEffect("ScaleEFX", 1f);

        // The bar, the camera and the match.
        var camera = Obj("CameraManager");
        // The MainCamera tag and z = -10 put the camera behind the scene's objects, which all sit
        // at z = 0.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        Add<Camera>(camera);
        Add<CameraManager>(camera);
        var canvas = Obj("Canvas");
        var touch = Obj("touch");
        touch.tag = "touch";
        // The "touch" object is tagged "touch", set to layer 8 and given a 7 by 10 by 1 box
        // collider centred on the bar.
        touch.layer = 8;
        Add<BoxCollider>(touch, "size", new Vector3(7, 10, 1));
        // Drinks spawn at y = -3.5 and fly up toward the target at y = 1.
        var spawn = Obj("CoffeeSpawn", null, 0, -3.5f);
        var target = Obj("TargetCoffee", null, 0, 1);
        Add<SpriteRenderer>(target, "sprite", new Sprite("TargetCoffee"));
        // The target trigger is 3 wide and 1 high; the perfect zone inside it, at the same centre,
        // is 3 by 0.3.
        Add<BoxCollider2D>(target, "isTrigger", true, "size", new Vector2(3, 1));
        Add<TargetCoffee>(target);
        var perfect = Obj("TargetCoffeePerfect", target);
        Add<BoxCollider2D>(perfect, "isTrigger", true, "size", new Vector2(3, 0.3f));
        Add<TargetCoffeePerfect>(perfect);
        // The barman at the bar is its own "c1free" copy at y = -4.5, not one of the prefabs;
        // GameManager replaces it when a different Sku is chosen.
        var barman = Barman("c1free", 0, null, -4.5f).GetComponent<Barman>();
        var coinsText = Label("CoinsText", canvas);
        var scoreText = Label("ScoreText", canvas, "0");
        // GameManager picks each new drink from the coffee and beer prefabs and spawns it at
        // CoffeeSpawn.
        Add<GameManager>(Obj("GameManager"), "_canvas", canvas.transform, "_target", target, "_barmanList", barmen, "_barman", barman,
            "_coffeeList", new List<GameObject> { coffee, beer }, "_coffeeSpawn", spawn.transform, "_efxLaunch", launchEffect,
            "_efxHitTable", tableHitEffect, "_coinsText", coinsText, "_scoreText", scoreText);
        // The arm starts hidden, five units to the left of the bar.
        var arm = Obj("Hand", null, -5, 0, false);
        var pivotArm = Obj("PivotArm", arm);
        var handSprite = Sprite("HandSprite", pivotArm);
        Add<HandsManager>(Obj("HandsManager"), "_hand", arm, "_pivotArm", pivotArm, "_spriteHand", handSprite,
            "_particlePerfectTarget", perfectParticle, "_listHand", new List<Hand> { Hand("left"), Hand("right") });
        // BarmanManager's starting point, Backstage, is 20 units above the bar.
        Add<BarmanManager>(Obj("BarmanManager"), "_initialPosition", Obj("Backstage", null, 0, 20).transform, "_listBarman", barmen);
        Sprite("Lamp", null, 2, 4);
        // Find succeeds because Lamp was just built active at the root.
        Add<MoveSprites>(GameObject.Find("Lamp"));
        // Both ranking labels hang on the canvas, and the score label starts hidden.
        Add<Ranking>(Obj("Ranking"), "name", Label("RankingName", canvas), "score", Label("RankingScore", canvas, "", false));

        // Services.
        Add<Communicator>(Obj("Communicator"));
        // MessengerHelper and UnityAdsManager are added with their default fields.
        Add<MessengerHelper>(Obj("MessengerHelper"));
        Add<UnityAdsManager>(Obj("UnityAdsManager"));

        // The start screen with its options menu.
        var start = Obj("StartScreen");
        Translated("SwipeToPlay", start, "StartScreen", null, "SwipeToPlay");
        var options = Obj("DynamicOptions", start);
        // The option buttons start hidden; DynamicOptions lays them out in 1 by 1 cells spaced 0.2
        // apart, opening upward.
        var buttons = Obj("OptionsButtons", options, active: false);
        var gameCenter = Button("GameCenterButton", buttons);
        var googlePlay = Button("GooglePlayButton", buttons);
        var achievements = Button("AchievementsButton", buttons);
        var leaderboard = Button("LeaderboardButton", buttons);
        var sound = Button("SoundButton", buttons);
        // The off icons start inactive as children of their buttons and are handed to
        // DynamicOptions as the toggles.
        var soundOff = Sprite("SoundOff", sound, active: false).gameObject;
        var rumble = Button("RumbleButton", buttons);
        var rumbleOff = Sprite("RumbleOff", rumble, active: false).gameObject;
        var facebookLogin = Button("FacebookLoginButton", buttons);
        // Each Facebook button gets a second, translated label beside its plain one.
        Translated("FacebookLoginText", facebookLogin, "Options", "Facebook", "Login");
        var facebookLogout = Button("FacebookLogoutButton", buttons);
        Translated("FacebookLogoutText", facebookLogout, "Options", "Facebook", "Logout");
        Button("AboutButton", buttons);
        Add<DynamicOptions>(options, "_dynamicOptions", buttons, "_gameCenterButton", gameCenter, "_googlePlayButton", googlePlay,
            "_achievementButton", achievements, "_leaderboardButton", leaderboard, "_soundToggle", soundOff, "_rumbleToggle", rumbleOff,
            "_facebookLoginButton", facebookLogin, "_facebookLogoutButton", facebookLogout, "_cellSize", new Vector2(1, 1),
            "_spacing", new Vector2(0.2f, 0.2f), "_direction", DynamicOptions.AnimationDirection.Up);
        // The same login and logout buttons are given to FacebookHandler as well as to
        // DynamicOptions.
        Add<FacebookHandler>(Obj("FacebookHandler"), "facebookLoginButton", facebookLogin, "facebookLogoutButton", facebookLogout);

        // The store, away from the bar, its list starting left of the selector.
        var store = Obj("StoreScreen", null, 100, 0, false);
        // The grid sits 2 units left inside the store, which is 100 units right of the bar.
        var grid = Obj("StoreGrid", store, -2);
        var storeItems = new[] { "c1free", "c3", "c5", "c2" };
        var prices = new[] { "0", "20", "40", "0" };
        for (int i = 0; i < storeItems.Length; i++)
        {
            // Items are 2 apart from local x = 2, so with the grid at -2 in a store at 100 the
            // world x of c1free is 100, c3 102, c5 104 and c2 106; the first item starts on the
            // selector at the store's origin.
            var item = Obj(storeItems[i], grid, 2 + 2 * i);
            Add<BoxCollider>(item);
            // The coin button shows the price and is hidden only for c2; the hard-currency button
            // always starts hidden.
            var soft = Button("SoftCurrencyButton", item, prices[i], storeItems[i] != "c2");
            var hard = Button("HardCurrencyButton", item, "", false);
            var picture = Picture("Bartender_" + storeItems[i], item);
            // Every bartender picture starts gray.
            picture.color = Color.gray;
            Add<StoreItem>(item, "id", storeItems[i], "titleUI", Label("Title", item), "softCurrencyPrice", prices[i],
                "_bartenderImage", picture, "_softCurrencyButton", soft, "_hardCurrencyButton", hard,
                "_playButton", Button("PlayButton", item, null, false), "_lockIcon", Sprite("Lock", item).gameObject, "_flashEFX", flashEffect,
                "_centerAnchor", center.transform, "softCurrency", storeItems[i] != "c2");
        }
        // The restore button is a Button component added to its own object, and StoreCoins shows
        // the coin count.
        var storeScreen = Add<StoreScreen>(store, "_storeGrid", grid.transform, "restorePurchasesButton", Add<Button>(Obj("RestorePurchasesButton", store)),
            "_myCoins", Label("StoreCoins", store));
        var selector = Obj("StoreCollider", store);
        Add<BoxCollider>(selector, "isTrigger", true);
        // The selector is a trigger at the store's origin that knows both the store screen and the
        // grid it scrolls over.
        Add<StoreCollider>(selector, "storeScreen", storeScreen, "grid", grid);
        Add<GoogleIABEventListener>(Obj("GoogleIAB"), "_storeScreen", storeScreen);
        // The store object is given as both storeScreen and _storeScreen.
        Add<StartScreen>(start, "storeScreen", store, "_centerAnchor", center.transform, "_dynamicOptions", options.GetComponent<DynamicOptions>(),
            "_storeScreen", store);
        // ScreenHandle is given the store as its only screen.
        Add<ScreenHandle>(Obj("ScreenHandle"), "screenList", new List<GameObject> { store });
        var loading = Obj("LoadingWindow", null, 0, hiddenY, false);
        Label("LoadingText", loading, "Loading...");
        // LoadingScreen is given the hidden window and the center anchor to move it to.
        Add<LoadingScreen>(Obj("LoadingScreen"), "_screen", loading, "_centerPosition", center.transform);

        // The about screen.
        var about = Obj("AboutWindow", null, 0, 0, false);
        Translated("AboutTitle", about, "AboutScreen", "Labels", "Title");
        // "1.0" is the one format argument, so the version text is marked formatted.
        Translated("AboutVersion", about, "AboutScreen", null, "Version", "1.0");
        // AboutScreen gets one flag picture for each of its three languages.
        Add<AboutScreen>(Obj("AboutScreen"), "_window", about, "_englishImage", Picture("EnglishFlag", about),
            "_portugueseImage", Picture("PortugueseFlag", about), "_spanishImage", Picture("SpanishFlag", about));

        // Game over, video offer and the screens reached from them.
        var gameOver = Obj("GameOverWindow", null, 0, hiddenY, false);
        Translated("GameOverTitle", gameOver, "GameOverScreen", null, "Title");
        var gift = Obj("GiftParent", gameOver);
        var toGo = Obj("ToGoParent", gameOver);
        // Both coin spots sit at the game over window's origin.
        var coinSpots = new List<Transform> { Obj("CoinSpot1", gameOver).transform, Obj("CoinSpot2", gameOver).transform };
        // Scale effects are placed at the center anchor, and coin effects are parented to the
        // canvas and travel from the coin spots.
        Add<GameOverScreen>(Obj("GameOverScreen"), "_screenObject", gameOver, "_centerAnchor", center.transform,
            "_buttonEarnCoins", Button("EarnCoinsButton", gameOver), "_earnedCoinsText", Label("EarnedCoinsText", gameOver).gameObject,
            "_buttonGift", Button("GiftButton", gameOver), "_giftClock", Label("GiftClock", gift), "_parentGift", gift,
            "_buttonGetBartender", Button("GetBartenderButton", gameOver), "_parentToGo", toGo, "_bartenderToGoText", Label("BartenderToGo", toGo),
            "_scoreValue", Label("ScoreValue", gameOver), "_bestScore", Label("BestScore", gameOver),
            "_backgroundYellow", Sprite("BackgroundYellow", gameOver).gameObject, "_listTransformCoins", coinSpots,
            "_prefabScaleEFX", scaleEffect, "_prefabEarnCoinEFX", coinEffect, "_scaleEFXTransform", center.transform,
            "_parentEFX", canvas.transform, "_getBartenderBar", Sprite("GetBartenderBar", gameOver).gameObject,
            "coinsValue", Label("GameOverCoins", gameOver));
        var offer = Obj("VideoOfferWindow", null, 0, hiddenY, false);
        // _gameOverScreen receives the game over window object, not its screen component.
        Add<VideoOfferScreen>(Obj("VideoOfferScreen"), "_centerPosition", center.transform, "_screenObject", offer,
            "_buttonPlayVideo", Button("PlayVideoButton", offer), "_buttonRetry", Button("RetryButton", offer),
            "_buttonRetryMiddle", Button("RetryMiddleButton", offer), "_gameOverScreen", gameOver,
            "_textWatchVideo", Label("WatchVideoText", offer, "Watch a video to continue"));
        var hire = Obj("HireWindow", null, 0, hiddenY, false);
        // HireScreen shares the store items' FlashEFX prefab.
        Add<HireScreen>(Obj("HireScreen"), "_screen", hire, "_centerAnchor", center.transform, "_buttonPlay", Button("HirePlayButton", hire),
            "_buttonHire", Button("HireButton", hire), "_imageBartender", Picture("HireBartender", hire), "_hirePrice", Label("HirePrice", hire),
            "_myCoinsText", Label("HireCoins", hire), "_bartenderName", Label("HireBartenderName", hire), "_flashEFX", flashEffect);
        var giftWindow = Obj("GiftWindow", null, 0, hiddenY, false);
        Label("GiftText", giftWindow, "Free gift!");
        // One coin spot and the shared coin and scale effects serve the gift screen, its coin
        // effects parented to the canvas.
        Add<GiftScreen>(Obj("GiftScreen"), "_screen", giftWindow, "_anchorCenter", center.transform,
            "_buttonGift", Button("GetGiftButton", giftWindow), "_buttonGift2", Button("GetGiftButton2", giftWindow),
            "_listTransformCoins", new List<Transform> { Obj("GiftCoinSpot", giftWindow).transform }, "_prefabCoin", coinEffect,
            "_prefabScaleEFX", scaleEffect, "_parentCoinsEFX", canvas.transform, "_cashierText", Label("CashierText", giftWindow),
            "_cashier", Sprite("Cashier", giftWindow).gameObject);

        // Popups.
        var rate = Obj("RateWindow", null, 0, 0, false);
        // Unlike the other windows, the rate window starts at y = 0, hidden only by being
        // inactive.
        Label("RateText", rate, "Enjoying the game? Rate it!");
        // Each popup's background is a separate root object that starts inactive.
        Add<RateGamePopup>(Obj("RateGamePopup"), "_window", rate, "_background", Obj("RateBackground", active: false));
        var exit = Obj("ExitWindow", null, 0, hiddenY, false);
        Label("ExitText", exit, "Leave the bar?");
        Add<ExitPopup>(Obj("ExitPopup"), "_window", exit, "_background", Obj("ExitBackground", active: false), "_anchorCenter", center.transform);
        var buy = Obj("BuyWindow", null, 0, hiddenY, false);
        Label("BuyText", buy, "No more ads: get a bartender in the store");
        // BuyPopup gets the store object so it can lead the player there.
        Add<BuyPopup>(Obj("BuyPopup"), "_window", buy, "_background", Obj("BuyBackground", active: false),
            "_storeScreen", store, "_anchorCenter", center.transform);
    }
}
