using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene through the host, with a new save folder (or the one given) and a fixed seed.
static class Play
{
    public static string Start(int scene, int seed = 1, string data = null)
    {
        // A new temp folder per run keeps one test's saves out of the next test.
        data ??= Directory.CreateTempSubdirectory("match3").FullName;
        // Seeding Unity's random makes boards, refills and drawn specials repeat for the same
        // seed.
        Random.InitState(seed);
        Host.Start(scene, data);
        return data;
    }

    // The first live component of that type in the scene.
    public static T Find<T>() where T : Component => Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);

    // Lays out the board's jewels, a row a string, the top row first ('0'-'5' a jewel; other characters keep the cell).
    public static void Board(params string[] rows)
    {
        var g = Find<GridManager>();
        for (int r = 0; r < rows.Length; r++)
            for (int x = 0; x < rows[r].Length; x++)
            {
                // Strings run top row first and y counts from the bottom, so with a height of 9
                // row 0 lands at y = 8. Any character outside '0'-'5' gives t out of range and
                // keeps the cell.
                int y = g.GridHeight - 1 - r, t = rows[r][x] - '0';
                if (t < 0 || t > 5) continue;
                // The old jewel goes back to the pool, so it does not stay in the scene under the
                // new one.
                if (g.Grid[x, y].GO != null) SimplePool.Despawn(g.Grid[x, y].GO);
                var go = SimplePool.Spawn(g.TilePrefabs[t], new Vector3(x - GridManager.Fixcenter_x, y - GridManager.Fixcenter_y, 0), Quaternion.identity);
                var tc = go.GetComponent<TileControl>();
                tc.GridManager = g;
                tc.MyXY = new GridManager.XY(x, y);
                g.Grid[x, y] = new GridManager.Tile(t, go, tc, GridManager.Special.None, false);
            }
    }

    // Opens level N from its file, closes the gift box and starts play.
    public static LevelManager Open(int level, int seed = 1)
    {
        // Set before the scene starts, so the scene opens this level.
        GridManager.LEVEL_SELECTED = level;
        Start(4, seed);
        Host.Run("press CloseStartReward");
        Host.Run("wait 1");
        Host.Run("press ButtonclickEvent startplay");
        return Find<LevelManager>();
    }

    // Level 1 (or that level) after its start menu, on a board with no line and no move: type (x + 2y) % 6, then each
    // "xyt" in `cells` puts jewel t at x,y.
    public static GridManager Level(string cells = "", int level = 1)
    {
        Open(level);
        var t = new char[9, 8];
        // Neighbours in a row differ by 1 and in a column by 2 (mod 6), so no three alike ever
        // line up. Each type fills 12 of the 72 cells.
        for (int y = 0; y < 9; y++) for (int x = 0; x < 8; x++) t[y, x] = (char)('0' + (x + 2 * y) % 6);
        // Each entry is x, y, type, one digit each: "340" puts a 0 at 3,4. The array is indexed
        // [y, x].
        foreach (var c in cells.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)) t[c[1] - '0', c[0] - '0'] = c[2];
        // Row r of the strings is y = 8 - r, because Board takes the top row first.
        Board(Enumerable.Range(0, 9).Select(r => new string(Enumerable.Range(0, 8).Select(x => t[8 - r, x]).ToArray())).ToArray());
        return Find<GridManager>();
    }

    // The screen's cell x,y; the count of the board's tiles.
    public static string Cell(string screen, int x, int y) => screen.Split('\n')[^(y + 1)].Split(' ')[x];
    /// <summary>
    /// The board is 8 x 9 = 72 cells, and a negative type counts as an empty cell.
    /// </summary>
    public static int Tiles(GridManager g) => Enumerable.Range(0, 72).Count(i => g.Grid[i % 8, i / 8].TileType >= 0);
}
