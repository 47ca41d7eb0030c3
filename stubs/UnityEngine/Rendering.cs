// Stand-in for the engine (Unity): textures, sprites, renderers, materials, meshes and 2D bodies that hold their values and draw or simulate nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }

    /// <summary>
    /// Base of the images: a size and how it would be sampled.
    /// </summary>
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    /// <summary>
    /// An image whose pixels are kept in memory, row by row from the bottom-left corner; new
    /// pixels are transparent black.
    /// </summary>
    public class Texture2D : Texture
    {
        private static Texture2D white;
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
            : this(width, height, textureFormat, mipChain, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// A shared 4x4 texture of white pixels.
        /// </summary>
        public static Texture2D whiteTexture
        {
            get
            {
                if (white == null)
                {
                    white = new Texture2D(4, 4);
                    for (int i = 0; i < white.pixels.Length; i++) white.pixels[i] = Color.white;
                }
                return white;
            }
        }

        /// <summary>
        /// Pixels outside the texture are ignored.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            pixels[y * width + x] = color;
        }

        /// <summary>
        /// Coordinates outside the texture wrap around or are clamped, as its wrapMode says.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            else
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            return pixels[y * width + x];
        }

        /// <summary>
        /// Replaces every pixel; the array must hold width * height colours.
        /// </summary>
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
                throw new ArgumentException("SetPixels needs " + pixels.Length + " colours for a " + width + "x" + height + " texture.");
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>
        /// Uploads the pixels in the engine; nothing is drawn here, so the pixels stay as set.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }
    }

    /// <summary>
    /// A texture a camera would render into; its pixels are never drawn.
    /// </summary>
    public class RenderTexture : Texture
    {
        public int depth { get; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        /// <summary>
        /// Frees the GPU memory in the engine; there is none here.
        /// </summary>
        public void Release()
        {
        }
    }

    /// <summary>
    /// A part of a texture shown in the world: its rect in pixels, its pivot in pixels from the
    /// rect's bottom-left corner, and how many pixels make one world unit.
    /// </summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// pivot is given as a fraction of the rect: (0.5, 0.5) is its centre.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
        }

        /// <summary>
        /// The sprite's box in its own units, around the pivot; like the engine's, it is 0.2 deep.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f);
                Vector3 center = new Vector3(
                    (rect.width * 0.5f - pivot.x) / pixelsPerUnit,
                    (rect.height * 0.5f - pivot.y) / pixelsPerUnit,
                    0f);
                return new Bounds(center, size);
            }
        }
    }

    /// <summary>
    /// A shader known by name; Find makes one per name and returns it again after.
    /// </summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }

        /// <summary>
        /// A number standing for a property name: the same name always gives the same number.
        /// </summary>
        public static int PropertyToID(string name)
        {
            if (!propertyIds.TryGetValue(name, out int id))
            {
                id = propertyIds.Count + 1;
                propertyIds[name] = id;
            }
            return id;
        }
    }

    /// <summary>
    /// A shader with the values it would draw with.
    /// </summary>
    public class Material : Object
    {
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>
        /// Activates the pass for immediate drawing; nothing is drawn, so it always succeeds.
        /// </summary>
        public bool SetPass(int pass)
        {
            return true;
        }
    }

    /// <summary>
    /// Per-renderer property values that override the material's.
    /// </summary>
    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public void SetColor(int nameID, Color value)
        {
            colors[nameID] = value;
        }

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        /// <summary>
        /// A colour never set reads as clear.
        /// </summary>
        public Color GetColor(int nameID)
        {
            return colors.TryGetValue(nameID, out Color value) ? value : Color.clear;
        }

        public Color GetColor(string name)
        {
            return GetColor(Shader.PropertyToID(name));
        }

        public void Clear()
        {
            colors.Clear();
        }
    }

    /// <summary>
    /// Geometry: vertices, their uvs and colours, and the triangles as vertex indices.
    /// </summary>
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public Color[] colors { get; set; }
        public int[] triangles { get; set; }
    }

    /// <summary>
    /// Immediate drawing state; nothing is drawn.
    /// </summary>
    public static class GL
    {
        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void LoadOrtho()
        {
        }
    }

    /// <summary>
    /// Immediate drawing of meshes; nothing is drawn.
    /// </summary>
    public static class Graphics
    {
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
        {
        }
    }

    /// <summary>
    /// Scene-wide lighting values.
    /// </summary>
    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    /// <summary>
    /// The quality levels; this stand-in has one.
    /// </summary>
    public static class QualitySettings
    {
        public static string[] names { get; } = { "Default" };

        public static int GetQualityLevel()
        {
            return 0;
        }
    }

    /// <summary>
    /// Draws an object in the world; holds the sorting, material and property block it would draw
    /// with.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private Material m_Material;
        private readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public int sortingOrder
        {
            get => m_SortingOrder;
            set => m_SortingOrder = value;
        }

        public string sortingLayerName
        {
            get => m_SortingLayerName;
            set => m_SortingLayerName = value;
        }

        public Material material
        {
            get => m_Material;
            set => m_Material = value;
        }

        /// <summary>
        /// Copies the given values over the renderer's own.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block.Clear();
            foreach (KeyValuePair<int, Color> pair in properties.colors) block.colors[pair.Key] = pair.Value;
        }

        /// <summary>
        /// Fills dest with a copy of the renderer's values (and nothing else).
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            foreach (KeyValuePair<int, Color> pair in block.colors) dest.colors[pair.Key] = pair.Value;
        }

        /// <summary>
        /// The box in the object's own space; empty at its origin for a renderer with nothing to show.
        /// </summary>
        public virtual Bounds localBounds => new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>
        /// The world-space box around localBounds as the transform scales, turns and places it.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = localBounds;
                Vector3 scale = transform.lossyScale;
                Quaternion rotation = transform.rotation;
                Vector3 position = transform.position;
                Bounds world = new Bounds(position + rotation * Vector3.Scale(local.center, scale), Vector3.zero);
                Vector3 lo = local.min;
                Vector3 hi = local.max;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z);
                    world.Encapsulate(position + rotation * Vector3.Scale(corner, scale));
                }
                return world;
            }
        }
    }

    /// <summary>
    /// Shows a sprite tinted by color; its bounds are the sprite's.
    /// </summary>
    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public bool flipX
        {
            get => m_FlipX;
            set => m_FlipX = value;
        }

        public override Bounds localBounds => sprite != null ? sprite.bounds : base.localBounds;
    }

    /// <summary>
    /// A physics body; its values are kept and nothing is simulated.
    /// </summary>
    public class Rigidbody2D : Component
    {
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private float m_AngularVelocity;

        public float gravityScale
        {
            get => m_GravityScale;
            set => m_GravityScale = value;
        }

        public float angularVelocity
        {
            get => m_AngularVelocity;
            set => m_AngularVelocity = value;
        }
    }

    /// <summary>
    /// A box-shaped 2D collider; its size is kept and nothing collides.
    /// </summary>
    public class BoxCollider2D : Behaviour
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get => m_Size;
            set => m_Size = value;
        }
    }
}

