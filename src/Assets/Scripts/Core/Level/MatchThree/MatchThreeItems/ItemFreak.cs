/*
 * A match-three item that cannot be matched, is removed by neighbouring matches or by bombs, and
 * never clears its own neighbours.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeItems
{
    public class ItemFreak : MatchThreeItem
    {
        public override void Initialize(Sprite sprite)
        {
            base.Initialize(sprite);

            IsMatchable = false;
            IsDestroyByNeighbour = true;
            IsDestroyByBomb = true;
            IsCanDestroyNeighbor = false;
        }
    }
}
