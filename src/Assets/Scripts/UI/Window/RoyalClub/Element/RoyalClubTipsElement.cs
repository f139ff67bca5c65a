/*
 * Shows a localized tip panel for a set time. Initialize formats the localized text once. ShowTip
 * activates the content and starts a real-time timer that hides it again, and Dispose cancels any
 * pending timer through the element's token source.
 */
namespace Assets.Scripts.UI.Window.RoyalClub.Element
{
    using global::System;
    using global::System.Threading;
    using Assets.Scripts.UI.Window.RoyalClub.Data;
    using Cysharp.Threading.Tasks;
    using I2.Loc;
    using TMPro;
    using UnityEngine;

    public sealed class RoyalClubTipsElement : MonoBehaviour
    {
        [SerializeField] private RoyalClubTipType m_tipType;
        [SerializeField] private string m_localizationKey;
        [SerializeField] private TextMeshProUGUI m_tipText;
        [SerializeField] private GameObject m_tipContent;

        private readonly CancellationTokenSource m_cts = new CancellationTokenSource();

        public RoyalClubTipType TipType => m_tipType;

        public void Initialize(params object[] tipTextParameters)
        {
            LocalizeTip(tipTextParameters);
        }

        public void ShowTip(float showDuration)
        {
            m_tipContent.SetActive(true);
            StartTipLifetime(showDuration).Forget();
        }

        public void DisableTip()
        {
            m_tipContent.SetActive(false);
        }

        /// <summary>
        /// ignoreTimeScale is true, so the delay counts real seconds even when Time.timeScale is 0.
        /// Cancelling m_cts ends the wait before the hide line runs.
        /// </summary>
        private async UniTask StartTipLifetime(float showDuration)
        {
            await UniTask.Delay(TimeSpan.FromSeconds(showDuration), true, PlayerLoopTiming.Update, m_cts.Token);
            m_tipContent.SetActive(false);
        }

        public void Dispose()
        {
            m_cts.Cancel();
            m_cts.Dispose();
        }

        private void LocalizeTip(params object[] tipTextParameters)
        {
            // The translation is used as a format template, so a tip whose text holds {0} receives
            // the first parameter; for example, 25 becomes "25". A placeholder index with no
            // matching parameter makes string.Format throw FormatException.
            var resultString = string.Format(LocalizationManager.GetTranslation(m_localizationKey), tipTextParameters);
            m_tipText.text = resultString;
        }
    }
}
