/*
 * A match-three item that carries a move count and shows it in a TextMeshPro label. It cannot be
 * matched, is cleared by neighbouring matches and by bombs, and never clears its neighbours.
 */
using Assets.Scripts.System.Application;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeItems
{
    public class ItemAddMove : MatchThreeItem
    {
        [SerializeField]
        private TextMeshPro m_addMoveText;

        /// <summary>
        /// Setting AddMoveCount changes only the number and leaves the label untouched, while
        /// SetAddMoveText updates both.
        /// </summary>
        private int m_addMoveCount;

        public int AddMoveCount
        {
            get
            {
                return m_addMoveCount;
            }
            set
            {
                m_addMoveCount = value;
            }
        }
        public TextMeshPro AddMoveText
        {
            get
            {
                return m_addMoveText;
            }
            set
            {
                m_addMoveText = value;
            }
        }
        public override void Initialize(Sprite sprite)
        {
            base.Initialize(sprite);

            IsMatchable = false;
            IsDestroyByNeighbour = true;
            IsDestroyByBomb = true;
            IsCanDestroyNeighbor = false;
        }
        /// <summary>
        /// Stores coef and writes it to the label, so a coef of 5 shows "5". AddMoveText must
        /// already be assigned, either in the inspector or through the property.
        /// </summary>
        public void SetAddMoveText(int coef)
        {
            m_addMoveCount = coef;
            AddMoveText.text = m_addMoveCount.ToString();
        }
    }
}
