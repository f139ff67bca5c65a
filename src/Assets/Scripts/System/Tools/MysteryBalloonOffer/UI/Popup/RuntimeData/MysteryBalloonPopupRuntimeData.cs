/*
 * A shared mutable slot: the handler fills it before each show, and the popup mediator reads it
 * when it initializes to get the sprites, path speed and spawn anchor.
 */
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;
using Assets.Scripts.UI.Window;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.RuntimeData
{
    public sealed class MysteryBalloonPopupRuntimeData : IMysteryBalloonPopupRuntimeData
    {
        public BalloonSpritePayload BalloonSpritePayload { get; set; }
        public float BalloonSpeed { get; set; }
        public MysteryBalloonSpawnPosition NextSpawnPosition { get; set; }
    }
}
