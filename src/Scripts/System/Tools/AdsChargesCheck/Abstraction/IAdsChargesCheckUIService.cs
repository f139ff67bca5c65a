/*
 * UI-side contract with parameterless refresh and close request handlers.
 */
namespace Scripts.System.Tools.AdsChargesCheck.Abstraction
{
    public interface IAdsChargesCheckUIService
    {
        void HandleRefreshRequest();
        void HandleCloseRequest();
    }
}
