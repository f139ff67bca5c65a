/*
 * Tile with no behaviour of its own; Priority stays at the base default of -1.
 */
using Assets.Scripts.Core.Level.MatchThree;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles
{
    public class TileAnchorGetter : MatchThreeTile
    {
        public override void Initialize(Sprite sprite)
        {
            base.Initialize(sprite);
        }
    }
}
