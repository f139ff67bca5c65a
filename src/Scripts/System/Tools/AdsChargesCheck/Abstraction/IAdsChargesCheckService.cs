/*
 * Ads charges check service: three callback registrations for valid, refresh and close outcomes, a
 * request handler, and Dispose.
 */
using System;

namespace Scripts.System.Tools.AdsChargesCheck.Abstraction
{
    public interface IAdsChargesCheckService
    {
        void SubscribeOnValidRequest(Action action);
        void SubscribeOnRefreshRequest(Action action);
        void SubscribeOnCloseRequest(Action action);

        void HandleAdsChargesRequest();
        void Dispose();
    }
}
