/*
 * A level item with a second sprite (B) on m_falseTexture, which gets its own polygon collider.
 * TransformInstnce switches between A and B by alpha and by enabling one collider at a time. It
 * negates the ID when moving to B and forces the ID positive when moving back. SetSpriteB must run
 * before IsCanTransform becomes true.
 */
using Assets.Scripts.Core.NewLevels.Items;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.Items
{
    public class LevelItemTransform : LevelItem
    {
        [SerializeField] private SpriteRenderer m_falseTexture;

        private bool m_isCanTransform = false;
        public bool IsCanTransform => m_isCanTransform;

        private PolygonCollider2D m_polygonCollider2D_B;

        public void SetSpriteB(Sprite sprite)
        {
            m_falseTexture.sprite = sprite;
            // A PolygonCollider2D added next to a SpriteRenderer takes its outline from that
            // sprite.
            m_polygonCollider2D_B = m_falseTexture.gameObject.AddComponent<PolygonCollider2D>();
            m_isCanTransform = true;
        }

        public void TransformAtoB(Vector4 colorA ,Vector4 colorB)
        {
            // Forces a positive ID. For example, -4 becomes 4 and 4 stays 4.
            if (ID < 0)
                SetID(ID * -1);

            m_spriteRender.color = colorA;
            m_falseTexture.color = colorB;
        }

        public Vector4 GetColorA()
        {
            return m_spriteRender.color;
        }

        public Vector4 GetColorB()
        {
            return m_falseTexture.color;
        }

        override public void ActiveColider(bool flag)
        {
            base.ActiveColider(flag);
            if (m_polygonCollider2D_B != null)
                m_polygonCollider2D_B.enabled = flag;
        }

        /// <summary>
        /// true shows B and enables only B's collider, then negates the ID unconditionally: 4
        /// becomes -4, and -4 would become 4. false shows A, enables only A's collider and leaves
        /// the ID positive.
        /// </summary>
        public void TransformInstnce(bool AtoB = false)
        {
            if (AtoB)
            {
                m_spriteRender.color = new Color(m_spriteRender.color.r, m_spriteRender.color.g,m_spriteRender.color.b,0);
                m_falseTexture.color = new Color(m_falseTexture.color.r, m_falseTexture.color.g, m_falseTexture.color.b, 1);
                m_collider.enabled = false;
                SetID(ID * -1);
                if (m_polygonCollider2D_B != null)
                    m_polygonCollider2D_B.enabled = true;
            }
            else
            {
                m_spriteRender.color = new Color(m_spriteRender.color.r, m_spriteRender.color.g, m_spriteRender.color.b, 1);
                m_falseTexture.color = new Color(m_falseTexture.color.r, m_falseTexture.color.g, m_falseTexture.color.b, 0);
                m_collider.enabled = true;
                if (ID < 0)
                    SetID(ID * -1);

                if (m_polygonCollider2D_B != null)
                    m_polygonCollider2D_B.enabled = false;
            }
        }

        public class FactoryItemTransform : PlaceholderFactory<LevelItemTransform>
        {
        }
    }
}
