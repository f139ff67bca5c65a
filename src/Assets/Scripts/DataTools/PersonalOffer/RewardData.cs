/*
 * Serializable pair of a personal-offer element type and its count.
 */
using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.DataTools.PersonalOffer
{
    [Serializable]
    public class RewardData
    {
        public PersonalOfferElementType Type;
        /// <summary>
        /// There is no range check, so zero or negative counts are stored as given.
        /// </summary>
        public int Count;

        public RewardData(PersonalOfferElementType type, int count)
        {
            Type = type;
            Count = count;
        }

        public override string ToString()
        {
            return $"{{ Type: {Type}, Count: {Count} }}";
        }
    }
}
