/*
 * Balloon offer kinds; None is value zero, the enum default.
 */
namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Data
{
    public enum MysteryBalloonType
    {
        None, 
        StarBuildingBalloon,
        PuzzleBalloon
    }
}
