/*
 * Exposes the royal club purchased window: a tap-to-continue controller and button, a king image,
 * a RewardedCrownCount text and RewardedUnlimImage that line up with the runtime data's crown
 * count and IsUnlimReward flag, and enjoy-reward and welcome text objects.
 */
namespace Assets.Scripts.UI.Window.RoyalClubPurchased.ViewModel
{
    using Scripts.System.Tools.TapToContinueAnimator;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public interface IRoyalClubPurchasedViewModel : IViewModel
    {
        TapToContinueAnimatorController TapToController { get; }
        Button TapToButton { get; }
        GameObject KingImageObject { get; }
        TextMeshProUGUI RewardedCrownCount { get; }
        GameObject RewardedUnlimImage { get; }
        GameObject EnjoyRewardTextObject { get; }
        GameObject WelcomeTextObject { get; }
    }
}
