/*
 * Names each tip the royal club window shows, matching its sixteen tip buttons and sixteen tip
 * click handlers. Values are implicit, 0 for FreeSafeTip up to 15 for
 * PurchaseSubscriptionCrownLabelTip, so reordering changes them.
 */
namespace Assets.Scripts.UI.Window.RoyalClub.Data
{
    public enum RoyalClubTipType
    {
        FreeSafeTip,
        FreeStartTip,
        FreeFreezeAndHintTip,
        FreeSpinTip,
        RoyalFrameTip,
        MoreLootTip,
        CloudOffersTip,
        AdFreeTip,
        FreeEnergyTip,
        FreeBoostersTip,
        FreeCrystalsTip,
        PurchaseFirstCrownLabelTip,
        EnergyPoolTip,
        RoyalClubMainTip,
        PurchaseSecondCrownLabelTip,
        PurchaseSubscriptionCrownLabelTip
    }
}
