/*
 * Orders sprites by name, using culture-sensitive string comparison, wherever a sprite comparer is
 * accepted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    public class SpriteByNameComparer : IComparer<Sprite>
    {
        public int Compare(Sprite x, Sprite y)
        {
            // Both sprites must be non-null, since each one's name is read directly.
            return x.name.CompareTo(y.name);
        }
    }
}
