// Stand-in for UnityEngine's drawing types: renderers, materials, shaders, textures, meshes, fonts, text meshes
// and canvases hold their values and draw nothing. Renderer.bounds follows the transform: the renderer's local
// box (a unit box unless a stand-in sets localBounds) carried through the object's transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        /// <summary>
        /// Does nothing here; in Unity, Apply uploads pixel changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture active { get; set; }

        /// <summary>
        /// Reports success without allocating anything; in Unity, Create makes the GPU resource.
        /// </summary>
        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name, including an unknown one, gives a Shader that is cached per name, so repeated
        /// calls return the same object; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name ?? "", out s))
            {
                s = new Shader();
                s.name = name;
                shaders[name ?? ""] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 3000;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
        public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetTexture(string propertyName, Texture value) { properties[propertyName] = value; }

        private T Get<T>(string propertyName, T fallback)
        {
            object v;
            return properties.TryGetValue(propertyName, out v) && v is T ? (T)v : fallback;
        }

        internal override Object CloneAsset()
        {
            return new Material(this);
        }

        internal Material Copy()
        {
            Material m = new Material(this);
            m.name = name + " (Instance)";
            return m;
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        /// <summary>
        /// Stored as given: unlike Unity, this stub does not check the indices against the vertex
        /// count.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
            triangles = new int[0];
        }

        public void RecalculateBounds()
        {
            if (vertices == null || vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>
        /// Empty here; Unity reorders the mesh data for rendering.
        /// </summary>
        public void Optimize()
        {
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        /// <summary>
        /// Hands back the shared mesh itself and creates a new one only when none is set; Unity
        /// gives each filter its own copy of the shared mesh the first time this is read.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh();
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }

    public class Renderer : Component
    {
        private Material[] m_SharedMaterials = new Material[0];
        private bool m_Instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // The box drawn, in the object's local space. Stand-ins that know their size (sprites, text) set it.
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);

        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Bounds lb = localBounds;
                Vector3 min = lb.min, max = lb.max;
                Bounds result = new Bounds(t.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                    result.Encapsulate(t.TransformPoint(corner));
                }
                return result;
            }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                m_SharedMaterials = new[] { value };
                m_Instanced = false;
            }
        }

        // The renderer's own copies (made on first use, as Unity does).
        public Material material
        {
            get
            {
                Instance();
                return sharedMaterial;
            }
            set
            {
                m_SharedMaterials = new[] { value };
                m_Instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])m_SharedMaterials.Clone();
            }
            set
            {
                m_SharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                m_Instanced = true;
            }
        }

        private void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            if (m_SharedMaterials.Length == 0) m_SharedMaterials = new[] { new Material(Shader.Find("Standard")) };
            for (int i = 0; i < m_SharedMaterials.Length; i++)
            {
                if (m_SharedMaterials[i] != null) m_SharedMaterials[i] = m_SharedMaterials[i].Copy();
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public Material material { get; set; }
        /// <summary>
        /// Always true in this stub; in Unity it follows the font's import settings.
        /// </summary>
        public bool dynamic { get { return true; } }
        public int fontSize { get; set; }
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    // Unity's dynamic-font text: holds its values; the host reads `text` to show what is on screen.
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float offsetZ { get; set; }
        public TextAlignment alignment { get; set; }
        public TextAnchor anchor { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
    }
}
