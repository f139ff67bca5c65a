/*
 * Window mediator for a club offer: content setup, close and purchase clicks, disposal, a call
 * that closes all tips, and one click handler per benefit tip.
 */
using Assets.Scripts.UI.Window;

namespace UI.Window.OldRoyalClub.Mediator
{
    public interface IOldRoyalClubWindowMediator : IMediator
    {
        void InitializeWindowContent();
        void OnCloseWindowButtonClick();
        void OnPurchaseOfferButtonClick();
        void Dispose();

        /// <summary>
        /// The eleven tip handlers below match, one to one, the eleven tip buttons of the view
        /// model.
        /// </summary>
        void CloseAllTips();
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
