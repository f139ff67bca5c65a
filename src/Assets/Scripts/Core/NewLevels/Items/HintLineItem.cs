/*
 * Draws a hint linking two level items: one circle sits on each item and a stretched line sprite
 * runs between them. The positions are recomputed every frame in Update. The hint destroys itself
 * once either item starts moving, and does nothing while either item is gone.
 */
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.Items
{
    public class HintLineItem : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer m_LineSprite;
        [SerializeField] private GameObject m_mainCircle;
        [SerializeField] private GameObject m_secondCircle;

        private LevelItem m_itemA;
        private LevelItem m_itemB;

        /// <summary>
        /// Fixed world z used for both circles and the line.
        /// </summary>
        private float m_ZPos = 100;
        private bool m_isMemory = false;
        private bool m_isLeftA;
        private bool m_isLeftB;

        /// <summary>
        /// IsLeft is read once here, so later changes to the items' flags do not change how centres
        /// are offset.
        /// </summary>
        public void Initialize(LevelItem itemA, LevelItem itemB, bool isMemory = false)
        {
            m_itemA = itemA;
            m_itemB = itemB;
            m_isLeftA = itemA.IsLeft;
            m_isLeftB = itemB.IsLeft;
            m_isMemory = isMemory;
        }

        private void Update()
        {
            UpdatePosition();
        }

        public void UpdatePosition()
        {
            // Unity's bool conversion is false for destroyed objects, so a removed item pauses
            // updates instead of throwing.
            if (!m_itemA || !m_itemB)
            {
                return;
            }

            if (m_itemA.IsMove || m_itemB.IsMove)
            {
                Destroy(gameObject);
                return;
            }

            // Items that are neither memory-mode nor left-side get their shape centre, rotated by
            // their local rotation, added. This puts the circle on the visible shape instead of
            // the transform origin.
            var centerRotationA = (m_isMemory || m_isLeftA)
                ? Vector3.zero
                : m_itemA.transform.localRotation * m_itemA.ShapeCentr;

            var centerRotationB = (m_isMemory || m_isLeftB)
                ? Vector3.zero
                : m_itemB.transform.localRotation * m_itemB.ShapeCentr;

            var itemPosA = new Vector3(
                m_itemA.transform.position.x + centerRotationA.x,
                m_itemA.transform.position.y + centerRotationA.y,
                m_ZPos);
            m_mainCircle.transform.position = itemPosA;

            var itemPosB = new Vector3(
                m_itemB.transform.position.x + centerRotationB.x,
                m_itemB.transform.position.y + centerRotationB.y,
                m_ZPos);
            m_secondCircle.transform.position = itemPosB;

            m_LineSprite.transform.position = itemPosA;
            // The line starts at A, its renderer width equals the A-to-B distance, and its right
            // axis points at B.
            m_LineSprite.size = new Vector2((itemPosB - itemPosA).magnitude, m_LineSprite.size.y);
            m_LineSprite.transform.right = itemPosB - itemPosA;
        }

        public void DestroyHint()
        {
            Destroy(gameObject);
        }

        public class FactoryHintLineItem : PlaceholderFactory<HintLineItem>
        {
        }
    }
}
