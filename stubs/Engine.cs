// Stands in for Unity's player loop: the frame (Start, Update, coroutines, FixedUpdate, animation
// clips, end-of-frame destroys, scene loads), the messages sent by reflection, Time, coroutines and
// Debug. The static class Engine is the host's handle on it (not a Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Animator animator, Animator.Clip clip, double due)> clips = new List<(Animator, Animator.Clip, double)>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Every exception that a game script threw in a message or a coroutine, and every error Unity would log.
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static List<GameObject> Objects => all.Where(g => !g.destroyed && !g.IsAsset).ToList();

        // A GameObject that is an asset: it and what is parented under it get no messages and are never found.
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        public static void Frame()
        {
            Input.Begin();
            Time.frameCount++;
            // Every frame lasts exactly one sixtieth of a second times timeScale, so game time is
            // the same on every run, unlike Unity, where deltaTime follows the real time the frame
            // took.
            Time.deltaTime = Time.timeScale / 60f;
            Time.now += Time.deltaTime;
            var list = behaviours.ToArray();
            foreach (var b in list) if (!b.started && Running(b)) { b.started = true; Call(b, "Start"); }
            foreach (var b in list) if (b.started && Running(b)) Call(b, "Update");
            foreach (var co in routines.ToArray()) Resume(co);
            routines.RemoveAll(co => co.finished);
            // FixedUpdate runs exactly once per frame here, after Update and the coroutines. Unity
            // instead runs it zero or more times per frame, at fixedDeltaTime steps and before
            // Update.
            if (Time.timeScale > 0) foreach (var b in list) if (b.started && Running(b)) Call(b, "FixedUpdate");
            RunClips();
            FlushDestroys();
            if (SceneManager.pending is int index) { SceneManager.pending = null; Load(index); }
            Input.End();
        }

        public static void Wait(float seconds)
        {
            for (int n = Math.Max(1, (int)Math.Round(seconds * 60)); n > 0; n--) Frame();
        }

        public static void Reset()
        {
            foreach (var g in all.ToArray()) if (g.transform._parent is null && !g.asset) DestroyNow(g, false);
            all.Clear(); behaviours.Clear(); routines.Clear(); clips.Clear(); doomed.Clear(); Errors.Clear();
            SceneManager.pending = null;
            Time.timeScale = 1; Time.now = 0; Time.frameCount = 0; Time.deltaTime = 1 / 60f;
            Input.Clear();
            QuitRequested = false;
            Application.loadedLevel = 0;
            Application.lastOpenedURL = null;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            PlayerPrefs.Forget();
            SimplePool.Clear();
        }

        internal static void Report(string error) { Console.Error.WriteLine(error); Errors.Add(error); }
        internal static void Report(Exception e) => Report(e.ToString());

        // ---- activation and messages ----
        internal static bool Effective(GameObject g) => !g.destroyed && g.activeInHierarchy && !g.IsAsset;
        static bool Running(Behaviour b) => !b.destroyed && b.enabled && Effective(b.gameObject);

        internal static Component Attach(GameObject g, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = g;
            g.components.Add(c);
            if (c is MonoBehaviour m) behaviours.Add(m);
            return c;
        }

        internal static void Enable(Behaviour b)
        {
            if (b.destroyed || !Effective(b.gameObject)) return;
            if (b is MonoBehaviour m && !m.awoken) { m.awoken = true; Call(m, "Awake"); }
            if (b.enabled && !b.sent && !b.destroyed && Effective(b.gameObject)) { b.sent = true; b.OnEngineEnable(); }
        }

        internal static void Disable(Behaviour b)
        {
            if (b.sent) { b.sent = false; b.OnEngineDisable(); }
        }

        internal static void Changed(GameObject g, bool was)
        {
            bool now = Effective(g);
            if (was && !now) Deactivate(g);
            else if (!was && now) Activate(g);
        }

        static void Activate(GameObject g)
        {
            foreach (var c in g.components.ToArray()) if (c is Behaviour b) Enable(b);
            foreach (var t in g.transform.children.ToArray()) if (t.gameObject.active && Effective(t.gameObject)) Activate(t.gameObject);
        }

        static void Deactivate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (c is Behaviour b) Disable(b);
                if (c is MonoBehaviour m) StopCoroutines(m);
            }
            foreach (var t in g.transform.children.ToArray()) if (t.gameObject.active) Deactivate(t.gameObject);
        }

        static MethodInfo Method(Type type, string name, bool message)
        {
            if (methods.TryGetValue((type, message ? "~" + name : name), out var m)) return m;
            for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = message ? t.GetMethods(Declared).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1)
                            : t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
            return methods[(type, message ? "~" + name : name)] = m;
        }

        internal static void Call(MonoBehaviour b, string name)
        {
            var m = Method(b.GetType(), name, false);
            if (m == null) return;
            try
            {
                if (m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator e) b.StartCoroutine(e);
            }
            catch (Exception e) { Report(e); }
        }

        internal static void SendMessage(GameObject g, string name)
        {
            if (!Effective(g)) return;
            bool found = false;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b && Method(b.GetType(), name, true) is MethodInfo m)
                {
                    found = true;
                    try { m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new object[] { null } : null, null); }
                    catch (Exception e) { Report(e); }
                }
            if (!found) Report("SendMessage " + name + " has no receiver on " + g.name + "!");
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !Effective(owner.gameObject))
            {
                Report("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            owner.routines.Add(co);
            routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour m)
        {
            foreach (var co in m.routines) co.finished = true;
            m.routines.Clear();
        }

        static void Step(Coroutine co)
        {
            while (!co.finished)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.stack.Clear(); more = false; }
                if (co.finished) return;
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.finished = true; co.owner.routines.Remove(co); }
                    continue;
                }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = top.Current;
                co.frame = Time.frameCount;
                if (co.wait is WaitForSeconds w) co.until = Time.now + w.seconds;
                return;
            }
        }

        static void Resume(Coroutine co)
        {
            if (co.finished) return;
            if (co.owner.destroyed || !Effective(co.owner.gameObject)) { StopCoroutines(co.owner); return; }
            if (Time.frameCount <= co.frame) return;
            bool ready = co.wait switch
            {
                WaitForSeconds _ => Time.now + 1e-5 >= co.until,
                Coroutine other => other.finished,
                WWW www => www.Finish(),
                _ => true,
            };
            if (ready) Step(co);
        }

        // ---- animation clips (see Animator.AddClip) ----
        internal static void Schedule(Animator a, Animator.Clip c)
        {
            if (!clips.Exists(t => ReferenceEquals(t.animator, a) && t.clip == c)) clips.Add((a, c, Time.now + c.length));
        }

        internal static void Unschedule(Animator a) => clips.RemoveAll(t => ReferenceEquals(t.animator, a));

        static void RunClips()
        {
            var due = clips.Where(t => t.due <= Time.now + 1e-5).OrderBy(t => t.due).ToList();
            clips.RemoveAll(t => t.due <= Time.now + 1e-5);
            foreach (var (a, c, _) in due)
            {
                if (!a.sent) continue;
                if (c.message != null) a.gameObject.SendMessage(c.message);
                if (c.hide) a.gameObject.SetActive(false);
            }
        }

        // ---- Instantiate: clones the hierarchy and copies fields as Unity serializes them ----
        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (!original || src is null) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or Component.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = Clone(src, null, map);
            foreach (var pair in map)
                if (pair.Key is Component c && c is not Transform) CopyFields(c, (Component)pair.Value, map);
            copy.name = src.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            if (Effective(copy)) Activate(copy);
            return (T)map[original];
        }

        static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            Transform t = g.transform, s = src.transform;
            map[src] = g;
            map[s] = t;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            t._parent = parent;
            parent?.children.Add(t);
            foreach (var c in src.components) if (c is not Transform) map[c] = Attach(g, c.GetType());
            foreach (var child in s.children) Clone(child.gameObject, t, map);
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            // Only public fields of game scripts are copied, so a private field marked
            // [SerializeField] keeps its constructor value in the clone. Unity copies such fields
            // too.
            for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (Serialized(f)) f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        // The engine's own components keep all their state; a game script's public fields are copied
        // (not static, not [NonSerialized], not readonly).
        static bool Serialized(FieldInfo f) =>
            !f.IsDefined(typeof(NonSerializedAttribute)) && !(f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1) &&
            (f.DeclaringType.Assembly == typeof(Object).Assembly || !f.IsInitOnly && f.IsPublic);

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var x in l) list.Add(Copy(x, map));
                    return list;
                // Any other value, including an instance of a [Serializable] class or a
                // Dictionary, is shared by reference between the original and the clone. Unity
                // gives the clone its own copy of a serializable class and does not serialize a
                // Dictionary at all.
                default:
                    return value;
            }
        }

        // ---- Destroy and scene loading ----
        internal static void Destroy(Object o)
        {
            if (o && !doomed.Contains(o)) doomed.Add(o);
        }

        static void FlushDestroys()
        {
            while (doomed.Count > 0)
            {
                var list = doomed.ToArray();
                doomed.Clear();
                foreach (var o in list) DestroyNow(o, true);
            }
            all.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void DestroyNow(Object o, bool messages)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject g:
                    if (messages && Effective(g)) Deactivate(g);
                    Kill(g);
                    g.transform._parent?.children.Remove(g.transform);
                    g.transform._parent = null;
                    break;
                case Transform _:
                    Report("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    if (c is Behaviour b && messages) Disable(b);
                    if (c is MonoBehaviour m) StopCoroutines(m);
                    if (c is Animator a) Unschedule(a);
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour m) StopCoroutines(m);
                if (c is Animator a) Unschedule(a);
            }
            foreach (var t in g.transform.children) Kill(t.gameObject);
        }

        static void Load(int index)
        {
            if (!SceneManager.builders.TryGetValue(index, out var build))
            {
                Report("Scene with build index " + index + " couldn't be loaded: no builder is registered for it.");
                return;
            }
            foreach (var g in all.ToArray())
                if (!g.destroyed && g.transform._parent is null && !g.keep && !g.asset) DestroyNow(g, true);
            FlushDestroys();
            // Prefabs stay usable but leave the engine's lists, as assets are not part of a scene.
            all.RemoveAll(g => g.IsAsset);
            behaviours.RemoveAll(b => b.gameObject.IsAsset);
            Application.loadedLevel = index;
            build();
        }
    }

    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; } = 1 / 60f;
        /// <summary>
        /// This is plain deltaTime, with no smoothing as in Unity. Frames here all last the same
        /// time, so the two values agree anyway.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal double until;
        internal bool finished;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
