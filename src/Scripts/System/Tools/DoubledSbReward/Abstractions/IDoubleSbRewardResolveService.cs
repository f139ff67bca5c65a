/*
 * Resolves double reward requests by applying, discarding or clearing them; all three calls are
 * parameterless.
 */
namespace Scripts.System.Tools.DoubledSbReward.Abstractions
{
    public interface IDoubleSbRewardResolveService
    {
        void RequestApplyDoubleReward();

        void RequestDiscardDoubleReward();

        void ClearRequests();
    }
}
