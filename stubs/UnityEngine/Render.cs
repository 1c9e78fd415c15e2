// Stand-in for the Unity engine: plain camera, render, audio and animation objects. Nothing is
// drawn, heard or animated here; the state the scripts set is kept and can be read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60;
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public RenderTexture targetTexture;
        /// <summary>The enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main => Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public void Render() { }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }
    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        public Color color = Color.white;
        public Texture mainTexture;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source) { m_Shader = source.m_Shader; color = source.color; mainTexture = source.mainTexture; values = new Dictionary<string, object>(source.values); name = source.name; }
        Material() { }
        public Shader shader { get => m_Shader; set => m_Shader = value; }
        public void SetFloat(string n, float v) => values[n] = v;
        public float GetFloat(string n) => values.TryGetValue(n, out object v) && v is float f ? f : 0;
        public void SetColor(string n, Color v) { values[n] = v; if (n == "_Color") color = v; }
        public void SetTextureOffset(string n, Vector2 v) => values[n + "_ST"] = v;
        public Vector2 GetTextureOffset(string n) => values.TryGetValue(n + "_ST", out object v) && v is Vector2 o ? o : Vector2.zero;
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
    }

    public class Mesh : Object { }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        bool m_Owned;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>As in Unity, the first read gives this renderer its own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (!m_Owned && m_Material != null) m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                m_Owned = true;
                return m_Material;
            }
            set { m_Material = value; m_Owned = false; }
        }
        public Material sharedMaterial { get => m_Material; set { m_Material = value; m_Owned = false; } }
    }
    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh mesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[2];
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, value); }
        /// <summary>
        /// An index past the end grows the array in this stub. Unity does not resize the array and
        /// reports the index as out of bounds.
        /// </summary>
        public void SetPosition(int i, Vector3 p) { if (i >= m_Positions.Length) positionCount = i + 1; m_Positions[i] = p; }
        public Vector3 GetPosition(int i) => m_Positions[i];
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object { }

    /// <summary>There is no sound device: Play writes "sound: NAME" to the host's output (with a clip and playOnAwake, also on enable).</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] float m_Volume = 1;
        public float volume { get => m_Volume; set => m_Volume = value; }
        public bool loop;
        public bool playOnAwake = true;
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; Engine.Output.WriteLine("sound: " + name); }
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
    }


    /// <summary>No controller here: parameters are kept and readable, and no state or event fires by itself.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1;
        public void SetInteger(string n, int v) => parameters[n] = v;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public void SetBool(string n, bool v) => parameters[n] = v;
        public int GetInteger(string n) => parameters.TryGetValue(n, out object v) && v is int i ? i : 0;
        public float GetFloat(string n) => parameters.TryGetValue(n, out object v) && v is float f ? f : 0;
        public void Play(string state) { }
        public void Update(float deltaTime) { }
        /// <summary>Every parameter set so far, in name order.</summary>
        public IEnumerable<KeyValuePair<string, object>> Parameters => parameters.OrderBy(p => p.Key, StringComparer.Ordinal);
    }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The format and mipmap arguments are ignored. Pixels are kept as Color in every case, so
        /// EncodeToPNG always writes RGBA, while Unity encodes in the texture's format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }
        /// <summary>
        /// Coordinates outside the texture read as clear in this stub. Unity clamps or repeats them
        /// according to the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : Color.clear;
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] c) => pixels = (Color[])c.Clone();
        public void Apply() { }
        /// <summary>Nothing is rendered here: the screen reads as black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }
        /// <summary>A real PNG (8-bit RGBA, rows bottom-up as Unity stores them).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    foreach (float v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.Clamp(Mathf.RoundToInt(v * 255), 0, 255));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            Big(ihdr, 0, (uint)width); Big(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Big(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Big(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ crc >> 1 : crc >> 1;
            }
            var tail = new byte[4];
            Big(tail, 0, ~crc);
            s.Write(tail);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object { }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static bool enabled { get; set; }
        public static float renderScale { get; set; } = 1;
    }

    public static class InputTracking
    {
        /// <summary>Recentering the headset: the main camera's local rotation goes back to identity.</summary>
        public static void Recenter()
        {
            Camera cam = Camera.main;
            if (cam != null) cam.transform.localRotation = Quaternion.identity;
        }
    }
}
