/*
 * Describes each scene as code. Register hands three builder methods to Engine by index, and each
 * builder creates objects through Build and links components to one another by field name. An
 * object must exist before the field that points at it is wired, so builders create parts first
 * and wire their users after. The game scene builds the shared assets first (fire prefab, machine
 * stats, upgrader steps, light curves), then the camera, lights, insect zone, home, office and
 * canvas. The placement, shop, UI and Raycaster components that refer to most of these come last.
 * Helper methods build each placeable machine with its children in a fixed order.
 */
using System.Linq;
using System.Reflection;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The three scenes of the build, as the engine would load them: 0 the menu, 1 the game (home, the
/// insect zone, the office, the canvas and its windows, the bad-end camera), 2 the happy end.
/// Art is blank: sprites and tiles are named placeholders.
/// </summary>
static class Scenes
{
    public static void Register()
    {
        // Program loads index 0 first, so the menu is the opening scene.
        Engine.AddScene(0, MenuScene);
        Engine.AddScene(1, GameScene);
        Engine.AddScene(2, HappyEndScene);
    }

    /// <summary>AudioManager and FMODEvents start before every other script.</summary>
    static void Audio(bool mainMenu)
    {
        // The emitter sits on the ArraySound child and is handed to AudioManager through its
        // StudioEventEmitter field.
        GameObject audio = Obj("AudioManager");
        GameObject array = Obj("ArraySound", audio.transform);
        Add<StudioEventEmitter>(array);
        Add<AudioManager>(audio, new
        {
            MenuMusicReference = "event:/Music/Menu", MainMusicReference = "event:/Music/Main",
            TimerMusicReference = "event:/Music/Timer", SadMusicReference = "event:/Music/Sad",
            IsMainMenu = mainMenu, StudioEventEmitter = array,
        });
        FMODEvents events = Add<FMODEvents>(Obj("FMODEvents"));
        // Every EventReference property of FMODEvents gets a path made from its own name; a
        // property named X gets "event:/SFX/X". Wire reaches each one through its backing field.
        foreach (PropertyInfo p in typeof(FMODEvents).GetProperties().Where(p => p.PropertyType == typeof(EventReference)))
            Wire(events, p.Name, "event:/SFX/" + p.Name);
        // An EventSystem is what lets UI controls such as buttons and sliders receive pointer
        // input.
        Add<EventSystem>(Obj("EventSystem"));
    }

    static GameObject CameraObject(string name, float size, bool active = true)
    {
        // Cameras are tagged MainCamera, which Camera.main relies on; Program's mouse and show
        // commands read the camera that way.
        GameObject camera = Obj(name, active: active, tag: "MainCamera");
        // At z -10 the camera sits in front of the z 0 plane where the 2D objects are.
        camera.transform.position = new Vector3(0, 0, -10);
        Add<Camera>(camera, new { orthographicSize = size });
        return camera;
    }

    static Transform Canvas()
    {
        // The canvas has a RectTransform from the start, so Obj gives every child made under it a
        // RectTransform too.
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        Add<Canvas>(canvas, new { renderMode = RenderMode.ScreenSpaceCamera });
        return canvas.transform;
    }

    /// <summary>
    /// Makes a child object with just one component of type T and returns that component.
    /// </summary>
    static T Control<T>(string name, Transform parent, bool active = true) where T : Component => Add<T>(Obj(name, parent, active: active));

    static void MenuScene()
    {
        Audio(mainMenu: true);
        CameraObject("Camera", 5);
        Transform canvas = Canvas();
        Add<WaveText>(Text("Title", canvas, "Dig insects, make energy, sell it: reach 1000000 before the time runs out").gameObject, new { Strength = 5f });
        Button play = Control<Button>("Play", canvas);
        Add<Image>(play.gameObject);
        // The tracker gets the Play button itself as its selectable.
        Add<ButtonSelectionTracker>(play.gameObject, new { SelectedSPR = new Sprite("ButtonSelected"), DeselectedSPR = new Sprite("Button"), AnySelectable = play });
        Control<Button>("Settings", canvas);
        Control<Button>("Quit", canvas);

        GameObject settings = Obj("SettingsWindow", canvas, active: false);
        Slider music = Control<Slider>("MusicSlider", settings.transform);
        Slider sound = Control<Slider>("SoundSlider", settings.transform);
        Toggle vsync = Control<Toggle>("VSync", settings.transform);
        // isOn is set before the listener is added further down, so this first value does not call
        // ChangeVsync.
        vsync.isOn = true;
        Control<Button>("Done", settings.transform);
        // The settings component holds the same toggle that the menu's listener reacts to.
        Add<AudioSettings>(settings, new { MusicSlider = music, SoundSlider = sound, toggle = vsync });

        GameObject sample = Obj("DropdownSample", canvas);
        Add<DropdownSample>(sample, new
        {
            text = Add<TextMeshProUGUI>(Obj("DropdownText", sample.transform)),
            dropdownWithoutPlaceholder = Control<TMP_Dropdown>("Dropdown", sample.transform),
            dropdownWithPlaceholder = Add<TMP_Dropdown>(Obj("DropdownWithPlaceholder", sample.transform), new { value = -1 }),
        });

        UIMenu menu = Add<UIMenu>(Obj("Menu"), new { SettingsWindow = settings, toggle = vsync });
        // The toggle's new value is dropped by the lambda; ChangeVsync is called with no argument.
        vsync.onValueChanged.AddListener(on => menu.ChangeVsync());
    }

    static void HappyEndScene()
    {
        CameraObject("Camera", 5);
        // This scene has no Audio call, so it has no AudioManager, FMODEvents or EventSystem.
        Text("HappyText", Canvas(), "1000000 made: the insects saved the day");
        Add<HappyEnd>(Obj("HappyEnd"));
    }

    static void GameScene()
    {
        Audio(mainMenu: false);

        // The fire source is kept inactive with its particles already playing, and is then
        // registered as a prefab that copies are made from.
        GameObject fireObject = Obj("Fire", active: false);
        Add<ParticleSystem>(fireObject).Play();
        FirePrefabReference fire = Asset<FirePrefabReference>(new { FirePrefab = Engine.Prefab(fireObject) });
        // The three machine stat assets differ by rate, interval, price and lifetime. Prices rise
        // fivefold at each step: 100, 500, 2500. Energy per second works out to 5/1 = 5, 15/2 =
        // 7.5 and 40/1 = 40.
        WheelEnergy wheelStats = Asset<WheelEnergy>(new { _EnergyIncreasingValue = 5, _TimeBetweenGivingEnergy = 1f, _price = 100, LifeTime = 10f });
        WheelEnergy stoveStats = Asset<WheelEnergy>(new { _EnergyIncreasingValue = 15, _TimeBetweenGivingEnergy = 2f, _price = 500, LifeTime = 20f });
        WheelEnergy yaktorStats = Asset<WheelEnergy>(new { _EnergyIncreasingValue = 40, _TimeBetweenGivingEnergy = 1f, _price = 2500, LifeTime = 30f });
        // Each array has five entries, one per upgrade step, and Shop.Upgrade reads them by
        // UpgraderManager.UpgradeCount. Step 0 costs 1000 money and 2 insects and sets the course
        // to 1.5; step 4 costs 25000 and 10 insects and sets it to 5.
        Upgrader upgrader = Asset<Upgrader>(new
        {
            _price = 1000, UpgradePrice = new[] { 1000, 2500, 5000, 10000, 25000 },
            InsectsPrice = new[] { 2, 4, 6, 8, 10 }, Courses = new[] { 1.5f, 2f, 3f, 4f, 5f },
        });
        // The shorthand "upgrader" wires the field named upgrader.
        Add<GetMachinesScriptableObjects>(Obj("MachineStats"), new { wheel = wheelStats, stove = stoveStats, yactor = yaktorStats, upgrader });
        Add<LightIntensityCurves>(Obj("LightCurves"), new
        {
            curves = new[]
            {
                new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.3f, 0.4f), new Keyframe(0.5f, 1), new Keyframe(1, 0.8f)),
                new AnimationCurve(new Keyframe(0, 0.6f), new Keyframe(0.5f, 1), new Keyframe(2, 0.6f)),
            },
        });

        // The camera and the places it goes to.
        GameObject clone = Obj("CameraClone");
        // Orthographic size 9 means half the view height is 9 units, so 18 units are visible
        // vertically.
        GameObject camera = CameraObject("Camera", 9);
        // The limits keep the camera in the insect zone, x 90 to 110 and y -8 to 8. That zone is
        // centred on FieldPos at x 100, and the grass below covers x 85 to 115 and y -12 to 12.
        // CameraClone starts at the origin and is moved with the camera.
        Add<CameraMovevement>(camera, new { Clone = clone, Speed = 10f, XMinBorder = 90, XMaxBorder = 110, YMinBorder = -8, YMaxBorder = 8 });
        // Layer 2 is Unity's Ignore Raycast layer. The 40 by 24 trigger box moves with the camera
        // as its child.
        GameObject spatializer = Obj("Spatializer", camera.transform, layer: 2);
        Add<BoxCollider2D>(spatializer, new { size = new Vector2(40, 24), isTrigger = true });
        Add<ObjectSpatializerChecker>(spatializer);
        // The insect icon hangs at (-14, 7) from the camera, so it stays in the same spot on
        // screen.
        GameObject insectIcon = Obj("InsectIcon", camera.transform, -14, 7);
        Transform homePos = Obj("HomePos").transform, fieldPos = Obj("FieldPos", x: 100).transform, officePos = Obj("OfficePos", y: 100).transform;
        // The three targets are home at (0, 0), the field at (100, 0) and the office at (0, 100).
        // Each is set to z -10, the camera's own depth, so moving the camera onto one keeps its
        // depth.
        foreach (Transform pos in new[] { homePos, fieldPos, officePos }) pos.position = new Vector3(pos.position.x, pos.position.y, -10);

        // Day and night.
        Light2D globalLight = Add<Light2D>(Obj("GlobalLight"), new { intensity = 0.9f });
        Volume volume = Add<Volume>(Obj("Volume"));
        // A Vignette is added to the profile here; DayCycle is given this volume together with a
        // night intensity of 0.3.
        volume.profile.components.Add(new Vignette());
        GameObject lamp = Obj("Lamp", x: -3, y: 4);
        Add<Light2D>(lamp);
        Add<LightIntensityByCurve>(lamp, new { IncreasingValue = 1f, minSpeedValue = 0.5f, MaxSpeedValue = 1.5f });
        Add<ShakingObjectP>(Obj("Flag", x: -8, y: 5), new { Strength = 0.05f });

        // The insect zone: grass, pits, the shovel and the pooled effects.
        Tile grass = Tile("Grass"), dugA = Tile("Dug"), dugB = Tile("Dug2"), pit = Tile("InsectPit"), special = Tile("SpecialGrass"), outline = Tile("Outline");
        // Only maps given a tag get a TilemapCollider2D, and it starts disabled. Grass is tagged
        // Pit and Pits is tagged PitWithInsects; Special and Outline have neither a tag nor a
        // collider.
        Tilemap grassMap = Map("Grass", "Pit"), pitMap = Map("Pits", "PitWithInsects"), specialMap = Map("Special", null), outlineMap = Map("Outline", null);
        // The loop fills 31 columns by 25 rows, 775 grass cells.
        for (int x = 85; x <= 115; x++)
            for (int y = -12; y <= 12; y++) grassMap.SetTile(new Vector3Int(x, y, 0), grass);
        GameObject shovel = Obj("Shovel", x: 100, y: -3);
        shovel.transform.localScale = new Vector3(3, 3, 1);
        Animator shovelAnimator = Add<Animator>(shovel);
        // The animator starts disabled.
        shovelAnimator.enabled = false;
        // The collider is on the ShovelHandle child, which carries the Shovel tag, not on the
        // shovel object itself.
        Add<BoxCollider2D>(Obj("ShovelHandle", shovel.transform, tag: "Shovel"), new { size = new Vector2(1, 2) });
        ParticleSystem dirt1 = Add<ParticleSystem>(Obj("Dirt1")), dirt2 = Add<ParticleSystem>(Obj("Dirt2"));
        // Five insects go to Raycaster and three go under BoxInsects for the box. All are built
        // inactive.
        GameObject[] insects = Enumerable.Range(1, 5).Select(i => Insect("Insect" + i, null)).ToArray();
        GameObject boxInsects = Obj("BoxInsects");
        GameObject[] insectsForBox = Enumerable.Range(1, 3).Select(i => Insect("BoxInsect" + i, boxInsects.transform)).ToArray();
        GameObject reloadDirt = Obj("ReloadDirt");
        // ReloadDirt is started, then registered as the prefab the spawner copies; DirtPool is the
        // parent handed over for those copies.
        Add<ParticleSystem>(reloadDirt).Play();
        GameObject dirtPool = Obj("DirtPool");
        SpawnerInsects spawner = Add<SpawnerInsects>(Obj("Spawner"), new
        {
            InsectPitCount = 12f, InsectsCount = 12f, InsectChance = 100f, PitMap = pitMap, map = grassMap, SpecialMap = specialMap,
            TileWithInsect = pit, SpecialTile = special, DistanceBetweenPits = 2f, _GrassReloadTime = 10f, pitTiles = new[] { pit },
            _Grass = grass, ReloadDirt = Engine.Prefab(reloadDirt), BoxForPooling = dirtPool,
        });

        // Home: the first wheel, the money building, the electric panel and the converter.
        WheelObject("Wheel", fire, -6, -3);
        // Tag MoneyTown marks the money building's 3 by 3 collider.
        Add<BoxCollider2D>(Obj("MoneyTown", x: 8, y: 2, tag: "MoneyTown"), new { size = new Vector2(3, 3) });
        GameObject panel = Obj("ElectricPanel", y: 5);
        Animator panelAnimator = Add<Animator>(panel);
        // Three bulbs sit at x -1, 0 and 1 (i - 2), one unit above the panel, all inactive.
        Transform[] bulbs = Enumerable.Range(1, 3).Select(i => Add<Light2D>(Obj("Bulb" + i, panel.transform, i - 2, 1, false)).transform).ToArray();
        ElectricMenuLights lights = Add<ElectricMenuLights>(panel, new
        {
            LightBulbs = bulbs, SpecialLight = Add<Light2D>(Obj("PanelSpecialLight", panel.transform, active: false)), speed = 5f,
            ShesternyaPos = Add<StudioEventEmitter>(Obj("Gear", panel.transform, 1.5f)), firePrefab = fire, FireScale = new Vector2(2, 2),
        });
        // On the panel's IsMakingEnergy clip, Emitter fires at time 0 with argument 1.
        // ActiveLightBulbs fires at 0.2, 0.4, 0.6 and 0.8 with arguments 1 to 4.
        panelAnimator.AddClipEvent("IsMakingEnergy", 1, true, 0, lights, "Emitter", 1);
        for (int i = 1; i <= 4; i++) panelAnimator.AddClipEvent("IsMakingEnergy", 1, true, 0.2f * i, lights, "ActiveLightBulbs", i);
        GameObject converter = Obj("EnergyConverter", x: 4, y: -4);
        Add<ShakingObject>(converter, new { Strength = 1f });
        // The converter's course text is a world-space TextMeshPro 1.5 units above it, not a
        // canvas text.
        Add<EnergyConverter>(converter, new
        {
            Money = Add<ParticleSystem>(Obj("MoneyParticles", converter.transform)),
            Coefficient = Add<TextMeshPro>(Obj("CourseText", converter.transform, 0, 1.5f)),
        });

        // The office.
        Animator table = Add<Animator>(Obj("Table", y: 100));
        // The office table animator starts disabled, and the contract starts inactive. The stamp
        // and cups are placed near the office at y 98.
        table.enabled = false;
        GameObject contract = Obj("Contract", y: 100, active: false);
        Add<BoxCollider2D>(Obj("Paper", contract.transform, tag: "Paper"), new { size = new Vector2(5, 3) });
        GameObject stamp = Obj("Stamp", x: 5, y: 98, tag: "Stamp");
        Add<BoxCollider2D>(stamp);
        GameObject cups = Obj("Cups", x: -5, y: 98);
        Obj("Cup1", cups.transform);
        Obj("Cup2", cups.transform, -1, 0.5f);

        // The canvas: counters, timer, hints, fades and windows.
        Transform canvas = Canvas();
        // MoneyCount and AdaptiveTextSize share the MoneyText object. The six sizes step down from
        // 60 to 40.
        Add<AdaptiveTextSize>(Add<MoneyCount>(Text("MoneyText", canvas, "0").gameObject).gameObject, new
        {
            FirstSize = 60f, SecondSize = 58f, ThirdSize = 56f, FourthSize = 52f, fifthSize = 46f, sixthSize = 40f,
        });
        GameObject energyLights = Obj("EnergyLights", canvas);
        // EnergyCount drives the panel animator and six inactive lights, plus an error image and
        // error light that also start inactive.
        Add<EnergyCount>(Text("EnergyText", canvas, "0").gameObject, new
        {
            animator = panelAnimator,
            Lights = Enumerable.Range(1, 6).Select(i => Obj("EnergyLight" + i, energyLights.transform, active: false)).ToArray(),
            ErrorImage = Obj("EnergyError", canvas, active: false), ErrorLight = Add<Light2D>(Obj("EnergyErrorLight", canvas, active: false)),
        });
        Add<InsectsCount>(Text("InsectsText", canvas, "0").gameObject, new { ImageInsect = insectIcon });
        GameObject clock = Obj("Clock", canvas);
        Animator clockAnimator = Add<Animator>(clock);
        // The VisualTimer sits on the clock, and its End method is called at 0.5 in the Clock
        // clip.
        clockAnimator.AddClipEvent("Clock", 0.5f, false, 0.5f, Add<VisualTimer>(clock), "End");
        GameObject badCamera = CameraObject("BadCamera", 9, active: false);
        // TotalTime 600 is ten minutes. BadFade starts fully opaque but inactive, and TimerFade
        // starts transparent and inactive.
        Timer timer = Add<Timer>(Text("Timer", canvas, "").gameObject, new
        {
            TotalTime = 600f, filename = "TimerEvents", TimerAnimator = clockAnimator, TimerPoint = 60,
            BeatTracker = Obj("BeatTracker", canvas, active: false), BlackImage = Fade("TimerFade", canvas, 0, false),
            BlackImageBad = Fade("BadFade", canvas, 1, false), BadCamera = badCamera,
        });
        // BadEnd lives on the inactive bad-end camera. Its points run from x -8 across home to x
        // 100 in the field, and its text starts at alpha 0.
        Add<BadEnd>(badCamera, new
        {
            cam = badCamera, speed = 0.5f,
            points = new[] { Obj("BadPoint1", x: -8), Obj("BadPoint2", x: 8), Obj("BadPoint3", x: 100) },
            BlackImage = Fade("BadBlack", badCamera.transform, 0, true),
            Text = Add<CanvasGroup>(Text("BadText", badCamera.transform, "The place burned down").gameObject, new { alpha = 0f }),
        });
        TMP_Text hint = Text("HintText", canvas, "Click to feed an insect", false);
        TMP_Text goToShovel = Text("GoToShovelText", canvas, "Press R to find the shovel", false);
        Add<ShakeText>(goToShovel.gameObject, new { Strength = 2f });
        // The hint and the shovel text start hidden, while the shop hint starts shown. DayCycle
        // receives all three in TextToChangeItsAlpha.
        TMP_Text shopHint = Text("ShopHint", canvas, "Press E for the shop");
        // A day lasts 120 seconds and a night 60.
        Add<DayCycle>(Obj("DayCycle"), new
        {
            MainLight = globalLight, TimeDay = 120f, TimeNight = 60f, TextToChangeItsAlpha = new[] { hint, goToShovel, shopHint },
            volume, VignetteIntensityAtNight = 0.3f, MusicPitch = -2f,
        });
        GameObject travel = Obj("TravelButton", canvas);
        Add<Button>(travel);
        CanvasGroup fade = Fade("Fade", canvas, 0, false);
        // Of the four fades, only SceneFade starts active and fully opaque; the others start
        // transparent and inactive.
        CanvasGroup sceneFade = Fade("SceneFade", canvas, 1, true);
        CanvasGroup officeFade = Fade("OfficeFade", canvas, 0, false);
        CanvasGroup whiteScreen = Fade("WhiteScreen", canvas, 0, false);

        GameObject settings = Obj("SettingsWindow", canvas, active: false);
        Slider music = Add<Slider>(Obj("MusicSlider", settings.transform), new { value = 0.45f });
        // Music starts at 0.45 and sound at 1.
        Slider sound = Add<Slider>(Obj("SoundSlider", settings.transform), new { value = 1f });
        Toggle vsync = Control<Toggle>("VSync", settings.transform);
        vsync.isOn = true;
        Control<Button>("QuitButton", settings.transform);
        Add<AudioSettings>(settings, new { MusicSlider = music, SoundSlider = sound, toggle = vsync });

        GameObject shopWindow = Obj("ShopWindow", canvas, active: false);
        // The shop text is built from the same stat assets and Box and Digger prices that Shop.Buy
        // charges, so the shown prices match what is paid.
        Text("ShopText", shopWindow.transform, $"Wheel {wheelStats._price}, Stove {stoveStats._price}, Yaktor {yaktorStats._price}, " +
            $"Upgrader {upgrader._price}, Box {Box.Price}, Digger {Digger.Price}");
        GameObject upgraderMenu = Obj("UpgraderMenu", canvas, active: false);

        GameObject admin = Obj("AdminConsole", canvas, active: false);
        TMP_InputField moneyInput = Control<TMP_InputField>("MoneyInput", admin.transform);
        TMP_InputField insectsInput = Control<TMP_InputField>("InsectsInput", admin.transform);
        TMP_InputField timerInput = Control<TMP_InputField>("TimerInput", admin.transform);
        // The console's Timer field is its input, while timerExample is the Timer component
        // itself.
        AdminConsole console = Add<AdminConsole>(admin, new { Money = moneyInput, Insects = insectsInput, Timer = timerInput, timerExample = timer });
        // Each field's onEndEdit calls its console method, so Program's set command on these
        // fields runs that method.
        moneyInput.onEndEdit.AddListener(text => console.MoneyInput());
        insectsInput.onEndEdit.AddListener(text => console.InsectInput());
        timerInput.onEndEdit.AddListener(text => console.TimerInput());

        // Buying and placing: the previews follow the cursor, the prefabs are copied where they are put.
        PutMachine put = Add<PutMachine>(Obj("PutMachine"), new
        {
            WheelPrefab = Engine.Prefab(WheelObject("Wheel", fire)), StovePrefab = Engine.Prefab(StoveObject("Stove", fire)),
            YactorPrefab = Engine.Prefab(YaktorObject("Yaktor", fire)), UpgraderPrefab = Engine.Prefab(UpgraderObject("Upgrader")),
            BoxPrefab = Engine.Prefab(BoxObject("Box")), DiggerPrefab = Engine.Prefab(DiggerObject("Digger")),
        });
        // Preview sizes match the collider sizes of their prefabs: 2, 2, 3, 2, 1 and 1.5.
        Add<MachinesToPut>(Obj("MachinesToPut"), new
        {
            Wheel = Preview("Wheel", 2), _Stove = Preview("Stove", 2), _Yactor = Preview("Yaktor", 3),
            _Upgrader = Preview("Upgrader", 2), _Box = Preview("Box", 1), _Digger = Preview("Digger", 1.5f),
        });
        // UIButtons and Shop refer to each other. UIButtons is created empty so Shop can be wired
        // with it, and UIButtons is wired after Shop exists.
        UIButtons buttons = Add<UIButtons>(Obj("UI"));
        Shop shop = Add<Shop>(Obj("Shop"), new
        {
            ShopWindow = shopWindow, UpgraderMenu = upgraderMenu, buttons, putMachine = put,
            UpgradePrice = Text("UpgradePrice", upgraderMenu.transform, ""), UpgradeInsectsPrice = Text("UpgradeInsectsPrice", upgraderMenu.transform, ""),
            OldCoefficent = Text("OldCourse", upgraderMenu.transform, ""), NewCoefficent = Text("NewCourse", upgraderMenu.transform, ""),
        });
        Wire(buttons, new
        {
            CameraPosH = homePos, CameraPosI = fieldPos, BlackImage = fade, CameraMovevement = camera, PutMachine = put, shop,
            toggle = vsync, GoToShovelText = goToShovel, ShopT = shopHint, TransitionButton = travel,
        });
        vsync.onValueChanged.AddListener(on => buttons.ChangeVsync());

        // Raycaster sits on the camera alongside CameraMovevement. Here CameraPosI is the home
        // position, while UIButtons received the field position under the same field name.
        Raycaster raycaster = Add<Raycaster>(camera, new
        {
            MouseObject = Obj("Mouse"), tile = new[] { dugA, dugB }, map = grassMap, OutlineMap = outlineMap, InsectMap = pitMap,
            SpecialTileMap = specialMap, OutlineTile = outline, Shovel = shovel, dirt = dirt1, dirt1 = dirt2, Insects = insects,
            text = hint, energyConverter = converter, Stamp = stamp, Cups = cups, Table = table, Contract = contract,
            BlackScreen = officeFade, WhiteScreen = whiteScreen, InsectsForBox = insectsForBox, BoxForInsects = boxInsects,
            CameraPosO = officePos, CameraPosI = homePos, CameraClone = clone, SettingsWindow = settings, buttons,
            GoToShovelText = goToShovel, ZoomSpeed = 10f, MainCanvas = canvas, TimeForZooming = 0.05f, AdminConsole = admin,
        });
        // Dig is called at 0.2 in the shovel's IsDigging clip.
        shovelAnimator.AddClipEvent("IsDigging", 0.3f, false, 0.2f, raycaster, "Dig");
        // The zone takes the opaque SceneFade as its black image.
        Add<InsectsZone>(Obj("InsectsZone"), new { _BlackImage = sceneFade, SpawnerInsects = spawner, divider = 4f });
    }

    static Tile Tile(string name)
    {
        // A tile is a bare Tile asset with only a name, which ShowObject prints for each cell.
        Tile tile = ScriptableObject.CreateInstance<Tile>();
        tile.name = name;
        return tile;
    }

    /// <summary>
    /// Fade gives a canvas group with its starting alpha and active state.
    /// </summary>
    static CanvasGroup Fade(string name, Transform parent, float alpha, bool active) =>
        Add<CanvasGroup>(Obj(name, parent, active: active), new { alpha });

    static Tilemap Map(string name, string tag)
    {
        GameObject go = Obj(name, tag: tag);
        Tilemap map = Add<Tilemap>(go);
        // The collider is disabled right after it is added.
        if (tag != null) Add<TilemapCollider2D>(go).enabled = false;
        return map;
    }

    static GameObject Insect(string name, Transform parent)
    {
        // Insects start inactive with an empty sprite renderer.
        GameObject insect = Obj(name, parent, active: false);
        Add<SpriteRenderer>(insect);
        Add<Insect>(insect);
        return insect;
    }

    static GameObject Machine(string name, string tag, float size, float x, float y)
    {
        GameObject machine = Obj(name, x: x, y: y, tag: tag);
        Add<SpriteRenderer>(machine);
        // Each machine's collider is a square of the given size.
        Add<BoxCollider2D>(machine, new { size = new Vector2(size, size) });
        return machine;
    }

    /// <summary>Child 0 of the machines that take insects: the pop-up over them.</summary>
    static void PopUp(GameObject machine) => Add<WheelAnimInsect>(Obj("PopUp", machine.transform, 0, 1.5f, false), new { speed = 5f }).gameObject.AddComponent<SpriteRenderer>();

    /// <summary>
    /// Child order matters: PopUp is added first so it is child 0, then Lights, SpecialLight and
    /// Poses.
    /// </summary>
    static GameObject WheelObject(string name, FirePrefabReference fire, float x = 0, float y = 0)
    {
        GameObject wheel = Machine(name, "InsectsWheel", 2, x, y);
        Animator animator = Add<Animator>(wheel);
        Add<StudioEventEmitter>(wheel);
        InsectInWheel script = Add<InsectInWheel>(wheel, new { FireScale = new Vector2(1, 1), FirePrefabReference = fire });
        PopUp(wheel);
        GameObject lights = Obj("Lights", wheel.transform);
        // The three lights are created in red, yellow, green order under Lights, the same order
        // each pose's LightPosesRYG lists.
        foreach (string light in new[] { "Red", "Yellow", "Green" }) Add<Light2D>(Obj(light, lights.transform));
        Add<Light2D>(Obj("SpecialLight", wheel.transform, active: false));
        GameObject poses = Obj("Poses", wheel.transform);
        for (int frame = 1; frame <= 4; frame++)
        {
            float f = frame;
            // Frame 2, for example, places the lights at (-0.5, 0.5), (0, -0.5) and (0.5, 0.25).
            Add<LightPoses>(Obj("Pose" + frame, poses.transform), new { LightPosesRYG = new[] { new Vector2(-0.5f, f / 4), new Vector2(0, -f / 4), new Vector2(0.5f, f / 8) } });
            // Events at 0, 0.1, 0.2 and 0.3 on the IsRunning clip pass frame numbers 1 to 4.
            animator.AddClipEvent("IsRunning", 0.4f, true, 0.1f * (frame - 1), script, "GetFrameToChangeLights", frame);
        }
        // GoToIdle is called at 0.5 in the IsDeath clip.
        animator.AddClipEvent("IsDeath", 0.5f, false, 0.5f, script, "GoToIdle");
        return wheel;
    }

    static GameObject StoveObject(string name, FirePrefabReference fire)
    {
        GameObject stove = Machine(name, "Stove", 2, 0, 0);
        Add<Animator>(stove);
        Add<StudioEventEmitter>(stove);
        Add<InsectInStove>(stove, new { FireScale = new Vector2(1, 1), FirePrefabReference = fire });
        PopUp(stove);
        GameObject particles = Obj("Particles", stove.transform);
        Add<ParticleSystem>(Obj("Flame", particles.transform));
        Add<ParticleSystem>(Obj("Sparks", particles.transform));
        // The stove light exists from the start but is disabled.
        Add<Light2D>(Obj("StoveLight", stove.transform)).enabled = false;
        return stove;
    }

    static GameObject YaktorObject(string name, FirePrefabReference fire)
    {
        GameObject yaktor = Machine(name, "Yaktor", 3, 0, 0);
        Animator animator = Add<Animator>(yaktor);
        Add<StudioEventEmitter>(yaktor);
        YaktorEnergy script = Add<YaktorEnergy>(yaktor, new { FirePrefabReference = fire, FireScale = new Vector2(1.5f, 1.5f), speed = 5f });
        PopUp(yaktor);
        GameObject lights = Obj("Lights", yaktor.transform);
        // Six lights named Light1 to Light6 start inactive, and the seventh, EternalLight, starts
        // active.
        for (int i = 1; i <= 7; i++) Add<Light2D>(Obj(i == 7 ? "EternalLight" : "Light" + i, lights.transform, active: i == 7));
        GameObject poses = Obj("Poses", yaktor.transform);
        for (int frame = 1; frame <= 5; frame++)
        {
            float f = frame;
            // Each pose holds seven points at x -1 to 0.8 in steps of 0.3; frame 3 puts them all
            // at y 0.6. Only pose 1 sets a special light position, (0, 1).
            Add<LightPoses>(Obj("Pose" + frame, poses.transform), new
            {
                SpecialLightPos = frame == 1 ? new Vector2(0, 1) : Vector2.zero,
                LightPosesA = Enumerable.Range(0, 7).Select(i => new Vector2(i * 0.3f - 1, f / 5)).ToArray(),
            });
            // Events at 0 to 0.4 on the IsMaking clip pass frame numbers 1 to 5.
            animator.AddClipEvent("IsMaking", 0.5f, true, 0.1f * (frame - 1), script, "GetFrameToChangeLights", frame);
        }
        Add<Light2D>(Obj("SpecialLight", yaktor.transform)).enabled = false;
        return yaktor;
    }

    static GameObject UpgraderObject(string name)
    {
        GameObject upgrader = Machine(name, "Upgrader", 2, 0, 0);
        // The upgrader's only script is UpgraderManager, which fills the shop's upgrader menu.
        Add<UpgraderManager>(upgrader);
        return upgrader;
    }

    static GameObject BoxObject(string name)
    {
        GameObject box = Machine(name, "Box", 1, 0, 0);
        Add<Animator>(box);
        // The box lives for 10 seconds.
        Add<Box>(box, new { LifeTime = 10f });
        return box;
    }

    static GameObject DiggerObject(string name)
    {
        GameObject digger = Machine(name, "Digger", 1.5f, 0, 0);
        Animator animator = Add<Animator>(digger);
        Add<StudioEventEmitter>(digger);
        // The digger lives for 20 seconds and hands out insects every 4 seconds.
        Digger script = Add<Digger>(digger, new { LifeTime = 20f, TimeBetweenGivingInsects = 4f });
        // Its working clip plays from the start of its life, with no bool: a hit with a flash of its light.
        animator.AddClipEvent(null, 1, true, 0.3f, script, "PlaySound");
        // The light is set to 3 at 0.3 and to 1.5 at 0.7.
        animator.AddClipEvent(null, 1, true, 0.3f, script, "ChangeLightOuter", 3f);
        animator.AddClipEvent(null, 1, true, 0.7f, script, "ChangeLightOuter", 1.5f);
        // The digger's own insect child starts inactive, like every insect Insect builds.
        Insect("DiggerInsect", digger.transform);
        Add<ParticleSystem>(Obj("Smoke", digger.transform, active: false));
        Add<Light2D>(Obj("DiggerLight", digger.transform));
        return digger;
    }

    /// <summary>What follows the cursor while a bought machine is placed; its name picks the prefab.</summary>
    static GameObject Preview(string name, float size)
    {
        // Previews start hidden, on the Ignore Raycast layer, with trigger colliders.
        GameObject preview = Obj(name, active: false, layer: 2);
        Add<SpriteRenderer>(preview);
        Add<BoxCollider2D>(preview, new { size = new Vector2(size, size), isTrigger = true });
        // Each preview carries a CheckIsAbleToPut component.
        Add<CheckIsAbleToPut>(preview);
        return preview;
    }
}
