using Assets.Scripts.Core.GameEvents.CupsEvent;
using UnityEngine;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Elements.RewardCollect.Controller
{
    /// <summary>
    /// Interface defining the contract for the reward collect controller.
    /// </summary>
    public interface IRewardCollectController
    {
        /// <summary>
        /// Defines the setup logic to control the RewardCollectElement.
        /// </summary>
        void SetUpView();

        /// <summary>
        /// Defines the logic for the animation to play on the windows
        /// and the RewardCollectElement's objects.
        /// </summary>
        /// <param name="elementToAnimate">
        /// The element, on the opened window, to take the animation to.
        /// 'AnimationEndElement' in Cups_LeaderboardWindow's view.
        /// </param>
        /// <param name="currentReward">
        /// The reward to collect.
        /// </param>
        /// <param name="needTextOnShinedReward">
        /// Specifier to turn on the 'Reward Text' when the reward object's shine effect plays
        /// during the animation.
        /// </param>
        void StartRewardCollectAnimation(RectTransform elementToAnimate, CupsEventRewardModel currentReward, bool needTextOnShinedReward);

        /// <summary>
        /// Defines the logic to control the clicks on the 'TTC' button.
        /// </summary>
        void OnTapToContinueButtonClick();
    }
}
