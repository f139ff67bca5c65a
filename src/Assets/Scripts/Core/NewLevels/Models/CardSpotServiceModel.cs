/*
 * Holds the card-spot mode's state: the upper card, a state value, bot-match and freeze flags, and
 * a temporary card used by the tutorial.
 */
using Assets.Scripts.Core.NewLevels.Items;

namespace Assets.Scripts.Core.NewLevels.Models
{
    public class CardSpotServiceModel
    {
        private Card m_upcard;
        private State m_currentState = State.NOP;

        private Card m_tempTutorialCard;

        public bool IsBotMatch { get; set; }
        public bool IsFreez { get; set; }

        public State CurrentState { get { return m_currentState; } set { m_currentState=value; } }
        public Card UpCard => m_upcard;

        /// <summary>
        /// The upper card is changed only through this method; UpCard is read-only.
        /// </summary>
        public void SetUpCurd (Card card) { m_upcard = card; }

        /// <summary>
        /// TempRightCart reads and writes m_tempTutorialCard.
        /// </summary>
        public Card TempRightCart { get => m_tempTutorialCard; set => m_tempTutorialCard = value; }

        public enum State {NOP,Start,Wait,Free,Match,ScipCard}

    }

}
