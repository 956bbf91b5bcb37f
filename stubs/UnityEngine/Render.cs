// Stand-in for UnityEngine (Unity engine): textures, sprites, renderers, materials, camera, 2D colliders, animators, written for this game's scripts. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        protected int w, h;
        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            w = width; h = height; format = textureFormat;
        }

        // Every pixel is opaque white until SetPixel; coordinates wrap (TextureWrapMode.Repeat).
        public Color GetPixel(int x, int y)
        {
            if (pixels == null || w <= 0 || h <= 0) return Color.white;
            x = ((x % w) + w) % w; y = ((y % h) + h) % h;
            return pixels[y * w + x];
        }

        /// <summary>
        /// Empty here because the pixels live only in this object; Unity's Apply uploads the
        /// texture's changes to the GPU.
        /// </summary>
        public void Apply() { }

        // Nothing is rendered, so reading the screen leaves the pixels as they are.
        public void ReadPixels(Rect source, int destX, int destY) { }

        public byte[] EncodeToPNG()
        {
            int ch = format == TextureFormat.RGB24 ? 3 : 4;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * ch];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = GetPixel(x, y);
                        int o = 1 + x * ch;
                        row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b;
                        if (ch == 4) row[o + 3] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            BE(ihdr, 0, w); BE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = (byte)(ch == 4 ? 6 : 2);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BE(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            uint crc = 0xFFFFFFFF;
            void Crc(byte[] b, int from) { for (int i = from; i < b.Length; i++) { crc ^= b[i]; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1)); } }
            Crc(head, 4); Crc(data, 0);
            byte[] tail = new byte[4];
            BE(tail, 0, (int)~crc);
            s.Write(head, 0, 8); s.Write(data, 0, data.Length); s.Write(tail, 0, 4);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // pivot is given normalized (0..1 of the rect) and read back in pixels, as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit };
        }

        public Bounds bounds => new Bounds((rect.size * 0.5f - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit);
    }

    public class Renderer : Component
    {
        static Material defaultMaterial;
        Material shared, own;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }

        public Material sharedMaterial
        {
            // With no material set, every renderer here, a MeshRenderer too, reports one shared
            // Sprites-Default material; in Unity only a SpriteRenderer gets that default, and a
            // fresh MeshRenderer's sharedMaterial is null.
            get { return shared ?? (defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" })); }
            set { shared = value; }
        }

        // Reading material gives this renderer its own copy of the shared material, as in Unity.
        public Material material
        {
            get
            {
                if (own == null || shared != own)
                {
                    Material s = sharedMaterial;
                    own = new Material(s) { name = s.name + " (Instance)" };
                    shared = own;
                }
                return own;
            }
            set { shared = value; }
        }


        // A plain renderer stands for a 1x1 quad around its transform (Unity's built-in Quad).
        public virtual Bounds bounds => WorldBox(new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0));

        protected Bounds WorldBox(Vector3 lo, Vector3 hi)
        {
            Bounds b = new Bounds(transform.TransformPoint(lo), Vector3.zero);
            b.Encapsulate(transform.TransformPoint(new Vector3(hi.x, lo.y, lo.z)));
            b.Encapsulate(transform.TransformPoint(new Vector3(lo.x, hi.y, hi.z)));
            b.Encapsulate(transform.TransformPoint(hi));
            return b;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Bounds l = sprite.bounds;
                Vector3 c = l.center;
                if (flipX) c.x = -c.x;
                if (flipY) c.y = -c.y;
                return WorldBox(c - l.extents, c + l.extents);
            }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        /// <summary>
        /// Any name gives a new Shader, so Find never returns null here, unlike Unity, which gives
        /// null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
        public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
    }

    // A property bag: values are kept by name, nothing is shaded.
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; props["_Color"] = Color.white; name = ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (KeyValuePair<string, object> p in source.props) props[p.Key] = p.Value;
        }

        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_ST"] = value; }
        public Vector2 GetTextureOffset(string name) => props.TryGetValue(name + "_ST", out object v) && v is Vector2 o ? o : Vector2.zero;
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // The first enabled camera on an active GameObject (Unity also asks for the MainCamera tag).
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy) return c;
                return null;
            }
        }

        // Orthographic projection (the camera looks down +z, unrotated); z is the distance from the camera.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            // The orthographic flag and the camera's rotation are not read, so a perspective
            // camera is mapped as an orthographic one, unlike Unity.
            Vector3 p = transform.position;
            float hh = orthographicSize;
            return new Vector3(p.x + (v.x * 2 - 1) * hh * aspect, p.y + (v.y * 2 - 1) * hh, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            float hh = orthographicSize;
            return new Vector3(((w.x - p.x) / (hh * aspect) + 1) * 0.5f * pixelWidth, ((w.y - p.y) / hh + 1) * 0.5f * pixelHeight, w.z - p.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        protected virtual Vector2 LocalSize => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                Vector3 c = offset, e = LocalSize * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(c - e), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(new Vector3(c.x + e.x, c.y - e.y, 0)));
                b.Encapsulate(transform.TransformPoint(new Vector3(c.x - e.x, c.y + e.y, 0)));
                b.Encapsulate(transform.TransformPoint(c + e));
                return b;
            }
        }

        public bool OverlapPoint(Vector2 p)
        {
            Bounds b = bounds;
            // The test uses the axis-aligned world bounds, so a rotated box also takes in points
            // outside its shape, while Unity tests the collider's actual shape.
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        bool sized;
        Vector2 s;

        // Until set, the box fits the sprite of a SpriteRenderer on the same object, else 1x1.
        public Vector2 size
        {
            get
            {
                if (sized) return s;
                SpriteRenderer r = GetComponent<SpriteRenderer>();
                return r != null && r.sprite != null ? (Vector2)r.sprite.bounds.size : Vector2.one;
            }
            set { s = value; sized = true; }
        }
        protected override Vector2 LocalSize => size;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // The last created enabled collider on an active object, in the mask, whose bounds hold the point.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] all = Object.FindObjectsOfType<Collider2D>();
            // Unity instead returns, among overlapping colliders, the one with the lowest z.
            for (int i = all.Length - 1; i >= 0; i--)
            {
                Collider2D c = all[i];
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point)) return c;
            }
            return null;
        }
    }

    public struct SortingLayer
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string> { { 0, "Default" } };

        // Ids are a stable hash of the name; "Default" is 0.
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "Default") return 0;
            uint h = 2166136261;
            foreach (char ch in name) h = (h ^ ch) * 16777619;
            int id = (int)(h | 1);
            names[id] = name;
            return id;
        }

        public static string IDToName(int id) => names.TryGetValue(id, out string n) ? n : "";
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        /// <summary>
        /// Only the exact state name matches here; Unity's IsName also accepts the name with its
        /// layer in front, such as "Base Layer.Run".
        /// </summary>
        public bool IsName(string name) => state == name;
    }

    // The controller's clips, a state playing the clip of its name.
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    // Play records the state; every state is one second long and its normalizedTime grows with
    // Time.deltaTime * speed (the default state is ""). A state with a clip fires the clip's events
    // through SendMessage after every script's Update, as Animation does. As in Unity, a disabled
    // Animator goes back to the default state.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "";
        float time;
        int next;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // As in Unity, playing the current state again without a time does not restart it.
            if (stateName == state && float.IsNegativeInfinity(normalizedTime)) return;
            // layer is not read here, nor by GetCurrentAnimatorStateInfo; Unity plays on the given
            // layer, or on the first layer with that state when layer is -1.
            state = stateName;
            time = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
            next = 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state, normalizedTime = time };

        /// <summary>
        /// Parameters are only stored; no transition reads them, while in Unity they drive the
        /// controller's transitions.
        /// </summary>
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }

        void Update() { time += Time.deltaTime * speed; }

        void OnDisable() { state = ""; time = 0; }

        void LateUpdate()
        {
            AnimationClip clip = runtimeAnimatorController == null ? null : Array.Find(runtimeAnimatorController.animationClips, c => c.name == state);
            if (clip == null) return;
            string s = state;
            AnimationEvent[] evs = clip.events;
            while (next < evs.Length && evs[next].time <= time)
            {
                gameObject.SendMessage(evs[next++].functionName, SendMessageOptions.DontRequireReceiver);
                if (s != state || !isActiveAndEnabled) return;
            }
        }
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> evs = new List<AnimationEvent>();
        /// <summary>
        /// Stored only: Animation here plays any clip, whereas Unity's Animation component refuses
        /// clips not marked legacy.
        /// </summary>
        public bool legacy { get; set; }

        // The clip lasts until its last event.
        public float length { get { float l = 0; foreach (AnimationEvent e in evs) l = Math.Max(l, e.time); return l; } }

        public AnimationEvent[] events
        {
            get { return evs.ToArray(); }
            set { evs.Clear(); foreach (AnimationEvent e in value) AddEvent(e); }
        }

        public void AddEvent(AnimationEvent e)
        {
            int i = evs.Count;
            while (i > 0 && evs[i - 1].time > e.time) i--;
            evs.Insert(i, e);
        }
    }

    // Legacy Animation: plays a clip, advancing with Time.deltaTime and firing its events through
    // SendMessage; it stops after the last event. As in Unity, clips advance after every script's
    // Update (here in LateUpdate), so an event never cuts a frame's Updates short.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        AnimationClip current;
        float time;
        int next, run;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }

        public bool Play() => Start(clip);

        bool Start(AnimationClip c)
        {
            if (c == null) return false;
            current = c; time = 0; next = 0; run++;
            return true;
        }

        public void Stop() { current = null; run++; }

        void OnEnable() { if (playAutomatically && clip != null) Play(); }
        void OnDisable() { Stop(); }

        void LateUpdate()
        {
            if (current == null) return;
            int r = run;
            time += Time.deltaTime;
            AnimationEvent[] evs = current.events;
            while (next < evs.Length && evs[next].time <= time)
            {
                AnimationEvent e = evs[next++];
                gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
                if (r != run || !isActiveAndEnabled) return;
            }
            if (time >= current.length) current = null;
        }
    }
}
