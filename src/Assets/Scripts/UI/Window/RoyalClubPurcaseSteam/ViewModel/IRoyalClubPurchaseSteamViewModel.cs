/*
 * Gives the Steam royal club purchase window a crystal reward text and a tap-to-continue animator
 * controller.
 */
namespace Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.ViewModel
{
    using TMPro;
    using Assets.Scripts.System.Tools.TapToContinueAnimator;

    public interface IRoyalClubPurchaseSteamViewModel : IViewModel
    {
        TextMeshProUGUI CrystalRewardText { get; }
        TapToContinueAnimatorController TapToContinueAnimator { get; }
    }
}
