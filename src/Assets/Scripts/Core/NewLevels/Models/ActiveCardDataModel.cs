/*
 * Tracks the active memory cards and a turned-card count that can never go below zero.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Items;
// ReSharper disable IdentifierTypo
namespace Assets.Scripts.Core.NewLevels.Models
{
    public class ActiveCardDataModel
    {
        public List<MemoriesCard> ActiveCards { get; set; }
        private int m_turnedCards;
        public int TurnedCards
        {
            get
            {
                return m_turnedCards;
            }
            // The value is stored first and then clamped, so setting -1, as a decrement from 0
            // would, leaves 0.
            set
            {
                m_turnedCards = value;
                if (m_turnedCards < 0)
                {
                    m_turnedCards = 0;
                }
            }
        }

        public ActiveCardDataModel()
        {
            // Starts with an empty list, so callers can add cards without a null check.
            ActiveCards = new List<MemoriesCard>();
        }
    }
}
