// The start's scenes, built in code as the engine would load them: the logo screen, the main scene
// (the game, its factions, prefabs and pages) and the sandbox. Art and sounds are blank placeholders.
using System;
using System.IO;
using Lean;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builds the program's scenes in code. Register sets the screen size, frame length and collision
/// rules, and maps the names Logo, Main and Sandbox to builder methods for Engine.LoadScene. The
/// logo builder sets up two timed logos and names Main as the scene that follows. MainScene reads
/// the database and planet names from the Data folder, creates cameras, audio snapshots, four
/// factions and an inactive set of ship, shot and planet prefabs, then hands off to BuildPages.
/// BuildPages lays out the eight pages and wires their buttons, sliders and toggles to game
/// methods. The UI helpers place elements by screen point under a camera that maps world units to
/// pixels.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// UI objects go on this layer. The UI camera draws only this layer, and the in-game camera
    /// draws every other one.
    /// </summary>
    public const int UiLayer = 5;
    /// <summary>
    /// Data sits next to the executable's base directory. MainScene reads Database.json and
    /// PlanetNames.txt from it, so a missing file throws when Main loads.
    /// </summary>
    static readonly string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");

    // Weapon ids fitted to each ship, by class (corvette, frigate, destroyer, cruiser) and faction.
    static readonly int[][][] fittings =
    {
        new[] { new[] { 1 }, new[] { 0 }, new[] { 4 } },
        new[] { new[] { 1, 0 }, new[] { 0, 3 }, new[] { 4, 9 } },
        new[] { new[] { 2, 1 }, new[] { 3, 6 }, new[] { 5, 7 } },
        new[] { new[] { 2, 1, 8 }, new[] { 6, 3, 8 }, new[] { 5, 4, 9 } },
    };

    /// <summary>The project settings the code relies on, and the scenes the start can load.</summary>
    public static void Register()
    {
        // The 1280 by 720 screen matches the hard-coded coordinates below, where (640,360) is the
        // centre.
        Screen.width = 1280; Screen.height = 720; Screen.dpi = 160;
        // 0.025 seconds per frame gives 40 frames per game second.
        Engine.FrameLength = 0.025f;
        // Objects on the same one of layers 10 to 13 pass through each other. Objects on different
        // layers still collide.
        for (int i = 10; i <= 13; i++) Physics2D.IgnoreLayerCollision(i, i);
        Engine.RegisterScene("Logo", Logo);
        Engine.RegisterScene("Main", MainScene);
        Engine.RegisterScene("Sandbox", Sandbox);
    }

    /// <summary>
    /// The parent is set before the local position, so x and y are relative to the parent. With a
    /// null parent they are world coordinates.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// A placeholder sprite carries only a name, which is what Show prints for it.
    /// </summary>
    static Sprite Blank(string name) { return new Sprite { name = name }; }

    /// <summary>
    /// Scales x and y by size and keeps z at 1; the sprite is named after the object.
    /// </summary>
    static SpriteRenderer Graphic(string name, Transform parent, float size, float x = 0, float y = 0)
    {
        var sr = Make(name, parent, x, y).AddComponent<SpriteRenderer>();
        sr.sprite = Blank(name);
        sr.transform.localScale = new Vector3(size, size, 1);
        return sr;
    }

    static void Circle(GameObject go, float radius, bool trigger)
    {
        var c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = trigger;
    }

    /// <summary>
    /// Centring the camera on the screen's middle with an orthographic size of half the screen
    /// height makes one world unit one pixel. A UI object's world position therefore equals its
    /// screen point.
    /// </summary>
    static Camera UiCamera()
    {
        var go = Make("UICamera", null);
        go.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -10);
        go.tag = "MainCamera";
        var cam = go.AddComponent<Camera>();
        cam.orthographicSize = Screen.height / 2f;
        cam.cullingMask = 1 << UiLayer;
        return cam;
    }

    /// <summary>A UI element; its position is a screen point.</summary>
    static GameObject Ui(string name, Transform parent, float x, float y, float w = 160, float h = 40)
    {
        // Created with a RectTransform so the sizeDelta cast below holds.
        var go = new GameObject(name, typeof(RectTransform));
        go.layer = UiLayer;
        go.transform.parent = parent;
        // This sets the world position, not the local one, so children also take absolute screen
        // points. That is why a button's label is given the same x and y as the button.
        go.transform.position = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    static Text Label(string name, Transform parent, float x, float y, int textIndex = -1, string text = "")
    {
        var t = Ui(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        // The localization component is added only for a text index of 0 or more; -1 keeps the
        // literal text.
        if (textIndex >= 0) t.gameObject.AddComponent<CPLocalizationText>().textIndex = textIndex;
        return t;
    }

    static Button Click(string name, Transform parent, float x, float y, int textIndex, params Action[] onClick)
    {
        GameObject go = Ui(name, parent, x, y);
        go.AddComponent<Image>().sprite = Blank(name);
        var b = go.AddComponent<Button>();
        // Each action becomes a listener in the order passed, so StartButton's listeners run the
        // initializer, then the page change, then the audio change.
        foreach (Action a in onClick) b.onClick.AddListener(a);
        // The caption sits at the button's own screen point.
        if (textIndex >= 0) Label("Label", go.transform, x, y, textIndex);
        return b;
    }

    static Slider Slide(string name, Transform parent, float x, float y, float min, float max, float value, Action<float> bind, int hint = -1)
    {
        GameObject go = Ui(name, parent, x, y);
        go.AddComponent<Image>().sprite = Blank(name);
        var s = go.AddComponent<Slider>();
        // The starting value is set before any listener is added, so bind first runs when the
        // slider changes.
        s.minValue = min; s.maxValue = max; s.wholeNumbers = true; s.value = value;
        s.onValueChanged.AddListener(v => bind(v));
        if (hint >= 0)
        {
            // The hint's first text index is the hint base plus the starting value. TechSlider,
            // with base 69 and value 1, starts at index 70. SliderHintLocalize gets the base as
            // its modifier and updates the text on every change.
            Text t = Label("Hint", go.transform, x + 200, y, hint + (int)value);
            var h = t.gameObject.AddComponent<SliderHintLocalize>();
            h.modifier = hint;
            s.onValueChanged.AddListener(h.UpdateText);
        }
        return s;
    }

    static Toggle Check(string name, Transform parent, float x, float y, int textIndex, bool on, Action<bool> bind)
    {
        GameObject go = Ui(name, parent, x, y);
        var t = go.AddComponent<Toggle>();
        // isOn is set before the listener is added, so bind is not called for the starting state.
        t.isOn = on;
        t.onValueChanged.AddListener(v => bind(v));
        Label("Label", go.transform, x + 100, y, textIndex);
        return t;
    }

    static CanvasGroup Page(string name, Transform canvas)
    {
        // A full-screen page centred on the screen. The CanvasGroup is returned because
        // PageControl holds its pages as groups, and Show reads their alpha.
        GameObject go = Ui(name, canvas, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
        go.AddComponent<ScaleTransition>();
        return go.AddComponent<CanvasGroup>();
    }

    static void Logo()
    {
        UiCamera();
        GameObject canvas = Ui("Canvas", null, 0, 0);
        // The logo screen's coordinates are fixed to the 1280 by 720 screen set in Register.
        GameObject screen = Ui("LogoScreen", canvas.transform, 640, 360, 1280, 720);
        foreach (string part in new[] { "Background", "Logo", "FadeScreen" }) Ui(part, screen.transform, 640, 360, 1280, 720).AddComponent<Image>();
        var logo = screen.AddComponent<CCLogoScreen>();
        logo.skipKeys = new[] { KeyCode.KeypadEnter, KeyCode.Return, KeyCode.Escape, KeyCode.Mouse0 };
        logo.dpiReference = 160;
        logo.fadeColor = Color.black;
        logo.fadeDuration = 0.5f;
        // The first logo can't be skipped and lasts 1.5 seconds; the second can be skipped and
        // lasts 2. Mouse0 is among the skip keys, so a tap skips the second logo.
        logo.logos = new[]
        {
            new CCLogoScreen.Logo { image = Blank("StudioLogo"), background = Color.black, colorTint = Color.white, skippable = false, duration = 1.5f },
            new CCLogoScreen.Logo { image = Blank("GameLogo"), background = Color.black, colorTint = Color.white, skippable = true, duration = 2 },
        };
        logo.sceneToLoad = "Main";
    }

    static void MainScene()
    {
        var db = ScriptableObject.CreateInstance<DatabaseHolder>();
        // The JSON fills a fresh DatabaseHolder. Its shipsDB and weaponsDB counts size the sprite,
        // prefab and shot arrays below.
        JsonConvert.PopulateObject(File.ReadAllText(Path.Combine(data, "Database.json")), db);

        UiCamera();
        GameObject ingame = Make("IngameCamera", null);
        ingame.transform.position = new Vector3(0, 0, -10);
        ingame.tag = "IngameCamera";
        var cam = ingame.AddComponent<Camera>();
        // The in-game camera draws every layer except the UI layer, starts disabled, and has an
        // orthographic size of 3600.
        cam.orthographicSize = 3600;
        cam.cullingMask = ~(1 << UiLayer);
        cam.enabled = false;
        var sfx = new AudioMixer { name = "Sfx" };
        // The galaxy, black and starfield backdrops are children of the in-game camera, so they
        // move with it.
        GameObject background = Make("Background", ingame.transform);
        background.AddComponent<BackgroundScaler>();
        var control = ingame.AddComponent<CameraControl>();
        control.galaxybg = Graphic("Galaxy", background.transform, 20).gameObject;
        control.blackbg = Graphic("Black", background.transform, 20).gameObject;
        control.starfield = Graphic("Starfield", background.transform, 20);
        control.sfxMixer = sfx;
        control.lt = Make("LeanTouch", null).AddComponent<LeanTouch>();
        ingame.AddComponent<PlanetSelection>();

        GameObject gameObject = Make("Game", null);
        var game = gameObject.AddComponent<Game>();
        var audio = gameObject.AddComponent<AudioControl>();
        var init = gameObject.AddComponent<Initialization>();
        var text = gameObject.AddComponent<Textdata>();
        gameObject.AddComponent<LicenseVerifier>().packageName = "space.strategy";
        game.data = db;
        game.lvcheck = true;
        text.planetNamesFile = new TextAsset(File.ReadAllText(Path.Combine(data, "PlanetNames.txt")));
        init.distanceLimit = 600;
        // The planet transform list starts empty.
        init.planetsTransform = new System.Collections.Generic.List<Transform>();

        var music = new AudioMixer { name = "Music" };
        var master = new AudioMixer { name = "Master" };
        // Ties each snapshot to a mixer. paused, unpaused, battle, victory and defeat belong to
        // the music mixer; musicOn and musicOff belong to the master mixer.
        Func<AudioMixer, string, AudioMixerSnapshot> snapshot = (m, n) => new AudioMixerSnapshot { name = n, audioMixer = m };
        audio.transitionTime = 1;
        audio.paused = snapshot(music, "paused"); audio.unpaused = snapshot(music, "unpaused"); audio.battle = snapshot(music, "battle");
        audio.victory = snapshot(music, "victory"); audio.defeat = snapshot(music, "defeat");
        audio.musicOn = snapshot(master, "musicOn"); audio.musicOff = snapshot(master, "musicOff");
        // Both mixers get a current snapshot right away, so Show prints paused and musicOn until
        // something changes them.
        audio.paused.TransitionTo(0); audio.musicOn.TransitionTo(0);

        game.factions = new Faction[4];
        // Four factions, each with four beacons numbered 0 to 3. The beacons start inactive, and
        // Show lists only the active ones.
        for (int f = 0; f < 4; f++)
        {
            GameObject fo = Make("Faction" + f, null);
            var faction = fo.AddComponent<Faction>();
            faction.history = fo.AddComponent<FactionValue>();
            faction.fleetBeacons = new FleetBeacon[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject beacon = Make("Beacon" + i, fo.transform);
                faction.fleetBeacons[i] = beacon.AddComponent<FleetBeacon>();
                faction.fleetBeacons[i].id = i;
                var ring = Graphic("Ring", beacon.transform, 1).gameObject.AddComponent<FleetBeaconRing>();
                ring.pulseRadius = 3; ring.duration = 1.5f;
                Graphic("Marker", beacon.transform, 1);
                Graphic("Number", beacon.transform, 1);
                beacon.SetActive(false);
            }
            game.factions[f] = faction;
        }

        GameObject prefabs = Make("Prefabs", null);
        // Everything under this inactive parent is inactive in the hierarchy, so the templates'
        // scripts don't run.
        prefabs.SetActive(false);
        game.planetTypeSprites = new Sprite[7];
        for (int i = 0; i < 7; i++) game.planetTypeSprites[i] = Blank("PlanetType" + i);
        game.shipSprites = new Sprite[db.shipsDB.Count];
        game.shipPrefabs = new GameObject[db.shipsDB.Count];
        GameObject explosion = Graphic("Explosion", prefabs.transform, 60).gameObject;
        GameObject shield = Make("Shield", prefabs.transform);
        shield.AddComponent<ShieldField>();
        shield.AddComponent<SpriteRenderer>().sprite = Blank("Shield");
        Circle(shield, 40, false);
        var shots = new GameObject[db.weaponsDB.Count];
        // One shot prefab per database weapon, in database order, so a weapon id indexes the shot
        // array directly.
        for (int i = 0; i < shots.Length; i++) shots[i] = Shot(db.weaponsDB[i], prefabs.transform, explosion);
        for (int id = 0; id < game.shipPrefabs.Length; id++)
        {
            game.shipSprites[id] = Blank(db.shipsDB[id].type);
            // Ids 0 to 2 are class 0, 3 to 8 class 1, 9 to 17 class 2, and 18 on class 3. Owners
            // follow from the offset within each class: id 7 gives owner (7-3)/2 = 2 and fittings
            // {4,9}; id 12 gives (12-9)/3 = 1 and fittings {3,6}.
            int size = id < 3 ? 0 : id < 9 ? 1 : id < 18 ? 2 : 3;
            int owner = size == 0 ? id : size == 1 ? (id - 3) / 2 : size == 2 ? (id - 9) / 3 : (id - 18) / 3;
            GameObject ship = Make("Ship" + id, prefabs.transform);
            var s = ship.AddComponent<Ship>();
            ship.AddComponent<ShipMovement>();
            var body = ship.AddComponent<Rigidbody2D>();
            body.drag = 1.5f;
            // The graphic scale and hull radius grow with class: 20 and 15 for class 0, up to 65
            // and 51 for class 3.
            s.graphic = Graphic("Graphic", ship.transform, 20 + 15 * size);
            s.explosionPrefab = explosion;
            s.shieldPrefab = shield;
            Circle(Make("Hull", ship.transform), 15 + 12 * size, false);
            // Each class row holds three owners, so ship ids 0 to 26 map into the table.
            int[] fitted = fittings[size][owner];
            for (int k = 0; k < fitted.Length; k++)
            {
                // Weapons are stacked 8 units apart along y. Each fitted id must index weaponsDB,
                // whose shot supplies the projectile.
                GameObject wo = Make("Weapon" + k, ship.transform, 0, 8 * k);
                wo.tag = "Weapon";
                var w = wo.AddComponent<Weapon>();
                w.id = fitted[k];
                w.projectilePrefab = shots[w.id];
                w.sfx = new AudioClip { name = "Shot" };
                Circle(wo, 24, true);
                wo.AddComponent<AudioSource>();
            }
            game.shipPrefabs[id] = ship;
        }
        game.planetPrefab = PlanetPrefab(prefabs.transform);
        game.borderPrefab = Graphic("Border", prefabs.transform, 1).gameObject;
        game.borderPrefab.AddComponent<CameraBorder>();

        BuildPages(game, audio, init, control);
    }

    /// <summary>A weapon's pooled shot: a missile or torpedo for launchers, a round or beam otherwise.</summary>
    static GameObject Shot(WeaponDatabase w, Transform prefabs, GameObject explosion)
    {
        GameObject shot = Make(w.name, prefabs);
        shot.AddComponent<SpriteRenderer>().sprite = Blank(w.name);
        // A kinematic body means the shot is moved by its script rather than by physics forces.
        shot.AddComponent<Rigidbody2D>().isKinematic = true;
        if (w.hitPoints > 0)
        {
            var m = shot.AddComponent<Missile>();
            // Only the weapon with id 5 is flagged as a torpedo.
            m.isTorpedo = w.id == 5;
            m.explosion = explosion;
            // A missile gets the M tag, a 12 by 24 trigger box and a small solid circle.
            shot.tag = "M";
            var box = shot.AddComponent<BoxCollider2D>();
            box.size = new Vector2(12, 24);
            box.isTrigger = true;
            Circle(shot, 3, false);
        }
        else
        {
            shot.AddComponent<Projectile>();
            // A beam jumps far each frame, so its shot is wide enough to leave no gaps.
            Circle(shot, w.speed == 10000 ? 120 : 10, true);
        }
        return shot;
    }

    static GameObject PlanetPrefab(Transform prefabs)
    {
        GameObject planet = Make("Planet", prefabs);
        planet.tag = "Planet";
        var p = planet.AddComponent<Planet>();
        // The planet's solid collider has a radius of 80.
        Circle(planet, 80, false);
        p.planetSymbol = Graphic("Symbol", planet.transform, 160);
        p.stabilityIndicator = Graphic("Stability", planet.transform, 180);
        // The spawn point sits 150 units along the pivot's y axis, so rotating the pivot moves it
        // around the planet.
        p.spawnPivot = Make("SpawnPivot", planet.transform).transform;
        Make("SpawnPoint", p.spawnPivot, 0, 150);
        GameObject ring = Graphic("WeaponRing", planet.transform, 1).gameObject;
        GameObject shot = Make("PlanetShot", prefabs);
        shot.AddComponent<PlanetProjectile>();
        shot.AddComponent<SpriteRenderer>().sprite = Blank("PlanetShot");
        Circle(shot, 10, true);
        p.weapons = new PlanetWeapon[2];
        for (int i = 0; i < 2; i++)
        {
            // The two turrets sit 90 units to the left and right of the ring's centre.
            GameObject turret = Make("Turret" + i, ring.transform, i == 0 ? -90 : 90, 0);
            var w = turret.AddComponent<PlanetWeapon>();
            w.projectilePrefab = shot;
            w.sfx = new AudioClip { name = "PlanetShot" };
            // Both turrets get the same range, speed, damage and rate of fire.
            w.range = 500; w.speed = 400; w.damage = 4; w.rof = 1;
            Circle(turret, 24, true);
            turret.AddComponent<AudioSource>();
            p.weapons[i] = w;
        }
        // The quick-info icon sits 120 units above the planet; Show reads it through its
        // QuickInfoScaler.
        Graphic("QuickInfo", planet.transform, 1, 0, 120).gameObject.AddComponent<QuickInfoScaler>();
        return planet;
    }

    static void BuildPages(Game game, AudioControl audio, Initialization init, CameraControl control)
    {
        GameObject canvas = Ui("Canvas", null, 0, 0);
        GameObject pagesObject = Make("Pages", null);
        var pc = pagesObject.AddComponent<PageControl>();
        game.pageControl = pc;
        pc.duration = 0.3f;
        pc.inScaleSize = Vector3.one;
        pc.outScaleSize = new Vector3(0.8f, 0.8f, 1);
        // This order fixes the page indices used in the sections below and printed by Show.
        string[] names = { "Home", "NewGamePage", "InGame", "Abandon", "Research", "End", "Help", "Language" };
        pc.pages = new CanvasGroup[8];
        pc.pagesEnable = new bool[8];
        // Only the home page starts enabled.
        pc.pagesEnable[0] = true;
        for (int i = 0; i < 8; i++) pc.pages[i] = Page(names[i], canvas.transform);
        Transform home = pc.pages[0].transform, setup = pc.pages[1].transform, play = pc.pages[2].transform;

        // 0 home
        Label("Title", home, 640, 650, -1, "SPACE STRATEGY");
        Click("NewGame", home, 640, 500, 0, pc.NewGame);
        // Continue runs ContinueGame and then audio.Pause, and also carries a ButtonContinue.
        Click("Continue", home, 640, 440, 1, pc.ContinueGame, audio.Pause).gameObject.AddComponent<ButtonContinue>();
        Click("HelpButton", home, 640, 380, 2, pc.OpenHelp);
        Button language = Click("LanguageButton", home, 640, 320, 3, pc.ChangeLanguage);
        GameObject flag = Ui("Flag", language.transform, 760, 320, 40, 30);
        flag.AddComponent<Image>();
        game.countryFlag = flag.AddComponent<AutoChangeFlag>();
        game.countryFlag.flags = new[] { Blank("FlagEnglish"), Blank("FlagFrench") };
        // The flag starts on the first sprite.
        flag.GetComponent<Image>().sprite = game.countryFlag.flags[0];
        Click("QuitButton", home, 640, 260, 4, game.QuitGame);
        // The music toggle starts on.
        game.musicToggle = Check("MusicToggle", home, 640, 200, 21, true, v => game.Music = v);

        // 1 new game
        Slide("FactionSlider", setup, 400, 600, 0, 2, 0, v => game.SelectedFactionIndex = (int)v, 61);
        Slider colour = Slide("ColorSlider", setup, 400, 540, 0, 5, 0, v => game.SelectedColorIndex = v, 64);
        // A second listener updates the colour, and Show prints the slider's tint.
        colour.onValueChanged.AddListener(colour.gameObject.AddComponent<SliderColorChange>().UpdateColor);
        Slide("TechSlider", setup, 400, 480, 1, 4, 1, v => game.SelectedTechnologyLevel = v, 69);
        Slide("MapSlider", setup, 400, 420, 1, 3, 1, v => game.SelectedMapsize = v, 73);
        // The planet count runs from 10 to 20 and starts at 15; this slider has no hint label.
        Slide("PlanetSlider", setup, 400, 360, 10, 20, 15, v => init.PlanetMultiplier = v);
        Check("NeutralToggle", setup, 800, 600, 17, false, v => game.AggresiveNeutral = v);
        Check("ArmedToggle", setup, 800, 540, 18, false, v => game.ArmedPlanets = v);
        Check("AdvantageToggle", setup, 800, 480, 19, false, v => game.AdvantageAI = v);
        Check("PersistentToggle", setup, 800, 420, 20, false, v => game.PersistentAI = v);
        Click("StartButton", setup, 800, 200, 5, init.StartGame, pc.StartGame, audio.Pause);
        Click("CancelButton", setup, 480, 200, 6, pc.CancelNewGame);

        // 2 in game
        Click("MenuButton", play, 60, 680, -1, pc.OpenHomeMenu, audio.Pause);
        Click("ResearchButton", play, 200, 680, 10, pc.OpenResearch);
        Check("QuickInfoToggle", play, 340, 680, 22, false, v => game.QuickInfoEnable = v);
        GameObject income = Ui("Income", play, 1100, 680);
        income.AddComponent<Image>();
        var incomeInfo = income.AddComponent<IncomeInformation>();
        incomeInfo.positiveSprite = Blank("Positive");
        incomeInfo.negativeSprite = Blank("Negative");
        Label("Value", income.transform, 1100, 680);
        Ui("ResearchBar", play, 640, 700, 400, 10).AddComponent<ResearchProgress>();
        for (int i = 0; i < 4; i++)
        {
            // Droppers run down the right edge at y 560, 470, 380 and 290, labelled 1 to 4.
            GameObject dropper = Ui("Dropper" + i, play, 1220, 560 - 90 * i, 60, 60);
            dropper.AddComponent<Image>().sprite = Blank("Fleet");
            var d = dropper.AddComponent<FleetBeaconDropper>();
            d.id = i;
            d.fleetLabel = Label("FleetLabel", dropper.transform, 1220, 560 - 90 * i, -1, (i + 1).ToString());
        }
        GameObject panel = Ui("PlanetPanel", play, 640, 360, 1280, 200);
        // PageControl keeps this panel, and Show tests its position to report it as open or
        // closed.
        pc.planetICRF = (RectTransform)panel.transform;
        var info = panel.AddComponent<PlanetInfo>();
        info.planetName = Label("PlanetName", panel.transform, 200, 160);
        info.industry = Label("Industry", panel.transform, 200, 120);
        info.commerce = Label("Commerce", panel.transform, 200, 80);
        info.research = Label("PlanetResearch", panel.transform, 200, 40);
        GameObject type = Ui("PlanetType", panel.transform, 60, 100, 80, 80);
        info.type = type.AddComponent<Image>();
        // Closing the panel also sends UnfocusFromPlanet to the in-game camera's object.
        Click("ClosePanel", panel.transform, 1220, 160, 11, pc.ClosePlanetICRF, () => control.SendMessage("UnfocusFromPlanet"));
        init.productionItems = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Production slots sit at x 500, 650, 800 and 950 for tech levels 0 to 3, and the
            // initializer keeps them.
            GameObject slot = Ui("Production" + i, panel.transform, 500 + 150 * i, 100, 120, 120);
            var item = slot.AddComponent<ProductionItem>();
            item.techLevel = i;
            item.fill = slot.AddComponent<Image>();
            item.graphic = Ui("Ship", slot.transform, 500 + 150 * i, 100, 100, 100).AddComponent<Image>();
            item.padlock = Ui("Padlock", slot.transform, 500 + 150 * i, 100, 40, 40);
            item.padlock.AddComponent<Image>();
            init.productionItems[i] = slot;
        }

        // 3 abandon
        Label("Question", pc.pages[3].transform, 640, 400, 7);
        Click("AbandonYes", pc.pages[3].transform, 540, 300, 8, pc.AbandonGame);
        Click("AbandonNo", pc.pages[3].transform, 740, 300, 9, pc.DontAbandonGame);

        // 4 research
        init.researchItems = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Research cards sit at x 200, 490, 780 and 1070. Each tier label uses text index 82
            // plus the card number.
            GameObject card = Ui("ResearchItem" + i, pc.pages[4].transform, 200 + 290 * i, 400, 260, 400);
            var r = card.AddComponent<ResearchItem>();
            r.techLevel = i;
            Label("Tier", card.transform, 200 + 290 * i, 580, 82 + i);
            r.shipName = Label("ShipName", card.transform, 200 + 290 * i, 540);
            r.shipImage = Ui("ShipImage", card.transform, 200 + 290 * i, 460, 100, 100).AddComponent<Image>();
            r.researchPoint = Label("Cost", card.transform, 200 + 290 * i, 380);
            // The description label starts at text index 30, and the card keeps its localization
            // component.
            r.descriptionId = Label("Description", card.transform, 200 + 290 * i, 320, 30).GetComponent<CPLocalizationText>();
            r.tierButton = Click("Cycle" + i, card.transform, 200 + 290 * i, 240, -1, r.ChangeItem);
            init.researchItems[i] = card;
        }
        Click("CloseResearch", pc.pages[4].transform, 640, 100, 11, pc.CloseResearch);

        // 5 end
        Transform end = pc.pages[5].transform;
        var scores = end.gameObject.AddComponent<EndGameScores>();
        // The end page's result, faction, time, score and per-class labels are handed to
        // EndGameScores.
        scores.vicord = Label("Result", end, 640, 600, 96);
        scores.factionName = Label("FactionName", end, 640, 540, 57);
        Label("TimeLabel", end, 500, 480, 28);
        scores.timePlayed = Label("TimePlayed", end, 780, 480);
        Label("ScoreLabel", end, 500, 420, 27);
        scores.score = Label("Score", end, 780, 420);
        scores.cvt = Label("Corvettes", end, 640, 360);
        scores.fgt = Label("Frigates", end, 640, 320);
        scores.dst = Label("Destroyers", end, 640, 280);
        scores.crs = Label("Cruisers", end, 640, 240);
        Click("CloseEnd", end, 640, 120, 26, pc.CloseEndGame, audio.Pause);

        // 6 help
        GameObject tutorial = Ui("Tutorial", pc.pages[6].transform, 640, 400, 1000, 500);
        tutorial.AddComponent<Image>();
        var tpc = tutorial.AddComponent<TutorialPageChange>();
        tpc.pageControl = pc;
        tpc.tutorialSetCount = 3;
        tpc.tutorImages = new Sprite[6];
        // Names are built from i/3 and i%3+1, so i=4 gives Tutorial1-2.
        for (int i = 0; i < 6; i++) tpc.tutorImages[i] = Blank("Tutorial" + (i / 3) + "-" + (i % 3 + 1));
        Click("NextPage", pc.pages[6].transform, 640, 100, 93, tpc.ChangePage);

        // 7 language
        Click("English", pc.pages[7].transform, 640, 420, 80, () => game.LanguageIndex = 0, pc.LanguageChanged);
        Click("French", pc.pages[7].transform, 640, 340, 81, () => game.LanguageIndex = 1, pc.LanguageChanged);

        // A full-screen black image with a one-second SimpleFade is created last under the canvas.
        GameObject fade = Ui("Fade", canvas.transform, 640, 360, 1280, 720);
        fade.AddComponent<Image>().color = Color.black;
        fade.AddComponent<SimpleFade>().duration = 1;
    }

    static void Sandbox()
    {
        // -1 sets every culling bit, so the sandbox camera draws all layers.
        UiCamera().cullingMask = -1;
        Make("LeanTouch", null).AddComponent<LeanTouch>();
        GameObject pilot = Graphic("Pilot", null, 30, 640, 360).gameObject;
        var body = pilot.AddComponent<Rigidbody2D>();
        body.drag = 1;
        // The pilot steers through its own Rigidbody2D, with a speed of 200 and a turn rate of 2.
        var mp = pilot.AddComponent<ManualPilot>();
        mp.rig = body;
        mp.speed = 200;
        mp.turnRate = 2;
        GameObject drag = Graphic("Draggable", null, 80, 300, 500).gameObject;
        drag.AddComponent<BoxCollider>();
        drag.AddComponent<SimpleDrag>();
        Graphic("Mover", null, 40, 900, 200).gameObject.AddComponent<SimpleMove>();
        GameObject fade = Ui("Fade", null, 640, 360, 1280, 720);
        fade.AddComponent<Image>().color = Color.black;
        fade.AddComponent<SimpleFade>().duration = 0.5f;
    }
}
