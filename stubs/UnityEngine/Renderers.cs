// Stand-in for the Unity engine (renderers, meshes and shaders): they keep their values and draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get; set; }

        // as in Unity, reading material gives the renderer its own copy of the shared one
        public Material material
        {
            get
            {
                if (m_Material == null) m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                return m_Material;
            }
            set
            {
                m_Material = value;
                sharedMaterial = value;
            }
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        Vector2? m_Size;
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get; set; } = Color.white;

        // the drawn size in world units: set by the caller, else the sprite's own (100 pixels a unit)
        public Vector2 size
        {
            get => m_Size ?? (sprite != null ? sprite.rect.size / 100f : Vector2.zero);
            set => m_Size = value;
        }

        public override Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => vertices.Length;
        public void RecalculateBounds() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }
}
