/*
 * Names each place in the game that can request an ad, as explicitly numbered cases running
 * contiguously from None upward.
 */
namespace Assets.Scripts.System.Application
{
    public enum AdPlacementType
    {
        /// <summary>
        /// None is 0, so an unset field of this type reads as None; the other cases take 1–23
        /// without gaps.
        /// </summary>
        None = 0,
        WheelOfFortune = 1,

        BulbPopup = 2,
        CloudExtraCrystals = 3,
        CloudExtraStar = 4,
        LevelPreviewBoosterHint = 5,
        LevelPreviewBoosterLineHint = 6,
        LevelLose_1 = 7,
        LevelLose_2 = 8,
        LevelLoseExtraBooster = 9,
        InLevelBoostLanding = 10,
        PreLevelBoostLanding = 11,
        PopupEnergy = 12,
        PopupCrystals = 13,
        ShopCrystals = 14,
        ShopEnergy = 15,
        Interstitial = 16,
        BalloonOfferPuzzle = 17,
        BalloonOfferStarbuilding = 18,
        WaterFallPopup = 19,
        TaroPopup = 20,
        StarterPack = 21,
        DoubledSbReward = 22,
        SnakeOffer = 23,
    }
}
