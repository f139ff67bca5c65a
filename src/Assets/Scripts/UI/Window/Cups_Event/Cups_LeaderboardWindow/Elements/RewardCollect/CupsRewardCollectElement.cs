/*
 * Wires a reward-collect view to its controller. Initialize builds a RewardCollectController over
 * the serialized view model, sets up the view and subscribes the controller's tap-to-continue
 * handler to the button. TriggerRewardCollect forwards to the controller's animation, and Dispose
 * removes the button listener.
 */
using Assets.Scripts.Core.GameEvents.CupsEvent;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Elements.RewardCollect.Controller;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Elements.RewardCollect.ViewModel;
using UnityEngine;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Elements.RewardCollect
{
    public class CupsRewardCollectElement : MonoBehaviour
    {
        [SerializeField]
        private RewardCollectViewModel m_viewModel;

        private IRewardCollectController m_controller;
        

        /// <summary>
        /// Must run before TriggerRewardCollect or Dispose, since both use m_controller, which
        /// stays null until this runs.
        /// </summary>
        public void Initialize()
        {
            m_controller = new RewardCollectController(m_viewModel);
            m_controller.SetUpView();

            InitializeButton();
        }
        
        public void TriggerRewardCollect(RectTransform elementToAnimate, CupsEventRewardModel currentReward, bool needTextOnShinedReward = true)
        {
            m_controller.StartRewardCollectAnimation(elementToAnimate, currentReward, needTextOnShinedReward);
        }

        public void Dispose()
        {
            DisposeButton();
        }

        private void InitializeButton()
        {
            m_viewModel.TapToContinueButton.onClick.AddListener(m_controller.OnTapToContinueButtonClick);
        }
        
        private void DisposeButton()
        {
            m_viewModel.TapToContinueButton.onClick.RemoveListener(m_controller.OnTapToContinueButtonClick);
        }
    }
}
