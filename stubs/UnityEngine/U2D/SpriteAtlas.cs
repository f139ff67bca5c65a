// Stand-in for the Unity engine (UnityEngine.U2D.SpriteAtlas): atlases are art; a sprite asked for by name is a blank placeholder that the atlas then holds; an atlas's data file (Resources, .json) lists the sprites it holds.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        [SerializeField] List<Sprite> m_Sprites = new List<Sprite>();

        public int spriteCount => m_Sprites.Count;

        public Sprite GetSprite(string name)
        {
            Sprite sprite = m_Sprites.Find(s => s.name == name);
            if (sprite == null)
            {
                sprite = new Sprite { name = name };
                m_Sprites.Add(sprite);
            }
            return sprite;
        }

        public int GetSprites(Sprite[] sprites)
        {
            int n = System.Math.Min(sprites.Length, m_Sprites.Count);
            for (int i = 0; i < n; i++) sprites[i] = m_Sprites[i];
            return n;
        }
    }
}
