/*
 * Answers advertising calls without showing an ad. IsAdAvailable returns true, an interstitial
 * request reports false to its callback at once, a rewarded-ad request invokes only onFail, and
 * loading, switching and Tick do nothing.
 */
using System;
using Assets.Scripts.System.Application;
using Zenject;

namespace Assets.Scripts.System.Tools.Advertisment
{
    public class ADSController : ITickable
    {
        public bool IsAdAvailable()
        {
            return true;
        }

        public void LoadRewardedAd()
        {
            
        }

        public void ShowInterstitialIfNeeded(Action<bool> onFinish)
        {
            onFinish?.Invoke(false);
        }

        public void SwitchInterstitial(bool value)
        {
            
        }

        public void CheckAndShowRewardedAd(AdPlacementType placement, Action onReward, Action onClose, Action onStart, Action onFail, string bulbNumber = "")
        {
            onFail?.Invoke();
        }

        public void Tick()
        {
            
        }
    }
}
