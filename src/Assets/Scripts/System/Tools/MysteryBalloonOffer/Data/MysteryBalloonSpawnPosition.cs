/*
 * Four corner positions, given by color and kept by progress controllers.
 */
namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Data
{
    public enum MysteryBalloonSpawnPosition
    {
        TopLeft, TopRight, BottomLeft, BottomRight
    }
}
