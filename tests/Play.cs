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
}
