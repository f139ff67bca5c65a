/*
 * Shows an interstitial ad as one step of a sequence. Outside the map scene it releases at once.
 * On the map it turns the raycast blocker on and asks the ad controller to show an interstitial if
 * needed. It releases when that callback runs, whatever result it reports.
 */
using Zenject;
using Assets.Scripts.Core;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.System.Sequences.Advertisement
{
    public class InterstitialSequence : ISequence
    {
        private readonly EventHolder m_eventHolder;
        private ApplicationController m_applicationController;

        public event ISequence.ReleaseHandler Release;

        [Inject]
        public InterstitialSequence(EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
        }

        /// <summary>
        /// Must run before Execute, which reads the current scene from this cached controller.
        /// </summary>
        public void Initialize()
        {
            m_applicationController = ApplicationContainer.Instance.ApplicationController;
        }

        public void Execute()
        {
            if (m_applicationController.CurrentScene != SceneLoaded.Map)
            {
                Release?.Invoke();
                return;
            }

            ShowInterstitial();
        }
        
        private void ShowInterstitial()
        {
            m_eventHolder.OnSetRaycastBlockerActivity(true);
            
            ApplicationContainer.Instance.ADSController.ShowInterstitialIfNeeded((bool result) =>
            {
                Release?.Invoke();
            });
        }
    }
}
