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
        data ??= Directory.CreateTempSubdirectory("match3").FullName;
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
                int y = g.GridHeight - 1 - r, t = rows[r][x] - '0';
                if (t < 0 || t > 5) continue;
                if (g.Grid[x, y].GO != null) SimplePool.Despawn(g.Grid[x, y].GO);
                var go = SimplePool.Spawn(g.TilePrefabs[t], new Vector3(x - GridManager.Fixcenter_x, y - GridManager.Fixcenter_y, 0), Quaternion.identity);
                var tc = go.GetComponent<TileControl>();
                tc.GridManager = g;
                tc.MyXY = new GridManager.XY(x, y);
                g.Grid[x, y] = new GridManager.Tile(t, go, tc, GridManager.Special.None, false);
            }
    }
}
