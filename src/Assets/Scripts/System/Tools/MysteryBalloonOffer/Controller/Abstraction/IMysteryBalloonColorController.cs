/*
 * Balloon appearance contract: one call prepares the next color, another returns its sprite
 * payload asynchronously as a UniTask, and a third gives the next spawn position.
 */
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;
using Cysharp.Threading.Tasks;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Abstraction
{
    public interface IMysteryBalloonColorController
    {
        void PrepareNextColor();

        UniTask<BalloonSpritePayload> GetNextBalloonSprite();

        MysteryBalloonSpawnPosition GetNextSpawnPosition();
    }
}
