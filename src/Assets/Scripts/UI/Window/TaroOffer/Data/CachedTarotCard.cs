/*
 * Pairs a tarot card index with its UI element and tracks whether it is the current card and
 * whether it has been used.
 */
using Assets.Scripts.UI.Elements.TaroOffer;

namespace Assets.Scripts.UI.Window.TaroOffer.Data
{
    public class CachedTarotCard
    {
        public int CardIndex { get; }
        public TaroCardElement Element { get; }
        public bool IsCurrentCard { get; private set; }
        public bool IsCardUsed { get; private set; }

        public CachedTarotCard(int cardIndex, TaroCardElement element)
        {
            CardIndex = cardIndex;
            Element = element;
            IsCurrentCard = false;
            IsCardUsed = false;
        }

        public void ChangeCardCurrentState(bool isCurrent)
        {
            IsCurrentCard = isCurrent;
        }


        /// <summary>
        /// No method resets this flag, so a used card stays used for the object's lifetime.
        /// </summary>
        public void SetCardAsUsed()
        {
            IsCardUsed = true;
        }
    }
}
