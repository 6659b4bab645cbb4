// Stands in for Unity's built-in components and assets: Camera, Screen, Physics2D with its 2D
// colliders, Renderer, SpriteRenderer, Sprite, Texture2D, TextAsset, ParticleSystem, AudioSource, Animator.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    // Orthographic only, looking along +z; the camera's rotation is not taken into account.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        // The first live enabled Camera whose object is tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var g in Engine.all)
                    if (g.tag == "MainCamera" && Engine.Effective(g) && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((w.y - c.y) / orthographicSize + 1) / 2 * Screen.height, w.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0.3f)), Vector3.forward);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // The enabled collider on a live active object of a layer in the mask that holds the point where
        // the ray meets the object's z plane; the nearest along the ray wins.
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (var g in Engine.all)
            {
                if ((layerMask & 1 << g.layer) == 0 || !Engine.Effective(g)) continue;
                float t = ray.direction.z == 0 ? 0 : (g.transform.position.z - ray.origin.z) / ray.direction.z;
                if (t < 0 || t > distance || t >= bestT) continue;
                var point = ray.GetPoint(t);
                foreach (var c in g.components)
                    if (c is Collider2D col && col.enabled && col.Holds(point))
                    {
                        best = new RaycastHit2D { collider = col };
                        bestT = t;
                        break;
                    }
            }
            return best;
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal virtual bool Holds(Vector2 p) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
        internal override bool Holds(Vector2 p)
        {
            var b = bounds;
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius => 0.5f;
        float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        public override Bounds bounds => new Bounds(transform.position, new Vector3(2 * WorldRadius, 2 * WorldRadius, 0));
        internal override bool Holds(Vector2 p) => Vector2.Distance(p, transform.position) <= WorldRadius;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Width and height from a PNG's IHDR chunk; anything else gives Unity's 8 x 8 "?" texture.
        internal static Texture2D FromBytes(byte[] b) =>
            b != null && b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G' ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(8, 8);
        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = "" };
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class ParticleSystem : Component { }

    // Plays nothing: a sound is "playing" from Play until Stop.
    public class AudioSource : Behaviour
    {
        [field: NonSerialized] public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    // Keeps its parameters; Play does nothing. Its clips are scene data that the host attaches
    // with AddClip: after a clip's length of scaled time, an animation event and/or hiding the object.
    public class Animator : Behaviour
    {
        internal sealed class Clip
        {
            internal string parameter, message;
            internal int value;
            internal float length;
            internal bool hide;
        }

        List<Clip> clips = new List<Clip>();
        [NonSerialized] Dictionary<string, int> values = new Dictionary<string, int>();

        // parameter == null: the clip runs each time the object becomes active.
        public void AddClip(string parameter, int value, float length, string message = null, bool hide = false) =>
            clips.Add(new Clip { parameter = parameter, value = value, length = length, message = message, hide = hide });

        public void SetBool(string name, bool value) => Set(name, value ? 1 : 0);
        public void SetInteger(string name, int value) => Set(name, value);
        public bool GetBool(string name) => GetInteger(name) != 0;
        public int GetInteger(string name) => values.TryGetValue(name, out var v) ? v : 0;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }

        void Set(string name, int value)
        {
            values[name] = value;
            if (sent) foreach (var c in clips) if (c.parameter == name && c.value == value) Engine.Schedule(this, c);
        }

        internal override void OnEngineEnable()
        {
            foreach (var c in clips) if (c.parameter == null) Engine.Schedule(this, c);
        }

        internal override void OnEngineDisable() => Engine.Unschedule(this);
    }
}
