/*
 * Gift box styles: regular, green or blue, regular being default.
 */
namespace Assets.Scripts.System.Application
{
    public enum RewardGiftType
    {
        GiftRegular = 0,
        GiftGreen = 1,
        GiftBlue = 2
    }
}
