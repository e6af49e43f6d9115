// Stand-in for Unity's rendering and animation components and assets: plain, holding the values set on them.
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; }
    }

    /// <summary>A texture with its pixels in memory.</summary>
    public class Texture2D : Texture
    {
        private Color[] m_pixels;

        public Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height)
        {
            resize(width, height);
        }

        internal void resize(int w, int h)
        {
            width = Math.Max(1, w);
            height = Math.Max(1, h);
            m_pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here; Unity clamps or repeats them by
            // the texture's wrap mode.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return m_pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            m_pixels[y * width + x] = color;
        }

        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            // An array of the wrong length is copied as far as it fits; Unity reports an error
            // instead.
            Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length));
        }

        public bool Resize(int w, int h) { resize(w, h); return true; }

        /// <summary>
        /// Does nothing, as the pixels read back are the ones set; in Unity Apply uploads them to
        /// the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>The pixels as a PNG file (8-bit RGBA, rows from the top).</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_pixels[y * width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            writeInt(ihdr, 0, width);
            writeInt(ihdr, 4, height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            chunk(png, "IHDR", ihdr);
            chunk(png, "IDAT", z.ToArray());
            chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void writeInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        private static void chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            writeInt(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            uint crc = 0xffffffff;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            writeInt(len, 0, (int)~crc);
            s.Write(len, 0, 4);
        }
    }

    public class Sprite : Object
    {
        private Texture2D m_texture;

        public Texture2D texture { get { return m_texture ?? (m_texture = new Texture2D(1, 1)); } }
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
        public Rect textureRect { get { return rect; } }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(texture.width / pixelsPerUnit, texture.height / pixelsPerUnit, 0)); } }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // rect is ignored here: the sprite covers the whole texture, where Unity's covers only
            // rect.
            return new Sprite { m_texture = texture, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Only shader and color are copied here, not values set through SetFloat and the like;
        /// Unity copies all properties.
        /// </summary>
        public Material(Material source) { shader = source.shader; color = source.color; }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public void SetFloat(string name, float value) { m_values[name] = value; }
        public float GetFloat(string name) { return m_values.TryGetValue(name, out object v) ? (float)v : 0f; }
        public void SetColor(string name, Color value) { m_values[name] = value; }
        public Color GetColor(string name) { return m_values.TryGetValue(name, out object v) ? (Color)v : Color.white; }
        public void SetTexture(string name, Texture value) { m_values[name] = value; }
        public void SetInt(string name, int value) { m_values[name] = value; }
        public void SetVector(string name, Vector4 value) { m_values[name] = value; }
        public bool HasProperty(string name) { return true; }
    }

    public class Renderer : Component
    {
        private bool m_enabled = true;
        private Material m_material;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        /// <summary>
        /// Only enabled and active here; in Unity it means some camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return m_enabled && gameObject.activeInHierarchy; } }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
        /// <summary>
        /// Same object as material here; in Unity material gives the renderer its own copy of the
        /// shared one.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
        public float alphaCutoff { get; set; } = 0.2f;
        public bool isCustomRangeActive { get; set; }
        public int frontSortingOrder { get; set; }
        public int backSortingOrder { get; set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first active camera found is returned here, whatever its tag; Unity's main is the
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 6.67f;
        public Color backgroundColor { get; set; } = Color.black;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>An orthographic camera's mapping from screen pixels to the world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Always the orthographic mapping, even with orthographic false, and p.z is passed
            // through unchanged, where Unity treats it as distance from the camera.
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * halfW, c.y + (p.y / Screen.height * 2f - 1f) * halfH, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / halfW + 1f) / 2f * Screen.width, ((w.y - c.y) / halfH + 1f) / 2f * Screen.height, w.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[string name]
        {
            get { return m_overrides.TryGetValue(name, out AnimationClip c) ? c : null; }
            set { m_overrides[name] = value; }
        }
    }

    /// <summary>A call an animation clip makes at a time of its own: functionName is sent to the animator's object.</summary>
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public class AnimationClip : Object
    {
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_hash;
        internal float m_normalizedTime;
        public float normalizedTime { get { return m_normalizedTime; } }
        /// <summary>
        /// Fixed at one here; Unity gives the current state's length in seconds.
        /// </summary>
        public float length { get { return 1f; } }
        public bool IsName(string name) { return m_hash == Animator.StringToHash(name); }
    }

    /// <summary>
    /// Records the state and parameters it was given. Of its controller's clips it plays only the first
    /// one's events: from when its object becomes active, or Play is called, each event's function is
    /// sent to the object once its time has passed.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();
        private int m_state;
        private float m_time = -1f;

        static Animator()
        {
            EngineLoop.frameUpdate += (scaled, unscaled) =>
            {
                foreach (GameObject go in GameObject.sceneObjects())
                {
                    foreach (Animator a in go.GetComponents<Animator>()) a.playEvents(scaled);
                }
            };
        }

        private void playEvents(float delta)
        {
            AnimationClip[] clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (!isActiveAndEnabled || clips == null || clips.Length == 0)
            {
                m_time = -1f;
                return;
            }
            float from = m_time;
            m_time = Math.Max(m_time, 0f) + delta * speed;
            foreach (AnimationEvent e in clips[0].events)
            {
                if (e.time > from && e.time <= m_time) gameObject.SendMessage(e.functionName);
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        /// <summary>
        /// Uses string.GetHashCode, which .NET may vary between runs; Unity's hash of a name stays
        /// the same every run.
        /// </summary>
        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { Play(StringToHash(stateName), layer, normalizedTime); }
        /// <summary>
        /// layer and normalizedTime are ignored: the state's events restart from the beginning,
        /// where Unity starts the state at normalizedTime.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { m_state = stateNameHash; m_time = -1f; }
        public void SetTrigger(string name) { m_parameters[StringToHash(name)] = true; }
        public void ResetTrigger(string name) { m_parameters.Remove(StringToHash(name)); }
        public void SetBool(string name, bool value) { m_parameters[StringToHash(name)] = value; }
        public bool GetBool(string name) { return m_parameters.TryGetValue(StringToHash(name), out object v) && (bool)v; }
        public void SetFloat(string name, float value) { m_parameters[StringToHash(name)] = value; }
        public void SetInteger(string name, int value) { m_parameters[StringToHash(name)] = value; }
        /// <summary>
        /// normalizedTime is left at zero here; Unity reports how far the state has played.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_hash = m_state }; }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient { color = c }; }
        }

        public struct MainModule
        {
            internal ParticleSystem m_system;
            public MinMaxGradient startColor { get { return m_system.m_startColor; } set { m_system.m_startColor = value.color; } }
            public bool loop { get { return m_system.m_loop; } set { m_system.m_loop = value; } }
            public float duration { get { return m_system.m_duration; } set { m_system.m_duration = value; } }
        }

        internal Color m_startColor = Color.white;
        internal bool m_loop = true;
        internal float m_duration = 5f;

        public bool isPlaying { get; private set; }
        public MainModule main { get { return new MainModule { m_system = this }; } }

        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Clear() { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Font : Object { }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get { return Quaternion.identity; } }
        public Vector3 rotationRate { get { return Vector3.zero; } }
        public Vector3 gravity { get { return new Vector3(0, -1, 0); } }
    }
}
