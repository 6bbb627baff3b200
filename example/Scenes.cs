/*
 * Builds every scene in code by creating its objects, components and blank sprites, then assigning
 * the fields its scripts read. Register hands each scene's builder to Host.AddScene under its
 * scene name. The two level scenes share one builder, Level, which differs only in its cat queue
 * and background. Helpers stack: Obj places a child by local position, SpriteObj adds a sprite, Ui
 * adds a RectTransform, and Label and Btn build on Ui. Within a builder, an object must exist
 * before a field or listener can point at it, and Level applies materials and the background only
 * after every piece is placed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built in code as their scene files would hold them: only the objects, components,
/// prefabs and wiring that the scripts look up, with blank placeholder sprites and empty clips.
/// Build order: Loader, MainMenu, Level1, Level2.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.AddScene("Loader", Loader);
        Host.AddScene("MainMenu", MainMenu);
        // These arrays go to GameManager.m_CatQueue beside m_CatTemplates, which Level fills in
        // the fixed order ClassicCat, PhotonCat, SuperpositionCat; Level2 uses the same three
        // numbers, starting from 2.
        Host.AddScene("Level1", () => Level(new[] { 0, 1, 2 }, BackgroundManager.BackgroundType.OPTICS_LAB));
        Host.AddScene("Level2", () => Level(new[] { 2, 0, 1 }, BackgroundManager.BackgroundType.WHITEBOARD));
    }

    // ---- Building blocks ----

    static Sprite Blank(string name, int width, int height)
    {
        // The pivot is at the centre and there are 100 pixels per unit, so a 4000 by 4000 sprite
        // spans 40 by 40 world units and a 100 by 100 one spans exactly one unit.
        Sprite sprite = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100f);
        sprite.name = name;
        return sprite;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static GameObject Obj(string name, Transform parent, float x, float y)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local transform as given instead of preserving a world position,
        // so x and y below are relative to the parent, or world coordinates when parent is null.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>An object showing a blank sprite of the given size in pixels, 100 to the unit.</summary>
    static GameObject SpriteObj(string name, Transform parent, float x, float y, int width, int height)
    {
        GameObject go = Obj(name, parent, x, y);
        go.AddComponent<SpriteRenderer>().sprite = Blank(name, width, height);
        return go;
    }

    static ParticleSystem Effect(string name)
    {
        GameObject go = new GameObject(name);
        ParticleSystem particles = go.AddComponent<ParticleSystem>();
        Host.MarkPrefab(go);
        return particles;
    }

    static Canvas NewCanvas(string name)
    {
        Canvas canvas = new GameObject(name).AddComponent<Canvas>();
        RectTransform rt = (RectTransform)canvas.transform;
        // Centre and size are taken from the screen in pixels at the moment the scene is built, so
        // the canvas rectangle matches that resolution.
        rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas;
    }

    /// <summary>A UI element at x, y from its parent's centre, in screen points.</summary>
    static RectTransform Ui(string name, Transform parent, float x, float y, float width, float height)
    {
        RectTransform rt = Obj(name, parent, x, y).AddComponent<RectTransform>();
        rt.sizeDelta = new Vector2(width, height);
        return rt;
    }

    static Text Label(string name, Transform parent, float x, float y, string text)
    {
        // Every label gets a fixed 300 by 40 box; its text is set as passed and not translated
        // here.
        Text label = Ui(name, parent, x, y, 300, 40).gameObject.AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A button with its Image and a label as its first child. A text to translate holds its key until it is.</summary>
    static Button Btn(string name, Transform parent, float x, float y, UnityAction onClick, string labelName, string label)
    {
        // Buttons are 160 by 40. onClick may be null when the listener needs the Button itself;
        // callers then add it after this returns.
        RectTransform rt = Ui(name, parent, x, y, 160, 40);
        rt.gameObject.AddComponent<Image>();
        Button button = rt.gameObject.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        Label(labelName, rt, 0, 0, label);
        return button;
    }

    static Camera MainCamera()
    {
        GameObject go = Obj("Main Camera", null, 0, 0);
        // At z -10 the camera stays in front of the scene objects, which all sit at z 0. The
        // MainCamera tag lets Camera.main, used by InputManager.WorldCursorPosition, find this
        // camera.
        go.transform.position = new Vector3(0f, 0f, -10f);
        go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }

    // ---- Scene 0: Loader ----

    static void Loader()
    {
        MainCamera();

        // At 100 pixels per unit the circle spans 40 by 40 world units.
        GameObject circle = SpriteObj("CircleTransition", null, 0, 0, 4000, 4000);
        CircleSceneTransition transition = circle.AddComponent<CircleSceneTransition>();
        Host.MarkPrefab(circle);

        SceneManager sceneManager = new GameObject("SceneManager").AddComponent<SceneManager>();
        sceneManager.m_useTransitions = true;
        // One CircleSceneTransition instance serves as both the way in and the way out.
        sceneManager.m_TransitionIn = transition;
        sceneManager.m_TransitionOut = transition;
        // The names follow the build order, which is also the order Register adds the scenes in.
        sceneManager.m_Levels = new[] { "Loader", "MainMenu", "Level1", "Level2" };

        // The fade image stands as its fade animation leaves it: opaque black.
        Canvas canvas = NewCanvas("LoaderCanvas");
        Image fade = Ui("Fade", canvas.transform, 0, 0, Screen.width, Screen.height).gameObject.AddComponent<Image>();
        fade.color = Color.black;

        TranslationManager translations = new GameObject("TranslationManager").AddComponent<TranslationManager>();
        // The translation manager is handed the fade image that starts opaque black.
        translations.black = fade;
    }

    // ---- Scene 1: MainMenu ----

    static void MainMenu()
    {
        MainCamera();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Canvas canvas = NewCanvas("MenuCanvas");

        // The object name carries the key with its translate prefix, and the text holds the bare
        // key until it is translated; FloatingUI gets a radius of 5.
        Label("translate:title", canvas.transform, 0, 300, "title").gameObject.AddComponent<FloatingUI>().Radius = 5;

        GameObject menuObject = new GameObject("MainMenu");
        menuObject.AddComponent<AudioSource>();
        MainMenu menu = menuObject.AddComponent<MainMenu>();
        menu.m_ButtonSound = Clip("button");
        menu.m_StartSound = Clip("start");
        menu.m_MainCanvas = canvas;
        menu.m_PlayButtonPanel = Ui("pnl_play", canvas.transform, 0, -100, 400, 120);
        // The play button and the back button both call ToggleLevelSelect, and both panels sit at
        // the same spot, 100 points below the centre.
        Btn("btn_play", menu.m_PlayButtonPanel, 0, 0, menu.ToggleLevelSelect, "translate:play", "play");
        menu.m_LevelSelectPanel = Ui("pnl_levels", canvas.transform, 0, -100, 600, 240);
        // In the build order, index 2 is Level1, which is why the button named for 2 is labelled
        // level-1.
        Btn("btn_level_2", menu.m_LevelSelectPanel, 0, 40, () => menu.LoadMap(2), "translate:level-1", "level-1");
        Btn("btn_back", menu.m_LevelSelectPanel, 0, -60, menu.ToggleLevelSelect, "translate:back", "back");

        // The language panel waits below the screen and slides up over the language button.
        GameObject logo = SpriteObj("MenuLogo", null, 0, 1.5f, 200, 100);
        logo.tag = "MenuLogo";
        LanguagePanel languages = new GameObject("LanguagePanel").AddComponent<LanguagePanel>();
        languages.image_object = logo.GetComponent<SpriteRenderer>();
        RectTransform languagePanel = Ui("pnl_languages", canvas.transform, 540, -460, 120, 160);
        // This base button gets no listener and only shows "??" as built.
        Btn("btn_langBase", languagePanel, 0, 40, null, "txt_langBase", "??");
        Btn("btn_language", canvas.transform, 420, -320, languages.toggle_panel, "txt_language", "Language");

        Canvas logCanvas = NewCanvas("LogCanvas");
        LogMenu log = logCanvas.gameObject.AddComponent<LogMenu>();
        Button logA = Btn("btn_log_a", logCanvas.transform, -600, -340, null, "txt_log_a", "*");
        Button logB = Btn("btn_log_b", logCanvas.transform, 600, -340, null, "txt_log_b", "*");
        // The listeners are added only after both buttons exist, because each lambda passes its
        // own button's GameObject.
        logA.onClick.AddListener(() => log.PatternInput(logA.gameObject));
        logB.onClick.AddListener(() => log.PatternInput(logB.gameObject));
        // The pattern is the left button twice (x -600), then the right one (x +600).
        log.ActivationPattern = new[] { logA.gameObject, logA.gameObject, logB.gameObject };
        log.LogPanel = Ui("pnl_log", logCanvas.transform, 0, 0, 800, 400);
        log.StatGrid1 = Ui("grid_stats_1", log.LogPanel, -200, 0, 380, 380);
        log.StatGrid2 = Ui("grid_stats_2", log.LogPanel, 200, 0, 380, 380);
        // StatItem has no parent and is marked as LogMenu's prefab; its two labels sit 90 points
        // either side of its centre with empty text.
        RectTransform statItem = Ui("StatItem", null, 0, 0, 380, 40);
        Label("StatName", statItem, -90, 0, string.Empty);
        Label("StatValue", statItem, 90, 0, string.Empty);
        log.StatItem = Host.MarkPrefab(statItem.gameObject);

        RectTransform window = Ui("EducationWindow", null, 0, 0, 0, 0);
        // With a zero size delta, the rect is exactly its anchor box: the middle 80 percent of its
        // parent in each direction, once it has a parent.
        window.anchorMin = new Vector2(0.1f, 0.1f);
        window.anchorMax = new Vector2(0.9f, 0.9f);
        window.gameObject.AddComponent<Image>();
        window.gameObject.AddComponent<DismissableWindow>();
        Label("translate:education-title", window, 0, 200, "education-title");
        Label("translate:education-text", window, 0, 0, "education-text");
        // EducationWindowClose is added to the window inside this call, so its OnClick exists
        // before the close button is wired to it.
        Btn("btn_close", window, 0, -200, window.gameObject.AddComponent<EducationWindowClose>().OnClick, "translate:close", "close");
        Host.MarkPrefab(window.gameObject);
        Button education = Btn("btn_education", canvas.transform, -420, -320, null, "translate:education", "education");
        // The popup component is added first, because the button's listener, ShowEducationWindow,
        // is one of its methods.
        EducationPopupButton popup = education.gameObject.AddComponent<EducationPopupButton>();
        popup.TutorialPrefab = window.gameObject;
        education.onClick.AddListener(popup.ShowEducationWindow);
    }

    // ---- Scenes 2 and 3: the levels ----

    static GameObject Cat<T>(string name, GameObject dust) where T : BaseCat
    {
        // Each cat is a one-unit square with physics, animation, audio and a script of type T, and
        // it ends up marked as a prefab.
        GameObject go = SpriteObj(name, null, 0, 0, 100, 100);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        T cat = go.AddComponent<T>();
        // The clips go in this order: fired, meow, impact.
        cat.audioClips = new[] { Clip("cat-fired"), Clip("cat-meow"), Clip("cat-impact") };
        // The tail sits half a unit left of the cat's centre; its two 20-pixel segments carry the
        // CatTail tag.
        cat.tail = Obj("Tail", go.transform, -0.5f, 0).transform;
        SpriteObj("TailSegment1", cat.tail, 0, 0, 20, 20).tag = "CatTail";
        SpriteObj("TailSegment2", cat.tail, -0.2f, 0, 20, 20).tag = "CatTail";
        // Both dust fields point at the same particle system.
        cat.dust = dust.GetComponent<ParticleSystem>();
        cat.destroyedDust = dust.GetComponent<ParticleSystem>();
        cat.waitHeight_min = 0.2f;
        cat.waitHeight_max = 0.5f;
        return Host.MarkPrefab(go);
    }

    static GameObject Pooled(string name, bool particles)
    {
        // Particle effects are bare objects with a ParticleSystem, while the points object is a
        // 100 by 50 sprite instead; PooledEffect.Activated plays particles only when a system is
        // there.
        GameObject go = particles ? new GameObject(name) : SpriteObj(name, null, 0, 0, 100, 50);
        if (particles) go.AddComponent<ParticleSystem>();
        go.AddComponent<PooledEffect>();
        return Host.MarkPrefab(go);
    }

    static PooledObject Pool(PooledObject.ObjectType type, GameObject prefab, int size)
    {
        return new PooledObject { PoolType = type, Prefab = prefab, PoolSize = size };
    }

    static Sprite[] SizedSprites(string name)
    {
        // One per MaterialManager.MaterialSize, in its order.
        int[,] sizes = { { 2, 1 }, { 4, 1 }, { 2, 2 }, { 2, 2 }, { 2, 2 }, { 8, 1 }, { 1, 1 } };
        Sprite[] sprites = new Sprite[sizes.GetLength(0)];
        // Each row gives width and height in units, multiplied by 100 pixels; row 1, {4, 1},
        // becomes a 400 by 100 sprite named with the "-1" suffix, such as "glass-1".
        for (int i = 0; i < sprites.Length; i++) sprites[i] = Blank(name + "-" + i, sizes[i, 0] * 100, sizes[i, 1] * 100);
        return sprites;
    }

    static T Piece<T>(string name, float x, float y) where T : LevelObject
    {
        // Pieces are one-unit sprites with a Rigidbody2D and an AudioSource; colliders are left to
        // callers such as Box.
        GameObject go = SpriteObj(name, null, x, y, 100, 100);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<AudioSource>();
        return go.AddComponent<T>();
    }

    static KittenBox Box(string name, float x, GameObject kitten)
    {
        // At y -3 a one-unit box rests with its bottom at -3.5, the top of the one-unit-thick
        // floor centred at -4.
        KittenBox box = Piece<KittenBox>(name, x, -3f);
        box.gameObject.AddComponent<BoxCollider2D>();
        box.isBox = true;
        box.score = 500;
        box.m_DamageModifier = 2.5f;
        // The healthy sprite is the blank one SpriteObj already gave the piece; the damaged and
        // frozen states get their own sprites.
        box.m_HealthySprite = box.GetComponent<SpriteRenderer>().sprite;
        box.m_DamagedSprite = Blank("box-damaged", 100, 100);
        box.m_FrozenSprite = Blank("box-frozen", 100, 100);
        box.audioImpact = Clip("box-impact");
        box.DestructSprite = Blank("box-points", 100, 50);
        box.Kitten = kitten;
        // Each box holds the kitten prefab and a range of 2 to 4 kittens.
        box.minKittens = 2;
        box.maxKittens = 4;
        return box;
    }

    static GameObject Boundary(string name, float x, float y, Vector2 size)
    {
        GameObject go = Obj(name, null, x, y);
        // The Boundary tag plus a trigger collider means objects pass through the wall and are
        // only detected.
        go.tag = "Boundary";
        BoxCollider2D trigger = go.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        trigger.size = size;
        // Horizontal is true when the box is taller than it is wide: true for the 1 by 100 side
        // walls and false for the 53 by 1 top.
        go.AddComponent<BoundaryGizmo>().Horizontal = size.x < size.y;
        return go;
    }

    static void Level(int[] catQueue, BackgroundManager.BackgroundType background)
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The side walls sit at x -12 and 40, each 1 wide. The top one is centred at 14, their
        // midpoint, and is 53 wide, so it spans -12.5 to 40.5 and meets the outer edges of both
        // walls.
        GameObject left = Boundary("Boundary_Left", -12f, -4f, new Vector2(1f, 100f));
        GameObject right = Boundary("Boundary_Right", 40f, -4f, new Vector2(1f, 100f));
        Boundary("Boundary_Top", 14f, 46f, new Vector2(53f, 1f));

        Camera camera = MainCamera();
        GameCamera gameCamera = camera.gameObject.AddComponent<GameCamera>();
        gameCamera.m_LeftBoundary = left.transform;
        gameCamera.m_RightBoundary = right.transform;
        // The level overview point is at x 16, near the middle of the walled span.
        gameCamera.m_ShowLevelCameraPosition = Obj("LevelOverview", null, 16f, 0f).transform;
        Obj("OffScreenCamera", null, 0, 0).AddComponent<Camera>().gameObject.AddComponent<OffScreenCamera>();
        SpriteObj("Parallax", null, 0, 1, 3000, 1000).AddComponent<ParallaxController>().m_ParallaxLayer = ParallaxController.ParallaxLayer.Far;

        BackgroundManager backgrounds = new GameObject("BackgroundManager").AddComponent<BackgroundManager>();
        backgrounds.m_BackgroundType = background;
        // Both backgrounds are built for every level; the chosen one is applied at the end through
        // ChangeBackground.
        backgrounds.m_Backgrounds = new[]
        {
            new Background { m_type = BackgroundManager.BackgroundType.OPTICS_LAB, m_gameObject = SpriteObj("bg_optics_lab", backgrounds.transform, 14, 2, 6000, 1200), m_groundSprite = Blank("ground_optics_lab", 6000, 100) },
            new Background { m_type = BackgroundManager.BackgroundType.WHITEBOARD, m_gameObject = SpriteObj("bg_whiteboard", backgrounds.transform, 14, 2, 6000, 1200), m_groundSprite = Blank("ground_whiteboard", 6000, 100) },
        };
        // The floor is 6000 pixels, or 60 units, centred at 14, so it runs from -16 to 44, past
        // both walls. Its top edge is at -3.5.
        GameObject floor = SpriteObj("Floor", null, 14f, -4f, 6000, 100);
        floor.tag = "Floor";
        floor.AddComponent<BoxCollider2D>();
        new GameObject("KittenManager").AddComponent<KittenManager>().leftBoundary = left.transform;

        // At 40 pixels the kitten spans 0.4 units.
        GameObject kitten = SpriteObj("Kitten", null, 0, 0, 40, 40);
        kitten.AddComponent<Animator>();
        kitten.AddComponent<AudioSource>();
        Kitten kittenScript = kitten.AddComponent<Kitten>();
        kittenScript.fallSpeedRate = 20f;
        kittenScript.maxFallSpeed = 5f;
        kittenScript.speed = 3f;
        kittenScript.jumpSpeedMin = 2f;
        kittenScript.jumpSpeedMax = 4f;
        kittenScript.jumpDecayRate = 15f;
        kittenScript.spawnSound = Clip("kitten");
        // Once marked, the same kitten object serves as the KITTEN pool's prefab and as the kitten
        // each box holds.
        Host.MarkPrefab(kitten);
        PoolingManager pools = new GameObject("PoolingManager").AddComponent<PoolingManager>();
        // There are six pools: 8 kittens, 4 points sprites, 3 glass breaks, and 2 of each
        // remaining break effect.
        pools.ObjectPools = new[]
        {
            Pool(PooledObject.ObjectType.KITTEN, kitten, 8),
            Pool(PooledObject.ObjectType.POINTS, Pooled("Points", false), 4),
            Pool(PooledObject.ObjectType.GLASS_BREAK, Pooled("GlassBreak", true), 3),
            Pool(PooledObject.ObjectType.METAL_BREAK, Pooled("MetalBreak", true), 2),
            Pool(PooledObject.ObjectType.GLASS_FROZEN_BREAK, Pooled("GlassFrozenBreak", true), 2),
            Pool(PooledObject.ObjectType.METAL_FROZEN_BREAK, Pooled("MetalFrozenBreak", true), 2),
        };

        MaterialManager materials = new GameObject("MaterialManager").AddComponent<MaterialManager>();
        // The mass, score and damage arrays run in parallel, with two entries each.
        materials.MaterialBaseMasses = new[] { 1f, 3f };
        materials.MaterialBaseScore = new[] { 50, 100 };
        materials.MaterialDamageModifiers = new[] { 1.5f, 0.5f };
        // Each sprite set comes from SizedSprites, so each holds seven sprites, one per material
        // size.
        materials.MaterialScoreIndicators = SizedSprites("points");
        materials.GlassSprites = SizedSprites("glass");
        materials.DamagedGlassSprites = SizedSprites("glass-damaged");
        materials.FrozenGlassSprites = SizedSprites("glass-frozen");
        materials.WoodSprites = SizedSprites("metal");
        materials.DamagedWoodSprites = SizedSprites("metal-damaged");
        materials.FrozenWoodSprites = SizedSprites("metal-frozen");
        materials.GlassSounds = new[] { Clip("glass-impact"), Clip("glass-break") };
        materials.WoodSounds = new[] { Clip("metal-impact"), Clip("metal-break") };
        materials.IceSounds = new[] { Clip("ice-break") };
        materials.PhysicsMaterial = new PhysicsMaterial2D();

        // The two boxes stand at x 4.5 and 12, with the glass block between them at 8.
        Box("KittenBox_1", 4.5f, kitten);
        Box("KittenBox_2", 12f, kitten);
        LevelObject glass = Piece<LevelObject>("GlassBlock", 8f, -3f);
        glass.m_MaterialType = MaterialManager.MaterialType.GLASS;
        glass.m_MaterialSize = MaterialManager.MaterialSize.TWO_X_ONE;
        // A y of -2.5 puts the bottom of a two-unit-tall block at -3.5, on the floor.
        LevelObject metal = Piece<LevelObject>("MetalBlock", 17f, -2.5f);
        metal.m_MaterialType = MaterialManager.MaterialType.METAL;
        metal.m_MaterialSize = MaterialManager.MaterialSize.TWO_X_TWO;

        GameObject magnetObject = SpriteObj("Magnet", null, 21f, 0f, 100, 100);
        magnetObject.AddComponent<BoxCollider2D>();
        magnetObject.AddComponent<AudioSource>();
        Magnet magnet = magnetObject.AddComponent<Magnet>();
        magnet.radius = 6f;
        magnet.maxForce = 100f;
        magnet.duration = 2f;
        magnet.alphaMod = 0.1f;
        magnet.magnetPull = SpriteObj("MagnetPull", magnetObject.transform, 0, 0, 100, 100).transform;
        // The pull sprite starts fully transparent.
        magnet.magnetPull.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        // At 120 pixels the hit indicator spans 1.2 units, a little larger than the one-unit
        // magnet.
        magnet.hitIndicator = SpriteObj("MagnetIndicator", magnetObject.transform, 0, 0, 120, 120).transform;
        magnet.usedSprite = Blank("magnet-used", 100, 100);
        magnet.Smoke = Effect("MagnetSmoke");
        magnet.indicatorSpeed = 0.5f;
        magnet.endAlpha = 0.25f;

        GameObject dust = Effect("Dust").gameObject;
        // This order is fixed: index 2, the superposition cat, is also handed to the railgun, and
        // the numbers in the cat queue sit beside these templates.
        GameObject[] cats = { Cat<BaseCat>("ClassicCat", dust), Cat<PhotonCat>("PhotonCat", dust), Cat<SuperPositionCat>("SuperpositionCat", dust) };

        GameObject arrow = SpriteObj("OffscreenArrow", null, 0, 0, 50, 50);
        arrow.AddComponent<Animator>();
        arrow.AddComponent<OffscreenIndicator>();
        Host.MarkPrefab(arrow);
        Railgun railgun = Obj("Railgun", null, -3f, -2f).AddComponent<Railgun>();
        // The rails span 3 units. LaunchPoint is at their origin and RearPosition is 3 units back;
        // both are children of the rails, while StartPosition, one unit up, is a child of the
        // railgun.
        railgun.m_Rails = SpriteObj("Rails", railgun.transform, 0, 0, 300, 30).transform;
        railgun.m_LaunchPoint = Obj("LaunchPoint", railgun.m_Rails, 0, 0).transform;
        railgun.m_RearPosition = Obj("RearPosition", railgun.m_Rails, -3f, 0).transform;
        railgun.m_StartPosition = Obj("StartPosition", railgun.transform, 0, 1f).transform;
        railgun.m_Chair = SpriteObj("Chair", railgun.transform, 0, 0, 100, 30).transform;
        railgun.m_ClickRange = 1.5f;
        railgun.m_MaxStretch = 4f;
        railgun.m_OffscreenArrow = arrow;
        railgun.m_superPosCatTemplate = cats[2];
        railgun.audioClips = new[] { Clip("railgun") };
        // The camera starts where it sits following the waiting cat, the left boundary holding it.
        float leftmost = left.transform.position.x + camera.orthographicSize * Screen.width / Screen.height;
        // The multiplication comes first, so the division is done in floats. With orthographicSize
        // 5 on a 1920 by 1080 screen, leftmost is -12 + 5 × 1920 / 1080 ≈ -3.11. Max against the
        // start position's x of -3 then gives -3.
        camera.transform.position = new Vector3(System.Math.Max(railgun.m_StartPosition.position.x, leftmost), 0f, -10f);

        GameObject managerObject = new GameObject("GameManager");
        GameManager gameManager = managerObject.AddComponent<GameManager>();
        gameManager.launchPosn = railgun.m_StartPosition;
        gameManager.m_CatTemplates = cats;
        gameManager.m_CatQueue = catQueue;
        managerObject.GetComponent<QueueManager>().catQueue = Obj("CatQueue", null, -6f, -3f).transform;

        new GameObject("TimeManager").AddComponent<TimeManager>();
        GameObject clicker = SpriteObj("ClickIndicator", null, 0, 0, 60, 60);
        clicker.AddComponent<ClickIndicator>();
        // The click indicator object is marked as a prefab before ClickerManager receives it.
        new GameObject("ClickerManager").AddComponent<ClickerManager>().clickIndicator = Host.MarkPrefab(clicker);

        Canvas canvas = NewCanvas("HUD");
        BoxHUD hud = canvas.gameObject.AddComponent<BoxHUD>();
        // The BoxGoal on the GameManager object is given this HUD.
        managerObject.GetComponent<BoxGoal>().m_BoxHUD = hud;
        hud.m_ButtonClick = Clip("click");
        hud.m_ScoreText = Label("txt_score", canvas.transform, -500, 320, string.Empty);
        hud.m_GoalText = Label("txt_goal", canvas.transform, -500, 280, string.Empty);
        // The options button also fills m_ExceptionObject.
        hud.m_ExceptionObject = Btn("btn_options", canvas.transform, 560, 320, hud.OptionsToggle, "translate:options", "options").gameObject;
        RectTransform options = Ui("pnl_options", canvas.transform, 560, 180, 200, 0);
        options.anchorMin = new Vector2(0.9f, 0.12f);
        // Both x anchors are 0.9, so the width stays 200. The height comes from the anchors, 0.12
        // to 0.425 of the canvas: on a 1080-high canvas that is about 329 points.
        options.anchorMax = new Vector2(0.9f, 0.425f);
        hud.m_OptionsPanel = options.gameObject;

        // The FPSHUD object sits under the canvas, and its three texts are siblings on the canvas,
        // stacked down the left side.
        FPSHUD fps = Obj("FPS", canvas.transform, 0, 0).AddComponent<FPSHUD>();
        fps.m_FPSText = Label("txt_fps", canvas.transform, -500, -260, string.Empty);
        fps.m_LowFPSText = Label("txt_fps_low", canvas.transform, -500, -300, string.Empty);
        fps.m_AverageFPSText = Label("txt_fps_avg", canvas.transform, -500, -340, string.Empty);
        // The FPS and Menu buttons are children of the options panel, 40 points above and 20
        // points below its centre.
        Btn("btn_fps", options, 0, 40, fps.ToggleEnabled, "txt_fps_button", "FPS");
        Btn("btn_options_menu", options, 0, -20, hud.MainMenu, "txt_options_menu", "Menu");

        GameObject tutorialObject = Obj("Tutorial", canvas.transform, 0, 0);
        tutorialObject.AddComponent<AudioSource>();
        TutorialText tutorial = tutorialObject.AddComponent<TutorialText>();
        tutorial.m_ButtonClick = Clip("click");
        tutorial.m_Panel = Ui("pnl_tutorial", canvas.transform, -420, 200, 400, 120);
        tutorial.m_CatNameText = Label("txt_cat_name", tutorial.m_Panel, 0, 30, string.Empty);
        tutorial.m_CatDescText = Label("txt_cat_description", tutorial.m_Panel, 0, -20, string.Empty);
        // This reads the description label after Label has sized it 40 high.
        tutorial.m_DisabledHeightDiff = tutorial.m_CatDescText.rectTransform.rect.height;
        tutorial.m_HelpButton = Btn("btn_help", canvas.transform, -180, 240, tutorial.Toggle, "txt_help", "?");

        GameObject screenObject = Obj("WinLossScreen", canvas.transform, 0, 0);
        screenObject.AddComponent<AudioSource>();
        WinLossScreen screen = screenObject.AddComponent<WinLossScreen>();
        screen.loseSound = Clip("lose");
        screen.winSound = Clip("win");
        screen.buttonSound = Clip("click");
        // The blackout image covers the full screen, as sized at build time.
        screen.m_blackoutImage = Ui("img_blackout", canvas.transform, 0, 0, Screen.width, Screen.height).gameObject.AddComponent<Image>();
        screen.m_panel = Ui("pnl_winloss", canvas.transform, 0, 0, 600, 400);
        screen.m_WinLossText = Label("txt_winloss", screen.m_panel, 0, 150, string.Empty);
        screen.m_ScoreText = Label("txt_result_score", screen.m_panel, 0, 90, string.Empty);
        screen.m_BonusScoreText = Label("txt_bonus", screen.m_panel, 0, 50, string.Empty);
        screen.m_TotalScoreText = Label("txt_total", screen.m_panel, 0, 10, string.Empty);
        screen.m_InfoText = Label("txt_info", screen.m_panel, 0, -40, string.Empty);
        Btn("btn_retry", screen.m_panel, -200, -150, screen.Retry, "translate:retry", "retry");
        Btn("btn_menu", screen.m_panel, 0, -150, screen.MainMenu, "translate:main-menu", "main-menu");
        // Only the next-level button is kept in a field; the retry and menu buttons are wired and
        // then left.
        screen.m_NextLevelButton = Btn("btn_next", screen.m_panel, 200, -150, screen.NextLevel, "translate:next-level", "next-level");

        // What the editor did before the scene was saved: materials and the background applied.
        materials.UpdateAllLevelObjects();
        // This runs after the background list is filled, with the same type the level was given.
        backgrounds.ChangeBackground(background);
    }
}
