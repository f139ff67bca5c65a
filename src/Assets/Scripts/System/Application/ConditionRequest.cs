/*
 * Queries a condition handler can answer; its single case is implicitly 0.
 */
namespace Assets.Scripts.System.Application
{
    public enum ConditionRequest
    {
        IsEnergyPopupAvailable
    }
}
