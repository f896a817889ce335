// Stand-in for the Unity engine: renderers, materials, shaders, sprites, meshes and fonts. They hold what is
// set and answer from it; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>A shader named that (the same one for the same name).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (found)
            {
                // Any non-null name gives a shader here, made on first request and then reused,
                // whereas Unity's Shader.Find gives null for a name it has no shader for.
                if (!found.TryGetValue(name, out Shader s) || !s) found[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Vector2 mainTextureOffset = Vector2.zero;
        public Vector2 mainTextureScale = Vector2.one;
        public Color color = Color.white;

        Material() : this(Shader.Find("Standard")) { }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        static Material defaultMaterial;
        // The materials are this renderer's own copies while instancedFor is its token (a clone gets its own token).
        readonly object token = new object();
        object instancedFor;
        Material[] shared;
        Bounds? setBounds;

        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        Material[] Shared()
        {
            if (shared == null)
            {
                if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
                shared = new[] { defaultMaterial };
            }
            return shared;
        }

        Material[] Instanced()
        {
            if (instancedFor != token)
            {
                shared = System.Array.ConvertAll(Shared(), m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
                instancedFor = token;
            }
            return shared;
        }

        public Material sharedMaterial
        {
            get { Material[] m = Shared(); return m.Length > 0 ? m[0] : null; }
            set { shared = new[] { value }; instancedFor = null; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Shared().Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instancedFor = null; }
        }

        /// <summary>This renderer's own copy of its material, made on first use as in Unity.</summary>
        public Material material
        {
            get { Material[] m = Instanced(); return m.Length > 0 ? m[0] : null; }
            set { shared = new[] { value }; instancedFor = token; }
        }

        public Material[] materials
        {
            get { return (Material[])Instanced().Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instancedFor = token; }
        }

        /// <summary>World bounds: what was set, else the sprite's, else a point at the transform's position.</summary>
        public Bounds bounds
        {
            get
            {
                if (setBounds.HasValue) return setBounds.Value;
                if (this is SpriteRenderer sr && sr.sprite != null)
                {
                    Bounds local = sr.sprite.bounds;
                    // The sprite's box is only scaled, not rotated, whereas in Unity the world
                    // bounds enclose the sprite as it is rotated.
                    return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, transform.lossyScale));
                }
                // Without set bounds or a sprite, a renderer here gets a zero-size box at its
                // position, whereas Unity's MeshRenderer bounds come from its mesh.
                return new Bounds(transform.position, Vector3.zero);
            }
            set { setBounds = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        /// <summary>
        /// This gives the shared mesh itself, not a copy, whereas Unity's MeshFilter.mesh makes
        /// this filter its own copy of a shared mesh.
        /// </summary>
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// These are public arrays, so editing an element changes the mesh at once, whereas Unity's
        /// Mesh.vertices and triangles return copies.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public int vertexCount { get { return vertices.Length; } }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        /// <summary>Local bounds: the rect in units, placed so that the pivot is at the origin.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size / pixelsPerUnit;
                Vector2 center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                name = texture != null ? texture.name : "",
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
        }
    }

    public class Font : Object { }
}