namespace UnityEngine.Profiling
{
    /// <summary>
    /// Memory figures, read from the .NET runtime that runs the game.
    /// </summary>
    public static class Profiler
    {
        public static long GetTotalAllocatedMemoryLong()
        {
            return System.GC.GetTotalMemory(false);
        }

        public static long GetTotalReservedMemoryLong()
        {
            return System.GC.GetGCMemoryInfo().TotalCommittedBytes;
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public enum CameraOverrideOption
    {
        Off,
        On,
        UsePipelineSettings,
    }

    /// <summary>
    /// The render pipeline's settings for one camera; they are kept and change nothing here.
    /// </summary>
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public bool renderShadows { get; set; } = true;
        public CameraOverrideOption requiresColorOption { get; set; } = CameraOverrideOption.UsePipelineSettings;
        public CameraOverrideOption requiresDepthOption { get; set; } = CameraOverrideOption.UsePipelineSettings;
        public bool renderPostProcessing { get; set; }
    }

    public static class CameraExtensions
    {
        /// <summary>
        /// The camera's pipeline data, added to its object the first time it is asked for.
        /// </summary>
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            UniversalAdditionalCameraData data = camera.gameObject.GetComponent<UniversalAdditionalCameraData>();
            if (data == null)
                data = camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
            return data;
        }
    }
}
