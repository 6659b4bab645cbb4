// Stands in for Unity's services: Input (fed by the host), Application, PlayerPrefs (a file),
// Resources (text files beside the program), WWW (HttpClient), JsonUtility (System.Text.Json)
// and SceneManager (scenes built by builders that the host registers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }
    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    // The host sets the input of the next frame; it holds for that frame only.
    public static class Input
    {
        static bool click, nextClick;
        static Vector3 nextPosition;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0], nextTouches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is ever reported pressed, and mousePosition moves only with a click,
        /// whereas Unity reports every button and tracks the pointer each frame.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && click;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        public static void Click(Vector3 screenPosition) { nextClick = true; nextPosition = screenPosition; }
        public static void Key(KeyCode key) => nextKeys.Add(key);
        public static void Touches(params Touch[] touches) => nextTouches = touches;

        internal static void Begin()
        {
            if (nextClick) { click = true; mousePosition = nextPosition; }
            keys.UnionWith(nextKeys);
            touches = nextTouches;
            nextClick = false; nextKeys.Clear(); nextTouches = new Touch[0];
        }

        internal static void End() { click = false; keys.Clear(); touches = new Touch[0]; }
        internal static void Clear() { End(); nextClick = false; nextKeys.Clear(); nextTouches = new Touch[0]; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "Match3");
        public static int loadedLevel { get; internal set; }
        public static string lastOpenedURL { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Always false here, while Unity reports true as long as its splash screen is shown.
        /// </summary>
        public static bool isShowingSplashScreen => false;
        /// <summary>
        /// Only records and prints the address, where Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; Console.WriteLine("OpenURL " + url); }
        public static void Quit() => Engine.QuitRequested = true;
    }

    // Kept in prefs.txt in Application.persistentDataPath, written at each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;
        static string File => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null || loadedFrom != Application.persistentDataPath)
                {
                    loadedFrom = Application.persistentDataPath;
                    values = System.IO.File.Exists(File)
                        ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out var v) ? v : 0;
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + p.Value));
        }
        internal static void Forget() => values = null;
    }

    public static class Resources
    {
        // Resources/<path>.txt beside the program, as a TextAsset.
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Only TextAsset requests succeed and any other type gives null, while Unity loads any
            // asset type.
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !File.Exists(file)) return null;
            return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    // An http(s) GET through HttpClient or a file:// read. A coroutine that yields it waits until it is done.
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<(byte[] bytes, string error)> task;

        public WWW(string url)
        {
            task = url.StartsWith("file://") ? Task.FromResult(Read(url.Substring(7))) : Get(url);
        }

        static (byte[], string) Read(string path)
        {
            try { return (File.ReadAllBytes(path), null); }
            catch (Exception e) { return (null, e.Message); }
        }

        static async Task<(byte[], string)> Get(string url)
        {
            try
            {
                using var response = await http.GetAsync(url).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) return (null, (int)response.StatusCode + " " + response.ReasonPhrase);
                return (await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false), null);
            }
            catch (Exception e) { return (null, e.Message); }
        }

        /// <summary>
        /// Blocks the calling thread until the request ends, where Unity's WWW finishes in the
        /// background across frames.
        /// </summary>
        internal bool Finish() { task.Wait(); return true; }
        public string error => task.Result.error;
        public byte[] bytes => task.Result.bytes ?? new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture => Texture2D.FromBytes(bytes);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also fills public properties, which Unity's JsonUtility ignores.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static int? pending;
        public static void Register(int index, Action build) => builders[index] = build;
        // At the end of the frame: every object that DontDestroyOnLoad did not keep is destroyed, then the scene is built.
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}
