namespace Assets.Scripts.UI.Window.FirstPurchaseOffer.Data
{
    /// <summary>
    /// Represents the show type of the First Purchase Offer window.
    /// </summary>
    public enum FirstPurchaseOfferShowType
    {
        /// <summary>
        /// One ticket type alone, or both with DoubleTicket.
        /// </summary>
        SingleBoosterTicket,
        SingleCrystalTicket,
        /// <summary>
        /// Shows both offer elements in the left and right positions.
        /// </summary>
        DoubleTicket
    }
}
