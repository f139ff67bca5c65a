// Stand-in for the Unity engine (assets): art is not in the repository, so these are blank placeholders; TextAsset holds real text.
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal Texture2D() { }

        // art is not decoded: the texture keeps its size
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Vector2 pivot { get; internal set; }
        /// <summary>
        /// Always empty here, unlike Unity's mesh vertices.
        /// </summary>
        public Vector2[] vertices { get; } = new Vector2[0];

        /// <summary>
        /// The pivot is kept as passed, relative to the rect; Unity's Sprite.pivot reads back in
        /// pixels.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public class Material : Object
    {
        public Material(Material source)
        {
            name = source?.name ?? "";
            shader = source?.shader;
        }

        internal Material() { }

        public Shader shader { get; set; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text => m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF
            ? Encoding.UTF8.GetString(m_Bytes, 3, m_Bytes.Length - 3)
            : Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }
}
