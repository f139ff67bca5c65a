using System;

namespace Assets.Scripts.DataTools.PersonalOffer
{
    /// <summary>
    /// Price and discount (in percent) of a personal offer. Two prices are equal when their
    /// discounts match and their prices differ by less than 0.01, so a price built again from the
    /// same product finds its preset.
    /// </summary>
    [Serializable]
    public class PriceData
    {
        public float Price;
        public int Discount;

        public PriceData()
        {
        }

        public PriceData(float price, int discount)
        {
            Price = price;
            Discount = discount;
        }

        public override bool Equals(object obj)
        {
            return obj is PriceData other && Discount == other.Discount && Math.Abs(Price - other.Price) < 0.01f;
        }

        public override int GetHashCode()
        {
            return Discount;
        }

        public static bool operator ==(PriceData a, PriceData b)
        {
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        }

        public static bool operator !=(PriceData a, PriceData b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return $"{{ Price: {Price}, Discount: {Discount} }}";
        }
    }
}
