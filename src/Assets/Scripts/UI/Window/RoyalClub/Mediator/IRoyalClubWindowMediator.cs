/*
 * Declares the royal club window mediator: content setup, closing, purchase handlers for the
 * first, second and subscription offers, and Dispose.
 */
namespace Assets.Scripts.UI.Window.RoyalClub.Mediator
{
    public interface IRoyalClubWindowMediator : IMediator
    {
        void InitializeWindowContent();
        void OnCloseWindowButtonClick();

        void OnPurchaseFirstOfferButtonClick();
        void OnPurchaseSecondOfferButtonClick();
        void OnPurchaseSubscriptionOfferButtonClick();
        void Dispose();

        /// <summary>
        /// CloseAllTips sits beside sixteen click handlers, one for each RoyalClubTipType value, so
        /// a new tip type needs a handler here as well.
        /// </summary>
        void CloseAllTips();
        void OnRoyalClubMainTipClick();
        void OnEnergyPoolTipClick();
        void OnPurchaseFirstCrownLabelTipClick();
        void OnPurchaseSecondCrownLabelTipClick();
        void OnPurchaseSubscriptionCrownLabelTipClick();
        void OnFreeCrystalsTipClick();
        void OnFreeBoostersTipClick();
        void OnFreeEnergyTipClick();
        void OnAdFreeTipClick();
        void OnCloudOffersTipClick();
        void OnMoreLootTipClick();
        void OnRoyalFrameTipClick();
        void OnFreeSpinTipClick();
        void OnFreeFreezeAndHintTipClick();
        void OnFreeStartTipClick();
        void OnFreeSafeTipClick();
    }
}
