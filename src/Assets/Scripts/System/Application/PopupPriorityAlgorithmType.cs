/*
 * Popup priority algorithm choice, split by initial, not paying and paying.
 */
namespace Assets.Scripts.System.Application
{
    public enum PopupPriorityAlgorithmType
    {
        None = 0,
        Initial = 1,
        NotPaying = 2,
        Paying = 3
    }
}
