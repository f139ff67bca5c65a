/*
 * Five balloon colors, stored as current and previous by progress.
 */
namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Data
{
    public enum MysteryBalloonColorType
    {
        Red,
        Yellow,
        Green,
        Purple,
        Blue
    }
}
