/*
 * Read-only data handed to the balloon popup: the balloon speed, the sprite payload to draw, and
 * the position where the next balloon spawns.
 */
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;
using Assets.Scripts.UI.Window;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.RuntimeData
{
    public interface IMysteryBalloonPopupRuntimeData : IDataModel
    {
        float BalloonSpeed { get; }
        BalloonSpritePayload BalloonSpritePayload { get; }
        MysteryBalloonSpawnPosition NextSpawnPosition { get; }
    }
}
