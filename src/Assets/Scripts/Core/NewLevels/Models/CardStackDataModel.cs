/*
 * Supplies fixed positions and scales for card stacks, with a wider layout used when a bot stack
 * is present.
 */
using UnityEngine;
using Assets.Scripts.Core.NewLevels.Items;
namespace Assets.Scripts.Core.NewLevels.Models
{
    public class CardStackDataModel
    {
        public readonly Vector3 DefaultStackPositionPlayer = new Vector3(-3.5f, 0, 0);
        public readonly Vector3 DefaultStackPositionNeutral = new Vector3(3.5f, 0, 0);
        public readonly Vector3 ExtendedStackPositionPlayer = new Vector3(-5.4f, 0, 0);
        public readonly Vector3 ExtendedStackPositionNeutral = new Vector3(0, 0, 0);
        public readonly Vector3 ExtendedStackPositionBot = new Vector3(5.4f, 0, 0);
        /// <summary>
        /// Offset along z between stacked cards.
        /// </summary>
        public readonly Vector3 StackShift = new Vector3(0, 0, -0.5f);
        public readonly Vector3 DefaultScale = new Vector3(1, 1, 1);
        public readonly Vector3 ExtendedScale = new Vector3(0.9f, 0.9f, 1);


        /// <summary>
        /// Player and Neutral anchors depend on hasBot: Player with a bot is (-5.4,0,0), without
        /// one it is (-3.5,0,0). Bot always gets (5.4,0,0) whatever hasBot is, and any other type
        /// gets Vector3.zero.
        /// </summary>
        public Vector3 GetAnchor(EnumCardStack type, bool hasBot)
        {
            if (type == EnumCardStack.Player)
                return hasBot ? ExtendedStackPositionPlayer : DefaultStackPositionPlayer;
            if (type == EnumCardStack.Neutral)
                return hasBot ? ExtendedStackPositionNeutral : DefaultStackPositionNeutral;
            if (type == EnumCardStack.Bot)
                return ExtendedStackPositionBot;
            return Vector3.zero;
        }
    }


}
