/*
 * Picks the warning bubble sprite for a game event. Flowers and bags events each map their reward
 * level to their own serialized list, with level 1 at index 0; any other event type, or a level
 * outside 1..Count, gives null.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.GameEvents;
using UnityEngine;

namespace UI.Window.LevelExitWarningWindow
{
    [System.Serializable]
    public class LevelExitBubbleSpriteSelector
    {
        [SerializeField] private List<Sprite> m_flowersEventBubbleSprites;
        [SerializeField] private List<Sprite> m_bagsEventBubbleSprites;

        public Sprite GetSprite(IGameEvent gameEvent)
        {
            if (gameEvent is GameEventFlowers flowers)
            {
                int rewardsLevel = flowers.Progress.RewardsLevel;
                // With three sprites, level 3 returns index 2, while level 0 or 4 falls through to
                // null.
                if (rewardsLevel > 0 && rewardsLevel <= m_flowersEventBubbleSprites.Count)
                    return m_flowersEventBubbleSprites[rewardsLevel - 1];
            }
            else if (gameEvent is GameEventBags bags)
            {
                int rewardsLevel = bags.Progress.RewardsLevel;
                if (rewardsLevel > 0 && rewardsLevel <= m_bagsEventBubbleSprites.Count)
                    return m_bagsEventBubbleSprites[rewardsLevel - 1];
            }

            return null;
        }
    }
}
