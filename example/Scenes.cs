// The scenes, built in code the way the game's scene files would hold them: components, the links between them,
// prefabs and blank placeholders (a GameObject left inactive, a UI component on an active object, a blank sprite).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static partial class Host
{
    /// <summary>
    /// Static, so one server, started on the first Home build, serves every later Home build.
    /// </summary>
    static MoreGamesServer server;
    /// <summary>
    /// Each read creates a new 1 x 1 blank sprite; Screen skips these because they are 1 pixel
    /// wide.
    /// </summary>
    static Sprite S => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    static Sprite[] Sp(int n) => Enumerable.Range(0, n).Select(i => S).ToArray();

    /// <summary>
    /// Increased once per scene build; Start and Run compare it before and after to give new scenes
    /// extra frames.
    /// </summary>
    static int builds;
    public static void Register()
    {
        // The array index is the scene number: 0 home, 1 free-play board, 2 map, 3 a camera plus a
        // Loading object, 4 level board, 5 timed board, which first clears selectfree.
        var scenes = new Action[] { Home, () => Board(1), Map, () => { Cam(5); Go("Loading").AddComponent<Loading>(); }, () => Board(4),
            () => { GameManager.selectfree = false; Board(5); } };
        for (int i = 0; i < scenes.Length; i++)
        {
            // Copied into a local so that each lambda captures its own builder; capturing
            // scenes[i] would read the loop's final i.
            var build = scenes[i];
            SceneManager.Register(i, () => { builds++; build(); });
        }
    }

    /// <summary>
    /// With active false the object stays off until SetActive(true); the builders use this to wire
    /// fields first and switch objects on afterwards.
    /// </summary>
    static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        if (!active) g.SetActive(false);
        return g;
    }
    static T Ui<T>(string name, GameObject parent) where T : Component => Go(name, parent).AddComponent<T>();
    static Text Tx(string name, GameObject parent) => Ui<Text>(name, parent);
    /// <summary>
    /// The Image is added before the Button, so every button object carries both.
    /// </summary>
    static Button Btn(string name, GameObject parent) { var g = Go(name, parent); g.AddComponent<Image>(); return g.AddComponent<Button>(); }
    static GameObject Menu(string name, GameObject parent = null)
    {
        // Menus always start hidden. Their clip hides the object 0.3 s of scaled time after the
        // Animator's "state" is set to 1.
        var g = Go(name, parent, false);
        g.AddComponent<Animator>().AddClip("state", 1, 0.3f, null, true);
        return g;
    }
    static GameObject Cam(float size, bool active = true)
    {
        var g = Go("Main Camera", null, active);
        // The tag is how Camera.main finds it.
        g.tag = "MainCamera";
        g.transform.position = new Vector3(0, 0, -10);
        // The orthographic size is the half-height in world units: size 5 on the 720 x 1280 screen
        // shows 5.625 x 10 units.
        g.AddComponent<Camera>().orthographicSize = size;
        return g;
    }
    static GameObject Prefab(string name, string tag = null, params Type[] components)
    {
        var p = Engine.Prefab(name);
        if (tag != null) p.tag = tag;
        foreach (var t in components) p.AddComponent(t);
        return p;
    }
    // An effect or a particle plays once, then hides itself (so that SimplePool can reuse it).
    static GameObject Effect(string name, float length)
    {
        var p = Prefab(name, null, typeof(SpriteRenderer), typeof(ParticleSystem));
        // A clip with no parameter starts on every activation, so each time the effect is shown it
        // hides itself after length seconds.
        p.AddComponent<Animator>().AddClip(null, 0, length, null, true);
        return p;
    }
    /// <summary>
    /// A one-second effect, returned as its ParticleSystem.
    /// </summary>
    static ParticleSystem Particle() => Effect("particle", 1).GetComponent<ParticleSystem>();
    static GameObject Off(GameObject g) { g.SetActive(false); return g; }
    /// <summary>
    /// A null parent leaves the sprite object at the top level.
    /// </summary>
    static GameObject Child(GameObject parent, string name) { var g = Go(name, parent); g.AddComponent<SpriteRenderer>().sprite = S; return g; }

    static GameObject TilePrefab(string name)
    {
        var p = Prefab(name, "tile", typeof(Animator), typeof(BoxCollider2D));
        // Layer 8 is the one PlayerInput.Tiles selects (1 << 8).
        p.layer = 8;
        var tc = p.AddComponent<TileControl>();
        tc.child = Child(p, "sprite").transform;
        // Every special look shares one blank sprite.
        tc._horizontal = tc._vertical = tc._explosive = tc._color = tc._nomal = tc._CrossRight = tc._CrossLeft = tc._CrossLR = tc._HorVer = tc._LeftRightHorVer = S;
        return p;
    }

    /// <summary>
    /// i from 0 to 3 picks, at the same index, the animal's name, its animation component and the
    /// CageBlock list it joins. Any other i throws.
    /// </summary>
    static GameObject CagePrefab(int i)
    {
        var p = Prefab("cage" + i, null, typeof(Animator));
        var c = p.AddComponent<CageBlock>();
        c.number = Sp(10);
        c.ParticleBreak = Particle();
        c.cage = Child(p, "cage");
        c.number1 = Child(c.cage, "number1");
        c.number2 = Child(c.cage, "number2");
        var animal = Child(p, new[] { "owl", "parrot", "squirrel", "monkey" }[i]);
        animal.AddComponent<Animator>();
        animal.AddComponent(new[] { typeof(OwlAnimation), typeof(ParrotAnimation), typeof(SquirrelAnimation), typeof(MonkeyAnimation) }[i]);
        new[] { c.OwlGameobject, c.ParrotGameobject, c.SquirrelGameobject, c.MonkeyGameobject }[i].Add(animal);
        return p;
    }

    // Home: ButtonClick (home) with its menus and rank texts, JsonParse pointed at the local more-games server.
    static void Home()
    {
        Cam(6.8f);
        // Three top-level objects tagged "gem".
        for (int i = 0; i < 3; i++) Go("gem" + i).tag = "gem";
        // Built inactive, and only switched on after JsonParse is wired to its More Games menu.
        var b = Buttons(Go("ButtonClick", null, false), true, null);
        var o = Go("JsonParse", null, false);
        var j = o.AddComponent<JsonParse>();
        j.home = true;
        // The "othergame" button sits inside the More Games menu.
        j.othergame = Btn("othergame", b.menuMoreGame);
        j.circle_loading = b.circleloading;
        j.install_button = b.install_button;
        if (server == null) { server = new MoreGamesServer(); server.Start(); }
        j.url = server.Url;
        // ButtonClick is switched on before JsonParse.
        b.gameObject.SetActive(true);
        o.SetActive(true);
    }

    static ButtonClick Buttons(GameObject o, bool home, GameObject nextlevel)
    {
        var b = o.AddComponent<ButtonClick>();
        b.home = home;
        b.menuPause = Menu("menuPause");
        b.menuRestart = Menu("menuRestart");
        b.menuExit = Menu("menuExit");
        b.menuRank = Menu("menuRank");
        b.menuRate = Menu("menuRate");
        // Given a next-level menu, the same object serves as both menuSelect and menuNextLevel.
        b.menuSelect = nextlevel ?? Menu("menuSelect");
        b.menuMoreGame = Menu("menuMoreGame");
        b.circleloading = Go("circleloading", b.menuMoreGame, false);
        b.install_button = Go("install_button", b.menuMoreGame, false);
        b.DialogPuchaser = Menu("menuDialogPuchaser");
        b.menuNextLevel = nextlevel;
        // On the home screen the off switches are top-level objects. On a board they sit inside
        // the pause menu, so they can only be active while it is open.
        b.off_music = Go("off_music", home ? null : b.menuPause, false);
        b.off_sound = Go("off_sound", home ? null : b.menuPause, false);
        // The free-play rank table starts shown and the marathon one hidden.
        b.rankfree = Go("rankfree", b.menuRank);
        b.rankmarathon = Go("rankmarathon", b.menuRank, false);
        b.tabfree = Btn("tabfree", b.menuRank);
        b.tabmarathon = Btn("tabmarathon", b.menuRank);
        // Ten rank texts per table.
        b.rank_score = Enumerable.Range(0, 10).Select(i => Tx("rank" + i, b.rankfree)).ToArray();
        b.rank_score_marathon = Enumerable.Range(0, 10).Select(i => Tx("rankm" + i, b.rankmarathon)).ToArray();
        b.bg1 = o.AddComponent<AudioSource>();
        b.bg2 = o.AddComponent<AudioSource>();
        b.bg3 = o.AddComponent<AudioSource>();
        return b;
    }

    // Free play (1), a level (4), timed levels (5): GridManager and PlayerInput on one object, LevelManager,
    // GameManager (1 and 5), ButtonClick (1 and 5), GameManager2 and the boosters (4); Start in that order.
    static void Board(int scene)
    {
        bool level = scene == 4;
        Cam(level ? 8 : 6.8f);
        var go = Go("GridManager", null, false);
        var grid = go.AddComponent<GridManager>();
        var input = go.AddComponent<PlayerInput>();
        var lo = Go("LevelManager", null, false);
        var lm = lo.AddComponent<LevelManager>();
        // The level UI root is active only on scene 4; on scenes 1 and 5 everything under it stays
        // inactive in the hierarchy.
        var ui = Go("levelui", null, level);

        // An 8 x 9 grid, printed by Screen as 9 rows of 8 cells.
        grid.GridWidth = 8;
        grid.GridHeight = 9;
        // Six tile prefabs, matching jewels 0 to 5 in the legend.
        grid.TilePrefabs = Enumerable.Range(0, 6).Select(i => TilePrefab("tile")).ToArray();
        grid.FruitPrefabs = TilePrefab("tile");
        grid.Effect = new[] { "column", "row", "blast" }.Select(n => Effect(n, 0.5f)).ToArray();
        grid.particlefruit = Particle().gameObject;
        grid.particlecreatespecial = Go("particlecreatespecial", null, false);
        grid.combo_thunder = go.AddComponent<AudioSource>();
        grid.combo_bom = go.AddComponent<AudioSource>();
        grid.map = Go("map").transform;
        grid._levelmanager = lm;
        grid.addscore = 10;
        grid.JellyPrefab = Prefab("jelly", "jelly", typeof(SpriteRenderer));
        var jelly = grid.JellyPrefab.AddComponent<JellyBreak>();
        // The jelly has Rigid 1 and one state sprite.
        jelly.Rigid = 1;
        jelly.JellyState = Sp(1);
        jelly.ParticleBreak = Particle();
        grid.JewelBlockPrefab = Prefab("jewelblock", "box", typeof(SpriteRenderer));
        var jb = grid.JewelBlockPrefab.AddComponent<JewelBlock>();
        // The jewel block has Hardness 2 and two state sprites.
        jb.Hardness = 2;
        jb.JewelsBlockState = Sp(2);
        jb.jewelssprite = Sp(6);
        jb.ParticleBlockBreak = Particle();
        jb.objectchidren = Child(grid.JewelBlockPrefab, "jewel");
        // Four cage prefabs, one per animal.
        grid.CagePrefabs = Enumerable.Range(0, 4).Select(CagePrefab).ToArray();
        grid.FlyToJewelPrefab = Prefab("flytojewel", null, typeof(SpriteRenderer));
        grid.FlyToJewelPrefab.AddComponent<FlyToJewel>().timefly = 0.5f;

        lm.menuComplete = Menu("menuComplete", ui);
        lm.scorewintxt = Tx("scorewintxt", lm.menuComplete);
        lm.menuFailed = Menu("menuFailed", ui);
        lm.menuPause = Menu("menuPause", ui);
        lm.menuStart = Menu("menuStart", ui);
        lm.menuMoves = Go("hudmoves", ui, false);
        lm.limitmovetxt = Tx("limitmovetxt", lm.menuMoves);
        lm.menuTimes = Go("hudtimes", ui, false);
        lm.limittimetxt = Tx("limittimetxt", lm.menuTimes);
        lm.menuRewardvideo = Menu("menuRewardvideo", ui);
        lm.RewardText = Tx("RewardText", lm.menuRewardvideo);
        lm.menuNoConection = Menu("menuNoConection", ui);
        lm.menuLoadingVideo = Menu("menuLoadingVideo", ui);
        lm.menuQuit = Menu("menuQuit", ui);
        lm.menuRestart = Menu("menuRestart", ui);
        lm.menuShopItem = Menu("menuShopItem", ui);
        lm.scoretxt = Tx("scoretxt", ui);
        lm.currentleveltxt = Tx("currentleveltxt", ui);
        lm.starbar1 = Go("starbar1", ui, false);
        lm.starbar2 = Go("starbar2", ui, false);
        lm.starbar3 = Go("starbar3", ui, false);
        // Only these three arrays are created here. The failed, status and option arrays written
        // in the loop must already exist on LevelManager with at least three slots.
        lm.ShowRequireMenu = new GameObject[3];
        lm.ShowRequireImage = new Image[3];
        lm.ShowRequireTxt = new Text[3];
        // Three requirement slots, each with an entry in the start menu, the failed menu (with a
        // status image) and the level UI.
        for (int i = 0; i < 3; i++)
        {
            lm.ShowRequireMenu[i] = Go("require" + i, lm.menuStart, false);
            lm.ShowRequireImage[i] = Ui<Image>("image", lm.ShowRequireMenu[i]);
            lm.ShowRequireTxt[i] = Tx("ShowRequireTxt" + i, lm.ShowRequireMenu[i]);
            lm.ShowRequireMenuFailed[i] = Go("requirefailed" + i, lm.menuFailed, false);
            lm.ShowRequireImageFailed[i] = Ui<Image>("image", lm.ShowRequireMenuFailed[i]);
            lm.ShowRequireTxtFailed[i] = Tx("ShowRequireTxtFailed" + i, lm.ShowRequireMenuFailed[i]);
            lm.requirestatus[i] = Ui<Image>("status", lm.ShowRequireMenuFailed[i]);
            lm.option[i] = Go("option" + i, ui, false);
            lm.optionimage[i] = Ui<Image>("image", lm.option[i]);
            lm.optiontxt[i] = Tx("optiontxt" + i, lm.option[i]);
        }
        lm.allrequireimage = Sp(13);
        lm.complete = S;
        lm.uncomplete = S;
        lm.special_fruits = Sp(4);
        lm._gridmanager = grid;
        lm.blackoverlay = Go("blackoverlay", ui, false);
        // A top-level inactive Loading object; when it is switched on, its Start loads
        // Loading.scenenumber.
        lm.loadingtp = Go("loadingtp", null, false);
        lm.loadingtp.AddComponent<Loading>();
        lm.loadingtp.AddComponent<Animator>();
        lm.GoogleAdsGameobject = Go("GoogleAds");
        lm.GoogleAdsGameobject.AddComponent<GoogleMobileAdsDemoScript>();
        lm.giftbox = Go("giftbox", ui, false);
        lm.giftbox.AddComponent<DragonBones.UnityArmatureComponent>();
        lm.giftbox_image = Go("boximage", lm.menuComplete, false);
        lm.giftboxstartlevel = Go("giftboxstartlevel", ui, false);
        lm.giftboxstartlevel.AddComponent<DragonBones.UnityArmatureComponent>();
        lm.giftbox_image2 = Go("boximage2", lm.giftboxstartlevel);
        lm.particleopenbox = Go("particleopenbox", ui, false);
        lm.item_reward1 = Off(Child(ui, "item_reward1"));
        lm.item_reward2 = Off(Child(ui, "item_reward2"));
        lm.settinggameobject = Go("settinggameobject", ui);
        lm.pausebutton = Btn("pausebutton", ui);

        // 1 << 8 = 256 selects layer 8, the one TilePrefab sets.
        input.Tiles = 1 << 8;
        input.horizontal_button = Go("horizontal_button", ui);
        input.vertical_button = Go("vertical_button", ui);
        input.bom_button = Go("bom_button", ui);
        input.color_button = Go("color_button", ui);
        input.hammer_button = Go("hammer_button", ui);
        foreach (var b in new[] { input.horizontal_button, input.vertical_button, input.bom_button, input.color_button, input.hammer_button }) b.AddComponent<Animator>();
        input.HammerAnimation = Go("HammerAnimation", null, false);
        input.particlebreak = Particle().gameObject;
        // Only scene 4 gets GameManager2, with 3 of each booster and the shop menu it closes.
        if (level)
        {
            input.gamemanager2object = Go("GameManager2");
            var g2 = input.gamemanager2object.AddComponent<GameManager2>();
            g2.BoostHorizontal = g2.BoostVertical = g2.BoostBom = g2.BoostColor = g2.Hammer = 3;
            g2.ShopItem = lm.menuShopItem;
            g2.blackitem = Go("blackitem", ui, false);
        }
        GameManager gm = null;
        GameObject mo = null, bo = null;
        // Scenes 1 and 5 get GameManager and ButtonClick, with GridManager and GameManager linked
        // both ways.
        if (!level)
        {
            mo = Go("GameManager", null, false);
            gm = mo.AddComponent<GameManager>();
            bo = Go("ButtonClick", null, false);
            grid._gamemanager = gm;
            gm.griManager = go;
            var hud = Go("hud");
            gm.Score_text = Tx("Score_text", hud);
            gm.minute_text = Tx("minute_text", hud);
            gm.seconds_text = Tx("seconds_text", hud);
            gm.current_score_text = Tx("current_score_text", hud);
            gm.require_score_text = Tx("require_score_text", hud);
            gm.currentlevel_text = Tx("currentlevel_text", hud);
            gm.MenuNextLevel = Menu("MenuNextLevel");
            gm.nextlevel_text = Tx("nextlevel_text", gm.MenuNextLevel);
            gm.MenuGameOver = Menu("MenuGameOver");
            gm.gameoverscore_text = Tx("gameoverscore_text", gm.MenuGameOver);
            gm.MenuYouWin = Menu("MenuYouWin");
            gm.youwinscore_text = Tx("youwinscore_text", gm.MenuYouWin);
            gm.NoPossible = Menu("menuNoPossible");
            gm.FlyBonusScore = Go("FlyBonusScore", null, false);
            var fly = gm.FlyBonusScore.AddComponent<FlyToScore>();
            var anim = gm.FlyBonusScore.AddComponent<Animator>();
            // The clip with no parameter sends "showcompletedone" 0.5 s after each activation;
            // setting "admob" to 0 or 1 sends "flydone" after 0.5 s. None of these clips hides the
            // object.
            anim.AddClip(null, 0, 0.5f, "showcompletedone");
            anim.AddClip("admob", 0, 0.5f, "flydone");
            anim.AddClip("admob", 1, 0.5f, "flydone");
            fly.score = Go("score", gm.FlyBonusScore, false);
            gm.score_bonus = Tx("score_bonus", fly.score);
            fly.completetext = Go("completetext", gm.FlyBonusScore);
            fly.pareent = gm.FlyBonusScore;
            gm.waringsound = mo.AddComponent<AudioSource>();
            gm.addingsound = mo.AddComponent<AudioSource>();
            gm.adMobObject = Go("AdMob");
            gm.adMobObject.AddComponent<AdsMobManager>();
            // Twenty levels: level i lasts 60 + 5i seconds and needs a score of 300 + 100i, so i =
            // 0 gives 60 s and 300, and i = 19 gives 155 s and 2200.
            gm.listLevel = Enumerable.Range(0, 20).Select(i => new Levelinfo { time = 60 + 5 * i, requirescore = 300 + 100 * i }).ToList();
            // MenuNextLevel is passed in, so it also serves as the select menu.
            Buttons(bo, false, gm.MenuNextLevel);
        }
        // On scene 4 mo and bo are null and are skipped by ?..
        foreach (var o in new[] { go, lo, mo, bo }) o?.SetActive(true);
    }

    // Map: MapManager, CameraMovement on the main camera, a "Level (N)" for each level file, "wave" and "Arrow".
    static void Map()
    {
        // Takes the level numbers from the .txt names in Resources/Levels beside the program:
        // "3.txt" gives 3, while a name that isn't a positive integer is dropped. A missing folder
        // throws.
        var levels = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels"), "*.txt")
            .Select(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out int n) ? n : 0).Where(n => n > 0).OrderBy(n => n).ToList();
        // Matches the height of level count - 1, with level n at -4 + 1.5(n - 1); with fewer than
        // 5 files the end stays at y = 2. Ten files give 9.5.
        float top = -4 + 1.5f * Math.Max(levels.Count - 1, 4);
        // Created inactive so that CameraMovement is wired before the camera switches on.
        var cam = Cam(5, false);
        var cm = cam.AddComponent<CameraMovement>();
        cm.StartMap = Go("StartMap").AddComponent<BoxCollider2D>();
        cm.EndMap = Go("EndMap").AddComponent<BoxCollider2D>();
        foreach (var (c, y) in new[] { (cm.StartMap, -2f), (cm.EndMap, top) })
        {
            // Layer 2 is outside MapManager's 1 << 9 mask, so taps never pick these bounds.
            c.gameObject.layer = 2;
            c.transform.position = new Vector3(0, y, 0);
            c.size = new Vector2(6, 8);
        }
        cam.SetActive(true);
        var mo = Go("MapManager", null, false);
        // 1 << 9 selects layer 9, which each level object gets below.
        mo.AddComponent<MapManager>().Levels = 1 << 9;
        mo.SetActive(true);
        Child(null, "wave");
        Child(null, "Arrow");
        foreach (int n in levels)
        {
            var l = Go("Level (" + n + ")", null, false);
            l.layer = 9;
            // x cycles 0, 1.2, -1.2 for n = 1, 2, 3 (n % 3 - 1), while y rises 1.5 per level from
            // -4.
            l.transform.position = new Vector3((n % 3 - 1) * 1.2f, -4 + 1.5f * (n - 1), 0);
            // Starts disabled: taps pass through it, because the raycast needs an enabled
            // collider, and Screen reports the level as locked until something enables it.
            l.AddComponent<CircleCollider2D>().enabled = false;
            var p = l.AddComponent<PlayerSelect>();
            p.level = n;
            p.number = Sp(10);
            p.star1 = Go("star1", l, false);
            p.star2 = Go("star2", l, false);
            p.star3 = Go("star3", l, false);
            p.starblack1 = Go("starblack1", l, false);
            p.starblack2 = Go("starblack2", l, false);
            p.starblack3 = Go("starblack3", l, false);
            p.active = Go("active", l, false);
            p.number1 = Off(Child(l, "number1"));
            p.number2 = Off(Child(l, "number2"));
            p.number3 = Off(Child(l, "number3"));
            l.SetActive(true);
        }
    }
}
