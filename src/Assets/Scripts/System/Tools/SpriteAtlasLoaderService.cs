/*
 * Loads a sprite atlas from Resources by path, copies all its sprites into a new list and unloads
 * the atlas asset; a path that loads nothing yields an empty list.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.U2D;


namespace Assets.Scripts.System.Tools
{
    public class SpriteAtlasLoaderService
    {
        public List<Sprite> GetSpritesByPath(string path)
        {
            var spriteList = new List<Sprite>();
            SpriteAtlas atlas = Resources.Load<SpriteAtlas>(path);
            if (atlas != null)
            {
                Sprite[] sprites = new Sprite[atlas.spriteCount];
                atlas.GetSprites(sprites);
                spriteList.AddRange(sprites);
                Resources.UnloadAsset(atlas);
            }

            return spriteList;
        }
    }
}
