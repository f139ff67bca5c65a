using System;

namespace Assets.Scripts.DataTools.PersonalOffer
{
    /// <summary>
    /// One purchase made by the player: when it was made and what it cost.
    /// </summary>
    [Serializable]
    public class PurchaseHistoryElement
    {
        public DateTime DateTime;
        public float Price;

        public override string ToString()
        {
            return $"{{ DateTime: {DateTime}, Price: {Price} }}";
        }
    }
}
