/*
 * Wraps a Royal Club animated element as a Unity component that builds its controller by hand and
 * forwards calls to it. Construct creates a Spine animation service on the view model's animator
 * and a cancellation source, then passes both to the controller along with the club controller
 * from the application container. Initialize and OnButtonClicked delegate to that controller, so
 * Construct must run first. Destroying the object cancels and disposes the shared token source.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.SpineTools;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Triggers;
using UI.Spine_Elements.AnimatedRoyalElement.Controller;
using UI.Spine_Elements.AnimatedRoyalElement.ViewModel;
using UnityEngine;

namespace UI.Spine_Elements.AnimatedRoyalElement
{
    public class AnimatedRoyalElement : MonoBehaviour
    {
        [SerializeField] private AnimatedRoyalElementViewModel m_viewModel;

        private IAnimatedRoyalElementController m_controller;
        private System.Threading.CancellationTokenSource m_cancellationTokenSource;

        public void Construct()
        {
            IRoyalClubController royalClubController = ApplicationContainer.Instance.RoyalClubController;
            UISpineAnimationService spineAnimationService = new UISpineAnimationService(m_viewModel.Animator);
            m_cancellationTokenSource = new System.Threading.CancellationTokenSource();
            m_controller = new AnimatedRoyalElementController(m_viewModel, spineAnimationService, royalClubController, m_cancellationTokenSource);
        }
        
        public void Initialize(int validChargesCount)
        {
            m_controller.Initialize(validChargesCount);
        }
        
        public async UniTask OnButtonClicked()
        {
            await m_controller.OnButtonClicked();
        }

        private void OnDestroy()
        {
            // The null-conditional calls cover an object destroyed before Construct ran, when no
            // token source exists yet.
            m_cancellationTokenSource?.Cancel();
            m_cancellationTokenSource?.Dispose();
        }
    }
}
