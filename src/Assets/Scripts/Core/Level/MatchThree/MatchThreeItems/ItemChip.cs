/*
 * A plain match-three item whose initialization only passes the sprite to the base item.
 */
using Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeItems
{
    public class ItemChip : MatchThreeItem
    {
        public override void Initialize(Sprite sprite)
        {
            base.Initialize(sprite);
        }
    }
}
