/*
 * Keeps an ordered run of Card objects in a doubly linked list, where the first node is the top
 * and the last is the bottom. It lays out their transforms from an anchor and a scale taken from a
 * CardStackDataModel. The constructor fills the list in input order and positions every card once.
 * The push, pop and reorder methods change only the list, so callers must call
 * RecalculatePositions afterwards to move the cards.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using UnityEngine;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.Core.NewLevels
{
    public class CardStack
    {
        private DoublyLinkedList<Card> m_cardsList;

        private Vector3 m_stackPosition;
        private Vector3 m_stackScale;

        private EnumCardStack m_type;
        private CardStackDataModel m_cardStackDataModel;

        public Card Top => m_cardsList.First;
        public Card Bottom => m_cardsList.Last;
        public int Count => m_cardsList.Count;
        /// <summary>
        /// Not read or set anywhere in this class.
        /// </summary>
        public bool IsBusy { get; set; }

        public EnumCardStack GetStackType()
        {
            return m_type;
        }

        /// <summary>
        /// hasBot chooses both the anchor that GetAnchor returns and ExtendedScale over
        /// DefaultScale.
        /// </summary>
        public CardStack(List<Card> cardsList, EnumCardStack type, bool hasBot, CardStackDataModel model)
        {
            m_cardsList = new DoublyLinkedList<Card>();
            foreach (var card in cardsList)
            {
                m_cardsList.AddLast(card);
            }

            m_type = type;
            m_cardStackDataModel = model;

            m_stackPosition = model.GetAnchor(type, hasBot);
            m_stackScale = hasBot ? model.ExtendedScale : model.DefaultScale;

            RecalculatePositions();
        }

        public void PushTop(Card item)
        {
            m_cardsList.AddFirst(item);
        }

        public void PushBottom(Card item)
        {
            m_cardsList.AddLast(item);
        }

        public void PushAtIndex(Card item, int index)
        {
            m_cardsList.Insert(item, index);
        }

        public void SetItemIndex(Card item, int index)
        {
            m_cardsList.SetIndex(item, index);
        }

        /// <summary>
        /// Returns the card that was First; PopBottom does the same with Last.
        /// </summary>
        public Card PopTop()
        {
            var card = m_cardsList.First;
            m_cardsList.Remove(card);
            return card;
        }

        public Card PopBottom()
        {
            var card = m_cardsList.Last;
            m_cardsList.Remove(card);
            return card;
        }

        public List<Card> ToList()
        {
            return m_cardsList.ToList();
        }

        public void Destroy()
        {
            // Works on a copy, so destroying the game objects in reverse order leaves m_cardsList
            // still holding the same references.
            List<Card> list = m_cardsList.ToList();
            for (int i = list.Count - 1; i >= 0; i--)
            {
                GameObject.Destroy(list[i].gameObject);
                list.Remove(list[i]);
            }
        }

        public void RecalculatePositions()
        {
            int index = 0;
            foreach (var card in m_cardsList)
            {
                var cardTransform = card.transform;
                // The offset grows toward the top. With 3 cards the top card (index 0) gets
                // StackShift × 3 × CARD_THICKNESS and the bottom card gets StackShift × 1 ×
                // CARD_THICKNESS, so no card sits exactly on the anchor.
                cardTransform.localPosition = m_stackPosition +
                                            m_cardStackDataModel.StackShift * (m_cardsList.Count - index) *
                                                Singleton<System.Application.ApplicationContainer>.Instance.GlobalConst.CARD_THICKNESS;
                cardTransform.localScale = m_stackScale;
                index++;
            }
        }
    }
}
