// The host: does the engine's part. `dotnet run --project example [-- SCENE]`, then commands one a line (see Host.Run).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

Host.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
Console.WriteLine(Host.Legend);
Console.WriteLine(Host.Screen());
string line;
// Quit is checked before each read, so the loop stops at the end of input, after a "quit" command
// or once the engine has recorded a quit request.
while (!Host.Quit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    var screen = Host.Run(line);
    // Only "quit" returns an empty string; every other command returns at least the "scene" line,
    // so it always prints.
    if (screen != "") Console.WriteLine(screen);
}

public static partial class Host
{
    /// <summary>
    /// The letters after a tile follow the order of the string Cell indexes by special value: H for
    /// value 1 through Z for value 9.
    /// </summary>
    public const string Legend = "legend: 0-5 jewel, F fruit, C colour tile, . empty, # no cell, B jewel block (its jewel after it), "
        + "G cage; after a tile: H horizontal, V vertical, E explosive, C colour, L cross-left, R cross-right, X row+column, "
        + "Y both diagonals, Z row+column+diagonals, * hinted";
    /// <summary>
    /// Set by the "quit" command and cleared again by Start.
    /// </summary>
    static bool quit;
    public static bool Quit => quit || Engine.QuitRequested;

    // Resets the engine, registers the builders, loads the scene and runs its first frames. The save data goes to
    // `data`, else to the folder that MATCH3_DATA names, else to ./save.
    public static void Start(int scene, string data = null)
    {
        Engine.Reset();
        quit = false;
        // GetFullPath resolves a relative MATCH3_DATA, or the default "save", against the current
        // directory.
        Application.persistentDataPath = Path.GetFullPath(data ?? Environment.GetEnvironmentVariable("MATCH3_DATA") ?? "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        // Register must come before LoadScene, because the scene builders are the actions it hands
        // to SceneManager.
        Register();
        // The scene 5 builder sets selectfree back to false, so the flag is only true on a freshly
        // loaded scene 1.
        if (scene == 1) GameManager.selectfree = true;
        // The build count before loading lets Settle tell whether the first frame loaded further
        // scenes.
        int built = builds;
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Settle(built);
    }

    // One command (press METHOD [ARG], tap X Y, key escape, drag DX DY, pinch D, wait SECONDS, show, quit);
    // a scene built meanwhile gets one more frame, so that its Start has run. Returns the screen.
    public static string Run(string command)
    {
        // Empty entries are dropped, so repeated spaces don't matter. A blank line gives an empty
        // array, which is treated as "show".
        var a = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string error = null;
        // Settle compares the build count against this snapshot to give scenes built during the
        // command their extra frames.
        int built = builds;
        try
        {
            switch (a.Length == 0 ? "show" : a[0])
            {
                // The words after METHOD are joined back with single spaces into one string
                // argument. The frame that follows lets what the call started begin to run.
                case "press": Press(a[1], a.Length > 2 ? string.Join(" ", a.Skip(2)) : null); Engine.Frame(); break;
                // Tap, drag and pinch run their own frames. A missing or non-numeric argument
                // throws, and the catch below reports it as an error.
                case "tap": Tap(F(a[1]), F(a[2])); break;
                // "key" with anything other than "escape" falls through to the default case and is
                // reported as an unknown command.
                case "key" when a.Length > 1 && a[1] == "escape": Input.Key(KeyCode.Escape); Engine.Frame(); break;
                case "drag": Drag(F(a[1]), F(a[2])); break;
                case "pinch": Pinch(F(a[1])); break;
                case "wait": Engine.Wait(F(a[1])); break;
                case "show": break;
                // Returns before Settle and Screen, so nothing is printed for "quit".
                case "quit": quit = true; return "";
                default: error = "unknown command"; break;
            }
            // Also runs after an unknown command, since that case only sets the error.
            Settle(built);
        }
        catch (Exception e)
        {
            // Methods that Press calls by reflection throw wrapped in TargetInvocationException.
            // Their inner exception is reported in full, with its stack trace, while any other
            // exception gives only its message.
            error = e is TargetInvocationException t ? t.InnerException.ToString() : e.Message;
        }
        // After an error the screen still follows, for example "error: unknown command" and then
        // the "scene" line.
        return (error != null ? "error: " + error + "\n" : "") + Screen();
    }

    static void Settle(int built)
    {
        // Each time the build count has changed since the last check, one more frame runs so that
        // the new scene's Start runs. It stops after a frame that builds nothing new, or after 10
        // frames, so scenes that keep loading other scenes cannot loop forever.
        for (int n = 0; built != builds && n < 10; n++) { built = builds; Engine.Frame(); }
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under any locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // Calls METHOD on the most recent active component that has it (the current scene's before a kept object's).
    static readonly MethodInfo GetComponent = typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes);
    static void Press(string name, string arg)
    {
        // For each MonoBehaviour type in the game's assembly, keeps the first public instance
        // method with that name and with 0 parameters (no argument given) or 1 parameter (argument
        // given). Types without such a method are dropped.
        var methods = typeof(GridManager).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t))
            .Select(t => (t, m: t.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (arg == null ? 0 : 1))))
            .Where(x => x.m != null).ToList();
        // Objects are walked newest first and only if active in the hierarchy; for each object the
        // candidate types are tried in assembly order.
        foreach (var go in Engine.Objects.AsEnumerable().Reverse().Where(o => o.activeInHierarchy))
            foreach (var (t, m) in methods)
            {
                // Builds GetComponent<T> for each candidate type by reflection; objects without
                // that component, or with it disabled, are skipped.
                if (!(GetComponent.MakeGenericMethod(t).Invoke(go, null) is MonoBehaviour c) || !c.enabled) continue;
                var p = m.GetParameters().Select(x => x.ParameterType).FirstOrDefault();
                // A string parameter gets the argument as is, and a GameObject parameter gets the
                // first engine object with that name, or an error if none exists. Any other type
                // is converted with Convert.ChangeType, so "3" becomes 3 for an int.
                object v = p == null ? null : p == typeof(string) ? arg
                    : p == typeof(GameObject) ? Engine.Objects.FirstOrDefault(o => o.name == arg) ?? throw new Exception("no object " + arg)
                    : Convert.ChangeType(arg, p, CultureInfo.InvariantCulture);
                // A method that returns an IEnumerator is started as a coroutine on that
                // component, so its steps actually run.
                if (m.Invoke(c, p == null ? null : new[] { v }) is IEnumerator e) c.StartCoroutine(e);
                // Only the first matching component is called.
                return;
            }
        // Reached when no type has the method or no active, enabled component carries it.
        throw new Exception("no active component has " + name);
    }

    /// <summary>
    /// Null off the board scenes, since only they hold a GridManager.
    /// </summary>
    static GridManager Grid() => Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<GridManager>()).FirstOrDefault(g => g != null);

    static void Tap(float x, float y)
    {
        // On a board, the world point is X and Y minus GridManager's Fixcenter offsets; elsewhere
        // X and Y are world coordinates. The point goes through the main camera to screen pixels
        // for the click.
        var w = Grid() != null ? new Vector3(x - GridManager.Fixcenter_x, y - GridManager.Fixcenter_y, 0) : new Vector3(x, y, 0);
        Input.Click(Camera.main.WorldToScreenPoint(w));
        Engine.Frame();
    }

    /// <summary>
    /// Middle of the 720 x 1280 screen.
    /// </summary>
    static readonly Vector2 Center = new Vector2(360, 640);
    /// <summary>
    /// Every touch reports a 1/60 second frame time.
    /// </summary>
    static Touch T(TouchPhase phase, Vector2 position, Vector2 delta) =>
        new Touch { phase = phase, position = position, deltaPosition = delta, deltaTime = 1 / 60f };

    static void Drag(float dx, float dy)
    {
        // The total offset is split into 10 equal moves, one per frame. For example, "drag 100 0"
        // moves 10 px per frame from (360, 640) to (460, 640), then ends there with zero delta,
        // over 12 frames in all.
        var d = new Vector2(dx, dy) / 10;
        Input.Touches(T(TouchPhase.Began, Center, Vector2.zero));
        Engine.Frame();
        for (int i = 1; i <= 10; i++)
        {
            Input.Touches(T(TouchPhase.Moved, Center + d * i, d));
            Engine.Frame();
        }
        Input.Touches(T(TouchPhase.Ended, Center + d * 10, Vector2.zero));
        Engine.Frame();
    }

    static void Pinch(float distance)
    {
        // Two fingers start 100 px to the left and right of the centre and move apart by D/20 each
        // per step for 10 steps, so their gap goes from 200 to 200 + D. "pinch 100" gives 300, and
        // a negative D closes them. The Ended frame repeats the last positions.
        var d = new Vector2(distance / 20, 0);
        for (int i = 0; i <= 11; i++)
        {
            var phase = i == 0 ? TouchPhase.Began : i == 11 ? TouchPhase.Ended : TouchPhase.Moved;
            var o = new Vector2(100, 0) + d * Math.Min(i, 10);
            Input.Touches(T(phase, Center - o, -d), T(phase, Center + o, d));
            Engine.Frame();
        }
    }

    // The screen: the scene, the active menus and off switches, the texts, loaded images, the map's levels or the board.
    public static string Screen()
    {
        var sb = new StringBuilder();
        // Null entries and objects inactive in the hierarchy are left out of every section below.
        var live = Engine.Objects.Where(o => o != null && o.activeInHierarchy).ToList();
        sb.AppendLine("scene " + Application.loadedLevel + (Time.timeScale == 0 ? " (paused)" : ""));
        // Lists, in object order, the names that start with "menu" (any case), "giftbox" or
        // "off_", plus FlyBonusScore. TrimEnd drops the space when none match.
        sb.AppendLine(("menus: " + string.Join(" ", live.Select(o => o.name).Where(n => n.StartsWith("menu", StringComparison.OrdinalIgnoreCase) || n.StartsWith("giftbox") || n.StartsWith("off_") || n == "FlyBonusScore"))).TrimEnd());
        sb.AppendLine(("texts: " + string.Join(" | ", live.Select(o => o.GetComponent<Text>()).Where(t => t != null && !string.IsNullOrEmpty(t.text)).Select(t => t.gameObject.name + "=" + t.text))).TrimEnd());
        // Textures 1 pixel wide are skipped, so the blank sprites the scenes are built with never
        // show; only loaded images appear.
        var images = live.Select(o => o.GetComponent<Image>()).Where(i => i != null && i.sprite != null && i.sprite.texture.width > 1).Select(i => i.gameObject.name + " " + i.sprite.texture.width + "x" + i.sprite.texture.height).ToList();
        if (images.Count > 0) sb.AppendLine("images: " + string.Join(" | ", images));
        // The map section appears only where PlayerSelect objects exist, sorted by level number.
        var levels = live.Select(o => o.GetComponent<PlayerSelect>()).Where(p => p != null).OrderBy(p => p.level).ToList();
        if (levels.Count > 0)
        {
            var cam = Camera.main;
            sb.AppendLine($"camera {P(cam.transform.position)} size {cam.orthographicSize:0.##}");
            // A level counts as unlocked when its CircleCollider2D is enabled, and its stars are
            // the number of active star objects.
            foreach (var p in levels)
                sb.AppendLine($"level {p.level} at {P(p.transform.position)}: {(p.GetComponent<CircleCollider2D>().enabled ? "unlocked" : "locked")}, stars {new[] { p.star1, p.star2, p.star3 }.Count(s => s.activeSelf)}");
            var arrow = GameObject.Find("Arrow");
            // Reports the level whose position is nearest the Arrow object.
            if (arrow != null) sb.AppendLine("arrow: level " + levels.OrderBy(p => Vector2.Distance(p.transform.position, arrow.transform.position)).First().level);
        }
        var g = Grid();
        if (g != null && g.Grid != null)
        {
            // Gathers the cells that every active CageBlock lists, so Cell can mark caged empty
            // cells.
            var cages = live.Select(o => o.GetComponent<CageBlock>()).Where(c => c != null).SelectMany(c => c.ListmyXY).ToList();
            // Rows print from the top (GridHeight - 1) down to 0, cells left to right, separated
            // by spaces.
            for (int y = g.GridHeight - 1; y >= 0; y--)
                sb.AppendLine(string.Join(" ", Enumerable.Range(0, g.GridWidth).Select(x => Cell(g, x, y, cages.Any(c => c.X == x && c.Y == y)))));
        }
        if (Application.lastOpenedURL != null) sb.AppendLine("url: " + Application.lastOpenedURL);
        if (Engine.QuitRequested) sb.AppendLine("quit");
        // TrimEnd removes the final newline.
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// Up to two decimals in invariant culture, for example (1.2, -4, 0) gives "1.2,-4".
    /// </summary>
    static string P(Vector3 v) => v.x.ToString("0.##", CultureInfo.InvariantCulture) + "," + v.y.ToString("0.##", CultureInfo.InvariantCulture);

    static string Cell(GridManager g, int x, int y, bool cage)
    {
        var t = g.Grid[x, y];
        // With no tile, or TileType below -1, the cell shows "B" plus the jewel where
        // MapJewelBlock holds one (0 or more), "G" for a cage whose MapLevel is 0, otherwise "#".
        if (t == null || t.TileType < -1)
            return g.MapJewelBlock != null && g.MapJewelBlock[x, y] >= 0 ? "B" + g.MapJewelBlock[x, y] : cage && g.MapLevel[x, y] == 0 ? "G" : "#";
        if (t.TileType == -1) return ".";
        // TileType 50 shows as fruit and 10 as a colour tile; any other value prints as its
        // number.
        string s = t.TileType == 50 ? "F" : t.TileType == 10 ? "C" : t.TileType.ToString();
        // Special value n picks the nth letter, so value 3 gives "E". A colour tile with the Color
        // special gets no letter, since "C" already says it.
        if (t.special != GridManager.Special.None && !(s == "C" && t.special == GridManager.Special.Color))
            s += "HVECLRXYZ"[(int)t.special - 1];
        var a = t.GO != null ? t.GO.GetComponent<Animator>() : null;
        // "*" marks a tile whose Animator has "suggest" set.
        return a != null && a.GetBool("suggest") ? s + "*" : s;
    }
}
