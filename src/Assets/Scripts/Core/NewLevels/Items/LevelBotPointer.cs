/*
 * Switches the bot pointer's sprite sorting order between a regular value and a higher tutorial
 * value, so the pointer draws above more layers during tutorials.
 */
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.Items
{
    public class LevelBotPointer : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer m_pointerSpriteRenderer;

        private const int BOT_POINTER_REGULAR_ORDER = 15;
        private const int BOT_POINTER_TUTORIAL_ORDER = 45;

        public void SetPointerTutorialOrder()
        {
            m_pointerSpriteRenderer.sortingOrder = BOT_POINTER_TUTORIAL_ORDER;
        }

        public void SetPointerRegularOrder()
        {
            m_pointerSpriteRenderer.sortingOrder = BOT_POINTER_REGULAR_ORDER;
        }

        public class FactoryBotPointer : PlaceholderFactory<LevelBotPointer>
        {

        }
    }
}
