/*
 * Builds every scene of the game in code: Register makes the shared data once, then tells
 * SceneManager which builder to run for each scene name, one per level. Each builder creates
 * objects through the small helpers, sets inspector values, and wires events and buttons to script
 * methods. MakeData must run before any builder, because the builders read levelsData, worldData,
 * colorSwap and font from static fields. Objects are created in an order that lets later wiring
 * refer to earlier ones, such as tutorial hands pointing at level buttons or polygon corners. The
 * level builder varies its layout with the level's number and its screen-wrap flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoozyUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, as the engine would load them from the project: the objects,
/// the inspector's values, and the events and buttons wired to the scripts' methods. Art is blank.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Level 5 (WrapLevel) is the screen-wrap level. Layers 8 and 9 become the masks 256 and 512
    /// for polygons and wrap edges.
    /// </summary>
    public const int LevelCount = 16, WrapLevel = 5, PolygonLayer = 8, WrapLayer = 9;
    /// <summary>
    /// Key colours painted into the player sprite. colorSwap lists them as the colours to replace
    /// with each world's main, middle and contrast colours.
    /// </summary>
    public static readonly Color MainKey = new Color(1, 0, 1), MiddleKey = new Color(0, 1, 1), ContrastKey = new Color(1, 1, 0);
    public static LevelsData levelsData;
    public static WorldData worldData;
    static ColorSwap colorSwap;
    static Font font;

    public static void Register()
    {
        // levelsData acts as the done flag: after the first call the data and the scene
        // registrations already exist.
        if (levelsData != null) return;
        MakeData();
        SceneManager.Register("Start", BuildStart);
        SceneManager.Register("World Map", BuildWorldMap);
        SceneManager.Register("Loading Screen", BuildLoadingScreen);
        // Each level is registered under its levelName, "Level 1" to "Level 16", and the lambda
        // captures its own Level.
        foreach (Level level in levelsData.levels) SceneManager.Register(level.levelName, () => BuildLevel(level));
    }

    #region Helpers
    /// <summary>
    /// Position is local to the parent because SetParent keeps local values (worldPositionStays
    /// false). Activation is set last, after parenting and placement.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true, bool rect = false)
    {
        var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    static GameObject UI(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        return Obj(name, parent, x, y, active, true);
    }

    /// <summary>
    /// init runs right after the component is added, so builders can fill fields and build child
    /// objects inside it.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        T c = go.AddComponent<T>();
        if (init != null) init(c);
        return c;
    }

    static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
    {
        // Uses the static font, which MakeData sets before any scene is built.
        return Add<Text>(UI(name, parent, x, y), t => { t.text = text; t.font = font; });
    }

    /// <summary>
    /// Every button gets an Image, then a Button. A click action is only added when given, so some
    /// buttons are wired later or by other scripts.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction click = null, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = UI(name, parent, x, y, active);
        Add<Image>(go);
        var button = Add<Button>(go);
        if (click != null) button.onClick.AddListener(click);
        return button;
    }

    /// <summary>
    /// Always a 2×2 texture; the pixels are written only when exactly four colours are given,
    /// filling the texture's four pixels.
    /// </summary>
    static Sprite Blank(string name, params Color[] pixels)
    {
        var texture = new Texture2D(2, 2);
        if (pixels.Length == 4)
        {
            texture.SetPixels(pixels);
            texture.Apply();
        }
        return Sprite.Create(texture, name);
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }
    #endregion

    #region Data
    /// <summary>
    /// Each world's sprites are named after the world; the three colours are what the colour swap
    /// puts in place of the key colours.
    /// </summary>
    static WorldClass World(string name, Color main, Color middle, Color contrast)
    {
        return new WorldClass
        {
            background = Blank(name + " Background"), levelBackground = Blank(name + " Level Background"),
            gemIcon = Blank(name + " Gem"), innerPicture = Blank(name + " Picture"),
            mainColor = main, middleColor = middle, contrastColor = contrast
        };
    }

    static void MakeData()
    {
        font = new Font { name = "Numbers" };
        worldData = ScriptableObject.CreateInstance<WorldData>();
        worldData.worlds = new List<WorldClass>
        {
            World("Forest", new Color(0.2f, 0.6f, 0.3f), new Color(0.6f, 0.8f, 0.4f), new Color(1f, 0.9f, 0.2f)),
            World("Ocean", new Color(0.1f, 0.3f, 0.7f), new Color(0.4f, 0.6f, 0.9f), new Color(1f, 0.5f, 0.1f)),
        };
        levelsData = ScriptableObject.CreateInstance<LevelsData>();
        levelsData.levels = new List<Level>();
        // worldIndex is i / levelsPerWorld, so consecutive runs of levelsPerWorld levels share a
        // world. Level 1 is described as "Tutorial" and level 5 as "Screen wrap". The wrap level
        // needs 1 jump and 1 collectable; the others need 3 and 2.
        for (int i = 0; i < LevelCount; i++)
        {
            bool wrap = i + 1 == WrapLevel;
            levelsData.levels.Add(new Level
            {
                levelName = "Level " + (i + 1), levelNum = i + 1, worldIndex = i / WorldData.levelsPerWorld,
                levelDescription = i == 0 ? "Tutorial" : wrap ? "Screen wrap" : "", useScreenWrapping = wrap,
                jumpsGoal = wrap ? 1 : 3, collectablesGoal = wrap ? 1 : 2
            });
        }
        colorSwap = ScriptableObject.CreateInstance<ColorSwap>();
        colorSwap.setWorldColors = true;
        colorSwap.worldColorsToSwap = new List<WorldColorSwap>
        {
            new WorldColorSwap { colorType = ColorTypes.Main, colorToSwap = MainKey },
            new WorldColorSwap { colorType = ColorTypes.Middle, colorToSwap = MiddleKey },
            new WorldColorSwap { colorType = ColorTypes.Contrast, colorToSwap = ContrastKey },
        };
        colorSwap.setCustomColors = true;
        // Black, the fourth key in the player sprite, is swapped to dark grey regardless of world.
        colorSwap.customColorsToSwap = new List<CustomColorSwap> { new CustomColorSwap { colorToSwap = Color.black, swapTo = new Color(0.2f, 0.2f, 0.2f) } };
    }
    #endregion

    #region Start
    static void BuildStart()
    {
        GameObject managers = Obj("Managers");
        Add<AudioListener>(managers);
        // Every manager is flagged keepAcrossScenes.
        Add<SaveManager>(managers, m => m.keepAcrossScenes = true);
        Add<AnalyticsManager>(managers, m => m.keepAcrossScenes = true);
        Add<CurrencyManager>(managers, m => m.keepAcrossScenes = true);
        Add<PurchaseManager>(managers, m => m.keepAcrossScenes = true);
        Add<TimeTrialManager>(managers, m => m.keepAcrossScenes = true);
        Add<AdsManager>(managers, m => m.keepAcrossScenes = true);
        // Kept in a variable because the TimeManager below wires its OnTimeSetup to this
        // component's methods; the lives manager must therefore be added first.
        var lives = Add<LivesManager>(managers, m => m.keepAcrossScenes = true);
        Add<TimeManager>(managers, m =>
        {
            m.keepAcrossScenes = true;
            m.OnTimeSetup = new GameEvent();
            // Listeners run in the order added: lives, then wait time, then restart count.
            m.OnTimeSetup.AddListener(lives.SetupLives);
            m.OnTimeSetup.AddListener(lives.SetupWaitTime);
            m.OnTimeSetup.AddListener(lives.SetupRestartCount);
        });
        Add<AudioManager>(managers, m =>
        {
            m.keepAcrossScenes = true;
            // Both audio sources sit on the same Managers object as the AudioManager.
            m.musicSource = Add<AudioSource>(managers, s => s.clip = Clip("theme"));
            m.sfxSource = Add<AudioSource>(managers);
            m.cramble = Clip("cramble");
            m.win = Clip("win");
            m.die = Clip("die");
        });
        // The tutorial scene is the first level's name, "Level 1"; the other scene is the world
        // map.
        Add<LoadWorldMap>(Obj("Load World Map"), l => { l.WorldMapSceneName = "World Map"; l.TutorialSceneName = levelsData.levels[0].levelName; });
    }
    #endregion

    #region Loading Screen
    static void BuildLoadingScreen()
    {
        GameObject camera = Obj("Loading Camera", null, 0, 0);
        Add<Camera>(camera, c => c.orthographicSize = 10);
        GameObject canvas = UI("Loading Canvas", null);
        Add<Canvas>(canvas);
        Add<CanvasScaler>(canvas, s => s.referenceResolution = new Vector2(Screen.width, Screen.height));
        GameObject group = UI("Loading Background", canvas.transform);
        Add<CanvasGroup>(group);
        Add<Image>(group);
        var shapes = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // The four shapes sit in a row at x 200, 400, 600 and 800, y 400; their bodies are
            // kinematic.
            shapes[i] = UI("Loading Shape " + (i + 1), canvas.transform, 200 + 200 * i, 400);
            Add<Image>(shapes[i]);
            Add<Rigidbody2D>(shapes[i], r => r.isKinematic = true);
        }
        Add<LoadingManager>(Obj("Loading Manager"), m =>
        {
            m.MainCamera = camera;
            m.LoadingCanvas = canvas.GetComponent<Canvas>();
            m.BGGroup = group;
            m.Shapes = shapes;
        });
    }
    #endregion

    #region Shared
    static Camera MainCamera()
    {
        GameObject go = Obj("Main Camera", null, 0, 0);
        // z of -10 puts the camera in front of the z = 0 plane where the objects are built.
        go.transform.localPosition = new Vector3(0, 0, -10);
        go.tag = "MainCamera";
        Add<AudioListener>(go);
        Add<AudioListenerKiller>(go);
        return Add<Camera>(go, c => c.orthographicSize = 5);
    }

    static GameObject Canvas(string name)
    {
        GameObject canvas = UI(name, null);
        Add<Canvas>(canvas);
        // Reference resolution is the screen size at build time.
        Add<CanvasScaler>(canvas, s => s.referenceResolution = new Vector2(Screen.width, Screen.height));
        Add<AssignCameraToCanvas>(canvas, a => a.distance = 10);
        return canvas;
    }

    static TutorialManager Tutorial(Transform canvas)
    {
        GameObject root = UI("Tutorial", canvas);
        // The whole tutorial hierarchy is built inside init, so every field is set as soon as the
        // component exists.
        return Add<TutorialManager>(root, t =>
        {
            t.handObject = UI("Hand", root.transform);
            Add<Image>(t.handObject);
            t.handTouchArea = Btn("Hand Touch Area", t.handObject.transform);
            t.arrowObject = UI("Arrow", root.transform);
            t.backgroundBlockGroup = UI("Tutorial Overlay", root.transform);
            t.circleMasking = UI("Tutorial Mask", t.backgroundBlockGroup.transform).transform;
            t.dialogueCharacterObject = UI("Dialogue", root.transform);
            t.characterObject = UI("Character", t.dialogueCharacterObject.transform);
            t.boxObject = UI("Dialogue Box", t.dialogueCharacterObject.transform);
            t.textBox = Label("Dialogue Text", t.boxObject.transform);
        });
    }
    #endregion

    #region World Map
    /// <summary>
    /// Builds one world page with its level buttons and runs SetupWorld on it; used both in the map
    /// and for the world prefab.
    /// </summary>
    static WorldElement BuildWorld(int index, Transform container)
    {
        // Worlds are laid side by side, 1000 units apart, in the scroll container.
        GameObject world = UI("World " + (index + 1), container, index * 1000, 0);
        var element = Add<WorldElement>(world);
        element.animator = Add<Animator>(world);
        element.levelButtons = new List<WorldMapButton>();
        element.innerPic = new[] { Add<Image>(UI("Inner Picture", world.transform)) };
        element.affectedByColor = new[] { Add<Image>(UI("Frame", world.transform)) };
        element.octagons = new[] { Add<Image>(UI("Octagon", world.transform)) };
        for (int i = 0; i < WorldData.levelsPerWorld; i++)
        {
            // Button names count across worlds: with index 1, button i is named index ×
            // levelsPerWorld + i + 1. Buttons step 110 apart from x 100 at y 400.
            Button button = Btn("Level Button " + (index * WorldData.levelsPerWorld + i + 1), world.transform, null, 100 + 110 * i, 400);
            Add<ButtonIgnoreAlpha>(button.gameObject);
            element.levelButtons.Add(Add<WorldMapButton>(button.gameObject, b =>
            {
                b.button = button;
                b.OnButtonPressed = new GameEvent();
                b.square = UI("Square", button.transform, 0, 40);
                // Three stars, hidden at first, at x -20, 0 and 20 below the button; the square
                // sits above it.
                b.stars = Enumerable.Range(1, 3).Select(s => UI("Star " + s, button.transform, 20 * s - 40, -40, false)).ToList();
                b.levelNumText = Label("Number", button.transform);
            }));
        }
        // As the editor's Add a World button left it in the saved scene.
        element.SetupWorld(Math.Max(index, 0), worldData, levelsData);
        element.ApplyFontsToButton(font);
        return element;
    }

    static void BuildWorldMap()
    {
        MainCamera();
        GameObject canvas = Canvas("Canvas");
        TutorialManager tutorial = Tutorial(canvas.transform);

        GameObject container = UI("Worlds", canvas.transform);
        GameObject indicators = UI("Indicators", canvas.transform, 500, 40);
        var scroll = Add<WorldScrollController>(UI("Scroll", canvas.transform), s => s.content = container.GetComponent<RectTransform>());
        var elements = new List<WorldElement>();
        var indicatorList = new List<GameObject>();
        for (int i = 0; i < worldData.worlds.Count; i++)
        {
            // Worlds are built before the tutorials below, which point at their level buttons.
            elements.Add(BuildWorld(i, container.transform));
            indicatorList.Add(UI("Indicator " + (i + 1), indicators.transform, 30 * i));
        }
        Text starsNeeded = Label("Stars Needed", canvas.transform, "", 500, 700);
        Add<LoadLevelAnimEvent>(UI("Map Animation", canvas.transform));

        var watchWindow = Add<WatchLivesUI>(UI("Watch Ad Window", canvas.transform, 500, 400, false));
        watchWindow.rewardText = Label("Reward", watchWindow.transform);
        Btn("Watch Button", watchWindow.transform, watchWindow.WatchAd);
        Btn("Close Window Button", watchWindow.transform, () => watchWindow.gameObject.SetActive(false));

        GameObject lives = UI("Lives", canvas.transform, 900, 760);
        Add<WorldLifeDisplay>(lives, w =>
        {
            w.nextLifeDisplay = Add<CanvasGroup>(UI("Next Life", lives.transform));
            w.timerText = Label("Life Timer", w.nextLifeDisplay.transform);
            w.heartText = Label("Hearts", lives.transform);
            // The add-lives button opens the watch window made just above.
            w.addLivesButton = Btn("Add Lives Button", lives.transform, watchWindow.ShowWindow).gameObject;
            w.watchAdWindow = watchWindow;
        });

        GameObject confirm = UI("Confirm", canvas.transform);
        var confirmPanel = Add<WorldConfirmPanel>(confirm, c =>
        {
            c.panel = UI("Confirm Panel", confirm.transform, 500, 400, false);
            c.levelText = Label("Confirm Level Text", c.panel.transform);
        });
        // confirmPanel.panel was set in init, so the play and close buttons can be parented to it
        // here.
        Btn("Play Level Button", confirmPanel.panel.transform, confirmPanel.PlayLevel);
        Btn("Close Button", confirmPanel.panel.transform, () => confirmPanel.panel.SetActive(false));

        GameObject creditsPanel = UI("Credits Panel", canvas.transform, 500, 400, false);
        var credits = Add<Credits>(creditsPanel, c =>
        {
            // The credits text is fixed and built here; the scroll content (600×600) is taller
            // than its viewport (600×400).
            c.creditsTextFile = new TextAsset("Credits\n\nDesign, code and art: the game's team\nMusic: the game's team\n\nThank you for playing!") { name = "Credits" };
            c.CreditsScrollbar = Add<ScrollRect>(UI("Credits Scroll", creditsPanel.transform));
            c.CreditsScrollbar.viewport = c.CreditsScrollbar.GetComponent<RectTransform>();
            c.CreditsScrollbar.viewport.sizeDelta = new Vector2(600, 400);
            c.ContentTransform = UI("Credits Content", c.CreditsScrollbar.transform).GetComponent<RectTransform>();
            c.ContentTransform.sizeDelta = new Vector2(600, 600);
            c.CreditsScrollbar.content = c.ContentTransform;
            c.textUI = Label("Credits Text", c.ContentTransform);
            c.OnCreditsFinish = new UnityEvent();
            // The panel is hidden when the credits finish.
            c.OnCreditsFinish.AddListener(() => creditsPanel.SetActive(false));
        });
        // The panel is activated before OnDisplay is called.
        Button creditsButton = Btn("Credits Button", canvas.transform, () => { creditsPanel.SetActive(true); credits.OnDisplay(); }, 50, 50);
        var sharer = Add<Sharer>(UI("Sharer", canvas.transform));
        Button shareButton = Btn("Share Button", canvas.transform, sharer.ShareGeneric, 150, 50);
        Button buyButton = Btn("Buy Coins Button", canvas.transform, () => PurchaseManager.instance.Purchase100Coins("world_map"), 250, 50);
        Btn("Restore Purchases Button", canvas.transform, () => PurchaseManager.instance.RestorePurchases(), 350, 50);

        GameObject world = Obj("World Manager");
        // The credits, share and buy buttons are the objects listed for
        // DisableObjectsDuringTutorial.
        var disable = Add<DisableObjectsDuringTutorial>(world, d => d.disableList = new List<GameObject> { creditsButton.gameObject, shareButton.gameObject, buyButton.gameObject });
        var manager = Add<WorldManager>(world, m =>
        {
            m.levelsData = levelsData;
            m.worldData = worldData;
            m.worldLockedWarning = starsNeeded;
            m.container = container;
            m.indicatorParent = indicators;
            m.scrollController = scroll;
            m.worldElements = elements;
            m.indicators = indicatorList;
            m.numberFont = font;
            m.OnUnlockNewWorld = new GameEvent();
            m.OnWorldMapSetup = new GameEvent();
            // Prefabs are made through Engine.Prefab from a builder function.
            m.mapPlayerPrefab = Engine.Prefab(() =>
            {
                GameObject player = Obj("Map Player");
                Add<SpriteRenderer>(player);
                Add<MapPlayerController>(player);
                return player;
            });
            // The world prefab is built with index 1 and no parent.
            m.worldPrefab = Engine.Prefab(() => BuildWorld(1, null).gameObject);
            m.indicatorPrefab = Engine.Prefab(() => UI("Indicator", null));
        });
        var worldTutorial = Add<WorldTutorialController>(world, w =>
        {
            w.tutorial1 = Add<WorldMapTutorial>(UI("Level 3 Tutorial", canvas.transform), t =>
            {
                t.useManualButton = true;
                t.useHand = true;
                // The hand points at the first world's third level button, matching the tutorial's
                // name.
                t.handLocation = elements[0].levelButtons[2].transform;
                t.useCharacter = true;
                t.characterText = "Tap here to play the next level!";
                t.delay = 1f;
            });
        });
        // These listeners run in this order when OnWorldMapSetup fires.
        manager.OnWorldMapSetup.AddListener(Add<AudioPitcherController>(world).ResetPitch);
        manager.OnWorldMapSetup.AddListener(disable.Setup);
        manager.OnWorldMapSetup.AddListener(worldTutorial.Setup);

        Button play = Btn("Play Button", canvas.transform, null, 500, 100);
        var playButton = Add<UIButton>(play.gameObject);
        // The plain Button forwards to the UIButton. Host's click prefers the Button, so "click
        // Play Button" passes through this forward.
        play.onClick.AddListener(playButton.OnClick.Invoke);
        // Presses the current level's button: all worlds' buttons are flattened in order and
        // indexed at GetCurrentLevel() - 1, so level 3 gives index 2, "Level Button 3".
        playButton.OnClick.AddListener(() => manager.worldElements.SelectMany(e => e.levelButtons).ElementAt(manager.GetCurrentLevel() - 1).button.onClick.Invoke());
        Add<MainMenuTutorial>(UI("Main Menu Tutorial", canvas.transform), t =>
        {
            t.on = true;
            t.handLocation = play.transform;
            t.buttonsToRegister = elements.SelectMany(e => e.levelButtons).Select(b => b.button).ToArray();
            t.playButton = playButton;
        });
    }
    #endregion

    #region Levels
    /// <summary>
    /// Builds a 3×3 square shape. The start shape is tagged "Current Polygon", the goal shape holds
    /// a gem, and a crumbling shape gets cracks and an Explodable.
    /// </summary>
    static PolygonController Polygon(string name, float x, bool start, bool goal, bool crumble)
    {
        const float half = 1.5f;
        GameObject go = Obj(name, null, x, 0);
        go.layer = PolygonLayer;
        if (start) go.tag = "Current Polygon";
        Add<SpriteRenderer>(go, s => s.sprite = Blank(name));
        // Radius 1.5 × 1.4142 ≈ 2.12, reaching the square's corners.
        Add<CircleCollider2D>(go, c => c.radius = half * 1.4142f);
        var polygon = Add<PolygonController>(go, p =>
        {
            // 1 << 8 gives 256, the mask for the polygon layer.
            p.polygonLayer = 1 << PolygonLayer;
            p.lines = new GameObject[0];
            p.eyes = Obj("Eyes", go.transform);
            p.explodableSprites = new GameObject[0];
            // Corners run top-left, top-right, bottom-right, bottom-left, so index 2 is
            // bottom-right. Each has a hidden Edge sprite as its first child.
            p.corners = new[] { new Vector2(-half, half), new Vector2(half, half), new Vector2(half, -half), new Vector2(-half, -half) }
                .Select((c, i) =>
                {
                    GameObject corner = Obj("Corner " + i, go.transform, c.x, c.y);
                    Add<SpriteRenderer>(Obj("Edge", corner.transform, 0, 0, false));
                    return corner;
                }).ToArray();
        });
        if (crumble)
        {
            polygon.canCrumble = true;
            polygon.explodableSprites = new[] { Obj("Cracks", go.transform) };
            Add<Explodable>(go);
        }
        if (goal) Add<GemGoal>(Obj("Gem", go.transform), g => g.spriteRenderer = Add<SpriteRenderer>(g.gameObject));
        return polygon;
    }

    static void Coin(int number, float x)
    {
        GameObject coin = Obj("Coin " + number, null, x, 0);
        Add<SpriteRenderer>(coin);
        Add<CircleCollider2D>(coin, c => c.radius = 0.9f);
        Add<CollectableScript>(coin, c => c.speed = 30f);
    }

    static LevelUIManager LevelUI(GameObject canvas, out StarAppear starAppear)
    {
        Transform root = canvas.transform;
        var ui = Add<LevelUIManager>(canvas);
        starAppear = Add<StarAppear>(canvas);
        ui.scorePanel = UI("Score Panel", root);
        ui.coinScoreText = Label("Coin Score", ui.scorePanel.transform, "", 100, 760);
        // Tagged "Coin Text".
        ui.coinScoreText.tag = "Coin Text";
        ui.jumpScoreText = Label("Jump Score", ui.scorePanel.transform, "", 250, 760);
        Add<UpdateTimeText>(ui.scorePanel, u => u.countText = Label("Time", ui.scorePanel.transform, "", 400, 760));
        ui.currentLevelPanel = UI("Current Level Panel", root);
        ui.currentLevelText = Label("Current Level", ui.currentLevelPanel.transform, "", 500, 760);
        ui.worldLevelText = Label("World Level", ui.currentLevelPanel.transform);
        ui.heartNum = Label("Hearts", root, "", 900, 760);
        ui.coinText = Label("Coins", root, "", 800, 760);
        ui.lifeCountElement = Add<UIElement>(UI("Life Count", root, 900, 700, false));
        ui.lifeCountText = Label("Life Count Text", ui.lifeCountElement.transform);
        ui.timeTrialCompletePanel = UI("Time Trial Complete Panel", root, 500, 400, false);
        Add<InitTimeTrialComplete>(ui.timeTrialCompletePanel);
        Add<Text>(ui.timeTrialCompletePanel);
        Add<ActivateTrialCompletePanel>(ui.timeTrialCompletePanel, a => a.trialCompletPanel = ui.timeTrialCompletePanel);
        GameObject timePanel = UI("Time Panel", root, 400, 700, false);
        Add<SetTimePanel>(canvas, s => s.timePanel = timePanel);

        ui.levelCompletePanel = UI("Level Complete Panel", root, 500, 400, false);
        Transform complete = ui.levelCompletePanel.transform;
        ui.levelCompletedText = Label("Level Completed", complete);
        ui.stars = Enumerable.Range(1, 3).Select(i => UI("Star " + i, complete)).ToArray();
        // Range(2, 2) yields 2 and 3, so only stars 2 and 3 have empty holes.
        ui.starHoles = Enumerable.Range(2, 2).Select(i => UI("Empty Star " + i, complete)).ToArray();
        starAppear.star2Text = Label("Star 2 Text", complete);
        starAppear.star3Text = Label("Star 3 Text", complete);
        ui.coinTextAfterWin = Label("Coins After Win", complete);
        ui.adDoubleCoinButton = Btn("Double Coins Button", complete);
        Add<AssignDoubleCoin>(ui.adDoubleCoinButton.gameObject, a => a.yourButton = ui.adDoubleCoinButton);
        var sharer = Add<Sharer>(ui.levelCompletePanel);
        Btn("Share Button", complete, sharer.ShareLevelComplete);

        ui.gameOverPanel = UI("Game Over Panel", root, 500, 400, false);
        Transform over = ui.gameOverPanel.transform;
        ui.levelLostText = Label("Level Lost", over);
        ui.coinResultText = Label("Coin Result", over);
        ui.jumpResultText = Label("Jump Result", over);
        ui.requiredCoinText = Label("Required Coins", over);
        ui.coinContinueButton = Btn("Continue Coins Button", over);
        Add<AssignAdButton>(ui.coinContinueButton.gameObject, a => a.yourButton = ui.coinContinueButton);
        Button adContinue = Btn("Continue Ad Button", over);
        Add<assignContinueButton>(adContinue.gameObject, a => a.yourButton = adContinue);
        Button noThanks = Btn("No Thanks Button", over);
        Add<AssignAdsButton>(noThanks.gameObject, a => a.yourButton = noThanks);

        // Unlike the other panels, this one is built active.
        ui.noLivesPanel = UI("No Lives Panel", root, 500, 400);
        Label("No Lives Text", ui.noLivesPanel.transform, "No lives left!");
        return ui;
    }

    static void BuildLevel(Level level)
    {
        bool tutorial = level.levelNum == 1, wrap = level.useScreenWrapping;
        Camera camera = MainCamera();
        var cameraController = Add<CameraController>(camera.gameObject, c => c.OnCameraEdge = new GameEvent());
        Add<CameraScaler>(Obj("Camera Scaler"), s => s.manualOrthographicSize = 10);
        GameObject canvas = Canvas("Canvas");
        LevelUIManager ui = LevelUI(canvas, out StarAppear starAppear);
        TutorialManager tutorialManager = Tutorial(canvas.transform);

        GameObject background = Obj("Background");
        var backgroundController = Add<LevelBackgroundController>(background, b =>
        {
            b.BGSprite = Add<Image>(UI("Background Sprite", canvas.transform));
            b.BGOverlayColor = Add<Image>(UI("Background Overlay", canvas.transform));
            b.BGDarkener = Add<Image>(UI("Background Darkener", canvas.transform), i => i.color = Color.black);
        });

        // The wrap level has two shapes at x 7 and -7; the others have four at -9, -3, 3 and 9.
        float[] xs = wrap ? new[] { 7f, -7f } : new[] { -9f, -3f, 3f, 9f };
        GameObject playerPrefab = Engine.Prefab(() =>
        {
            GameObject player = Obj("Player");
            player.tag = "Player";
            Add<CircleCollider2D>(player, c => c.radius = 0.5f);
            Add<PlayerController>(player, p =>
            {
                p.head = Obj("Head", player.transform).transform;
                p.RayCastPoint = Obj("Ray Cast Point", player.transform).transform;
            });
            // The four pixels are the three key colours and black, so the colour swap can recolour
            // each.
            var sprite = Add<SpriteRenderer>(player, s => s.sprite = Blank("Player", MainKey, MiddleKey, ContrastKey, Color.black));
            Add<SpriteColorSwapper>(player, s => { s.spriteRenderer = sprite; s.colorSwap = colorSwap; });
            Add<TrailRenderer>(player);
            Add<CustomSortingOrder>(player);
            return player;
        });
        // Reaching the camera edge shakes the camera.
        cameraController.OnCameraEdge.AddListener(cameraController.StartShake);

        // The first shape is the start and the last is the goal. The second crumbles only on even
        // levels that are neither tutorial nor wrap: level 4's shape at -3 crumbles, level 3 has
        // none.
        PolygonController[] polygons = xs.Select((x, i) => Polygon("Polygon " + (i + 1), x, i == 0, i == xs.Length - 1, !tutorial && !wrap && i == 1 && level.levelNum % 2 == 0)).ToArray();
        // The wrap level's coin at -10.5 lies beyond the left shape; otherwise coins at -6 and 0
        // sit between shapes.
        if (wrap) Coin(1, -10.5f);
        else { Coin(1, -6f); Coin(2, 0f); }

        // Built inactive; its trigger edges are on layer 9, masked as 512.
        GameObject screenWrap = Obj("Screen Wrap", null, 0, 0, false);
        Add<ScreenWrapManager>(screenWrap, s =>
        {
            s.layerMask = 1 << WrapLayer;
            Collider2D Edge(string name, float w, float h)
            {
                GameObject edge = Obj(name, screenWrap.transform);
                edge.layer = WrapLayer;
                Add<ScreenWrapCollider>(edge);
                return Add<BoxCollider2D>(edge, b => b.size = new Vector2(w, h));
            }
            // Side edges are 2×24 and top and bottom edges 29×2.
            s.leftCollider = Edge("Left Edge", 2, 24);
            s.rightCollider = Edge("Right Edge", 2, 24);
            s.topCollider = Edge("Top Edge", 29, 2);
            s.bottomCollider = Edge("Bottom Edge", 29, 2);
        });

        ScreenWrapTutorial screenWrapTutorial = null;
        if (tutorial)
        {
            // Shows the Edge sprite on the second shape's bottom-right corner, where the tutorial
            // arrow points.
            polygons[1].corners[2].transform.GetChild(0).gameObject.SetActive(true);
            Add<LevelTutorialObject>(Obj("Level Tutorial"), t =>
            {
                t.OnCompleteTutorial = new UnityEvent();
                t.OnCompleteTutorial.AddListener(tutorialManager.ResetTutorial);
                // Steps in shape order: the first shape's step stops for a tap with hand and text,
                // the second shows an arrow, and the third frees the player.
                t.polygonsOrder = new List<LevelTutorialClass>
                {
                    new LevelTutorialClass { polygon = polygons[0].gameObject, manualStop = true, cornerCount = 1, loopCount = 2,
                        useCharacter = true, tutorialText = "Tap to leap to the next shape!", useHand = true, handLocation = polygons[0].corners[2].transform },
                    new LevelTutorialClass { polygon = polygons[1].gameObject, loopCount = 0, useArrow = true, arrowLocation = polygons[1].corners[2].transform },
                    new LevelTutorialClass { polygon = polygons[2].gameObject, freePlayer = true },
                };
            });
        }
        if (wrap)
        {
            GameObject wrapTutorial = Obj("Wrap Tutorial");
            screenWrapTutorial = Add<ScreenWrapTutorial>(wrapTutorial);
            Add<LevelTutorialObject>(wrapTutorial, t =>
            {
                // This tutorial object starts disabled.
                t.enabled = false;
                t.OnCompleteTutorial = new UnityEvent();
                t.OnCompleteTutorial.AddListener(screenWrapTutorial.EndScreenWrap);
                t.polygonsOrder = new List<LevelTutorialClass>
                {
                    new LevelTutorialClass { polygon = polygons[0].gameObject, manualStop = true, cornerCount = 1, loopCount = 0,
                        useCharacter = true, tutorialText = "Leap off the edge to come back on the other side!" },
                    new LevelTutorialClass { polygon = polygons[1].gameObject, freePlayer = true },
                };
            });
        }

        GameObject levelObject = Obj("Level");
        var scoring = Add<ScoringManager>(levelObject);
        var restart = Add<RestartController>(levelObject);
        var pitcher = Add<AudioPitcherController>(levelObject, a => a.minPitch = 0.6f);
        var hint = Add<HintPowerUp>(levelObject, h =>
        {
            h.goldGlowColor = new Color(1f, 0.84f, 0f);
            // Every shape but the goal gets a highlight on its bottom-right corner.
            h.edges = polygons.Take(polygons.Length - 1).Select(p => new EdgeHighlight { polygon = p, cornerIndex = 2 }).ToList();
        });
        Add<InputFeedback>(levelObject, f => f.feedbackParticlePrefab = Engine.Prefab(() => Obj("Tap Feedback Prefab")));
        Add<Timer>(levelObject);
        Add<PolygonColor>(levelObject);
        var levelManager = Add<LevelManager>(levelObject, m =>
        {
            m.levelsData = levelsData;
            m.worldData = worldData;
            m.screenWrapController = screenWrap;
            // playerPrefab is a non-public field, so it is set through reflection.
            typeof(LevelManager).GetField("playerPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(m, playerPrefab);
            m.OnInitializeLevel = new GameEvent();
            m.OnSetupLevel = new GameEvent();
        });
        // Setup listeners run in this order. Only the last shape holds a GemGoal, so
        // GetComponentInChildren finds it there.
        levelManager.OnSetupLevel.AddListener(scoring.SetupScoringManager);
        levelManager.OnSetupLevel.AddListener(backgroundController.SetupOverlay);
        levelManager.OnSetupLevel.AddListener(polygons.Last().GetComponentInChildren<GemGoal>().Setup);
        levelManager.OnSetupLevel.AddListener(pitcher.DelayedSetup);
        // screenWrapTutorial is null except on the wrap level, hence the check.
        if (wrap) levelManager.OnSetupLevel.AddListener(screenWrapTutorial.SetupWrapMode);

        ui.hintButton = Btn("Hint Button", canvas.transform, hint.EnableEnableHighlightedEdge, 100, 50);
        ui.retryButton = Btn("Retry Button", canvas.transform, restart.RestartGame, 200, 50);
        ui.pauseButton = Btn("Map Button", canvas.transform, levelManager.ReturnToWorldMap, 300, 50);
        Btn("Add Hearts Button", canvas.transform, Add<AddHeart>(canvas, a => a.heartNum = ui.heartNum).AddHeartWithAD, 400, 50);
        Transform complete = ui.levelCompletePanel.transform;
        Button next = Btn("Next Level Button", complete, levelManager.LoadNextLevel);
        // ApplyButtonDelay is given the next-level button as its target.
        Add<ApplyButtonDelay>(next.gameObject, d => d.TargetButton = next);
        Btn("Home Button", complete, levelManager.ReturnToWorldMap);
        // The score panel is listed in gameobjectsToDisable.
        Add<LevelCompletePanel>(ui.levelCompletePanel, p => p.gameobjectsToDisable = new[] { ui.scorePanel });

    }
    #endregion
}
