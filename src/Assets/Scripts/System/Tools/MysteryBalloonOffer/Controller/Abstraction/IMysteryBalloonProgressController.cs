/*
 * Contract for balloon progress state, with initialize, save, reset and dispose steps. It also
 * holds a completed-offer counter, which callers can only increase or read. Matched setter and
 * getter pairs cover the previous reward, the current and previous balloon colors, and the
 * previous spawn position.
 */
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Abstraction
{
    public interface IMysteryBalloonProgressController
    {
        void Initialize();
        void Dispose();
        void SaveProgress();
        void ResetProgress();

        void IncreaseCompletedOffersCount();
        int GetCompletedOffersCount();

        void SetNewPreviousRewards(MysteryBalloonRewardData reward);
        MysteryBalloonRewardData GetPreviousReward();

        void SetCurrentBalloonColor(MysteryBalloonColorType balloonColorType);
        MysteryBalloonColorType GetCurrentBalloonColor();

        void SetPreviousBalloonColor(MysteryBalloonColorType balloonColorType);
        MysteryBalloonColorType GetPreviousBalloonColor();

        void SetPreviousBalloonSpawnPosition(MysteryBalloonSpawnPosition balloonSpawnPosition);
        MysteryBalloonSpawnPosition GetPreviousBalloonSpawnPosition();
    }
}
