/*
 * Gates a rewarded-ad action on whether an ad is available. Callers register valid, refresh and
 * close callbacks. HandleAdsChargesRequest then either fires the valid callbacks at once or starts
 * loading a rewarded ad and raises the no-ads popup event. The popup's refresh and close buttons
 * come back through HandleRefreshRequest and HandleCloseRequest. Every subscribe pushes its own
 * unsubscribe onto a shared stack, and Dispose runs them after a valid request or a close, so
 * callbacks last for one request.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Advertisment;
using Scripts.System.Tools.AdsChargesCheck.Abstraction;
using Scripts.System.Tools.MemoryUtils.Disposables;

namespace Scripts.System.Tools.AdsChargesCheck.Implementation
{
    public sealed class AdsChargesCheckService : IAdsChargesCheckService, IAdsChargesCheckUIService
    {
        private readonly EventHolder m_eventHolder;
        private readonly ADSController m_adsController;

        /// <summary>
        /// Holds one unsubscribe per subscribe call; subscribing the same action twice adds two
        /// entries, and both are undone.
        /// </summary>
        private readonly Stack<IDisposable> _disposables = new();
        
        /// <summary>
        /// Each event starts with an empty handler that is never pushed to the stack, so it stays
        /// after Dispose and the events are never null.
        /// </summary>
        private event Action m_onRequestValidAction = () => { };
        private event Action m_onRequestRefreshAction = () => { };
        private event Action m_onRequestCloseAction = () => { };

        
        public AdsChargesCheckService(EventHolder eventHolder, ADSController adsController)
        {
            m_eventHolder = eventHolder;
            m_adsController = adsController;
        }
        
        public void SubscribeOnValidRequest(Action action)
        {
            m_onRequestValidAction += action;
            
            _disposables.Push(new Disposable(() => m_onRequestValidAction -= action));
        }

        public void SubscribeOnRefreshRequest(Action action)
        {
            m_onRequestRefreshAction += action;
            
            _disposables.Push(new Disposable(() => m_onRequestRefreshAction -= action));
        }

        public void SubscribeOnCloseRequest(Action action)
        {
            m_onRequestCloseAction += action;
            
            _disposables.Push(new Disposable(() => m_onRequestCloseAction -= action));
        }

        public void HandleAdsChargesRequest()
        {
            bool isAdsAvailable = m_adsController.IsAdAvailable();
            if (isAdsAvailable)
            {
                // The valid callbacks run before Dispose, so they fire once and all three callback
                // sets are then cleared.
                m_onRequestValidAction?.Invoke();
                Dispose();
                return;
            }
            
            m_adsController.LoadRewardedAd();
            ShowNoAdsWindow();
        }

        public void HandleRefreshRequest()
        {
            // Refresh does not dispose, so the registered callbacks survive for a retried request.
            m_onRequestRefreshAction?.Invoke();
        }

        public void HandleCloseRequest()
        {
            m_onRequestCloseAction?.Invoke();
            Dispose();
        }

        public void Dispose()
        {
            // The stack is emptied afterwards, so a later Dispose does not run the same unsubscribes
            // again on handlers already removed.
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
            _disposables.Clear();
        }

        private void ShowNoAdsWindow()
        {
            m_eventHolder.OnShowNoAdsPopup();
        }
    }
}
