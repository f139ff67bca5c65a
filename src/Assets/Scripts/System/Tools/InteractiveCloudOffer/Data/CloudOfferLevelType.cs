/*
 * Three level kinds, each used as a key for cloud offer tier data.
 */
namespace Assets.Scripts.System.Tools.InteractiveCloudOffer.Data
{
    public enum CloudOfferLevelType
    {
        CommercialLevel,
        NonCommercialLevel,
        OneShot
    }
}
