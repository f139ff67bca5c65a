/*
 * Three balloon states; InActive is value zero, the enum default.
 */
namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Data
{
    public enum MysteryBalloonStatus
    {
        InActive,
        Active,
        Recharging
    }
}
