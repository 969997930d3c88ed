// Stand-in for the Unity engine's rendering types (renderers, materials, textures, sprites, camera, light): state only, with a plain pinhole/orthographic camera model.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly HashSet<string> keywords = new HashSet<string>();
        /// <summary>
        /// This stub always returns a new Shader with the given name, so a lookup never fails here,
        /// while Unity returns null when it finds no shader of that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void EnableKeyword(string keyword) => keywords.Add(keyword);
        public static void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    /// <summary>Keeps the properties set on it by name; "_Color" reads white until set.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }

        T Get<T>(string n) => props.TryGetValue(n, out var v) && v is T t ? t : default;
        public Color color { get => props.ContainsKey("_Color") ? Get<Color>("_Color") : Color.white; set => SetColor("_Color", value); }
        public void SetColor(string n, Color value) => props[n] = value;
        public Color GetColor(string n) => Get<Color>(n);
        public void SetFloat(string n, float value) => props[n] = value;
        public float GetFloat(string n) => Get<float>(n);
        public void SetVector(string n, Vector4 value) => props[n] = value;
        public Vector4 GetVector(string n) => Get<Vector4>(n);
        public void SetTexture(string n, Texture value) => props[n] = value;
        public Texture GetTexture(string n) => Get<Texture>(n);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Keeps RGBA pixels (row 0 at the bottom). ReadPixels reads the screen, which holds no rendering: opaque black.</summary>
    public class Texture2D : Texture
    {
        byte[] rgba;
        public Texture2D(int width, int height) { this.width = width; this.height = height; rgba = new byte[width * height * 4]; }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height) continue;
                    int i = (ty * width + tx) * 4;
                    rgba[i] = rgba[i + 1] = rgba[i + 2] = 0; rgba[i + 3] = 255;
                }
        }

        /// <summary>
        /// This stub does nothing here because the pixels live only in the byte array, while Unity
        /// uploads pending pixel changes to the GPU in Apply.
        /// </summary>
        public void Apply() { }

        /// <summary>A real PNG (8-bit RGBA, zlib-compressed rows, top row first).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--) { raw.WriteByte(0); raw.Write(rgba, y * width * 4, width * 4); }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr, width); BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            data.CopyTo(b, 8);
            BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(8 + data.Length), Crc32(b, 4, data.Length + 4));
            s.Write(b);
        }

        internal static uint Crc32(byte[] data, int offset, int count)
        {
            uint c = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                c ^= data[i];
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? (c >> 1) ^ 0xEDB88320 : c >> 1;
            }
            return ~c;
        }
    }

    /// <summary>Writes the screen (Screen.width x height; no rendering, so opaque black) as a real PNG file.</summary>
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            var shot = new Texture2D(Screen.width, Screen.height);
            shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            File.WriteAllBytes(filename, shot.EncodeToPNG());
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// This stub ignores the depth argument, while in Unity it sets the bit depth of the
        /// texture's depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth = 0) { this.width = width; this.height = height; }
        static readonly List<RenderTexture> released = new List<RenderTexture>();
        /// <summary>As the engine pools temporaries: a released texture of the size is handed out again.</summary>
        public static RenderTexture GetTemporary(int width, int height)
        {
            var t = released.Find(r => r && r.width == width && r.height == height);
            released.Remove(t);
            return t ?? new RenderTexture(width, height);
        }
        public static void ReleaseTemporary(RenderTexture temp) => released.Add(temp);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        /// <summary>Local box in world units: rect size / pixelsPerUnit around the pivot.</summary>
        public Bounds bounds
        {
            get { var s = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0); return new Bounds(new Vector3(s.x / 2 - pivot.x / pixelsPerUnit, s.y / 2 - pivot.y / pixelsPerUnit, 0), s); }
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public class Mesh : Object { }

    /// <summary>Materials are shared until read through material/materials, which gives this renderer its own copies.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[0];
        bool own;

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; own = false; }
        }
        public Material material { get { Own(); return sharedMaterial; } set => sharedMaterial = value; }
        public Material[] materials { get { Own(); return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); own = false; } }

        void Own()
        {
            if (own) return;
            own = true;
            mats = mats.Select(m => m ? new Material(m) { name = m.name + " (Instance)" } : m).ToArray();
        }

        /// <summary>
        /// This stub gives a zero-size box at the transform's position, while Unity's renderers
        /// report world bounds that cover the whole mesh.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        /// <summary>True when enabled, active and the bounds centre lies in the view of an enabled camera.</summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy && FindObjectsOfType<Camera>().Any(c => c.isActiveAndEnabled && c.Sees(bounds.center));
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds
        {
            get
            {
                if (!sprite) return base.bounds;
                var b = sprite.bounds;
                return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, Collider.Abs(transform.lossyScale)));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth = 1f;
        public int positionCount { get => positions.Length; set => System.Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Projector : Behaviour
    {
        public float orthographicSize = 2f;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Both draw nothing in this stub, while Unity draws them in the scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>
    /// Camera: a pinhole (fieldOfView, vertical) or orthographic (orthographicSize) model over the screen
    /// (Screen.width/height, or the target texture's size). velocity is the position change over the last frame.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        public bool orthographic;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public Vector3 velocity { get; private set; }
        Vector3 last;
        bool seen;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.isActiveAndEnabled);

        public int pixelWidth => targetTexture ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture ? targetTexture.height : Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        void LateUpdate()
        {
            var p = transform.position;
            velocity = seen && Time.deltaTime > 0 ? (p - last) / Time.deltaTime : Vector3.zero;
            last = p;
            seen = true;
        }

        // Half extents of the view at depth z.
        Vector2 Half(float z)
        {
            if (orthographic) return new Vector2(orthographicSize * aspect, orthographicSize);
            float t = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(z * t * aspect, z * t);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var h = Half(l.z);
            return new Vector3((l.x / h.x + 1) / 2, (l.y / h.y + 1) / 2, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var h = Half(position.z);
            var l = new Vector3((position.x / pixelWidth * 2 - 1) * h.x, (position.y / pixelHeight * 2 - 1) * h.y, position.z);
            return transform.position + transform.rotation * l;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var o = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(o, orthographic ? transform.forward : (o - transform.position).normalized);
        }

        internal bool Sees(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return v.z >= nearClipPlane && v.z <= farClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
        }
    }
}
