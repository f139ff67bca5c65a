/*
 * Runs the addressable-problems window while content is being updated. It picks the view data
 * matching the current problem type, lays out and localizes the text, sets the decorations, hides
 * the retry and confirm buttons in favour of a progress bar, and closes the window itself. Closing
 * waits for two signals, the download-complete event and a DOTween timer set to a minimum display
 * time, which may arrive in either order. A download failure closes the window at once. SetModel
 * must run before SetUpWindowContent, and DisposeButtons removes the download subscriptions that
 * InitializeButtons adds.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.RuntimeData;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.ViewModel;
using DG.Tweening;
using I2.Loc;

namespace Assets.Scripts.UI.Window.AdressableProblemsWindow.Mediator
{
    public class AddressableUpdatingMediator : IAddressableProblemsMediator
    {
        private readonly IAddressableProblemsRuntimeData m_runtimeData;
        private IAddressableProblemsViewModel m_viewModel;

        private WindowViewData.AddressableWindowViewData m_currentData;

        private EventHolder m_eventHolder;
        private GlobalConst m_globalConst;

        /// <summary>
        /// Both flags start false and are only ever set to true, so whichever of DownloadComplete
        /// and TimerComplete runs second performs the close.
        /// </summary>
        private bool m_downloadComplete;
        private bool m_timerComplete;

        public AddressableUpdatingMediator(
            IAddressableProblemsRuntimeData runtimeData, 
            EventHolder eventHolder,
            GlobalConst globalConst)
        {
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
        }
        
        public void SetModel(IViewModel viewModel)
        {
            // The as-cast leaves m_viewModel null if another view model type is passed in, and
            // every later method dereferences it.
            m_viewModel = viewModel as IAddressableProblemsViewModel;
        }

        public void SetUpWindowContent()
        {
            // Find returns the first entry whose ProblemType matches, so any later entries with
            // the same type are ignored.
            m_currentData = m_viewModel.WindowContentData.Find(it => it.ProblemType == m_runtimeData.ProblemType);

            SetUpBodyText();
            SetUpLocalization();
            SetUpDecorations();
            SetUpControlButtons();
            StartTimer();
        }

        /// <summary>
        /// Subscribes only to the download completion, failure and progress events. This window has
        /// no active buttons while it is updating.
        /// </summary>
        public void InitializeButtons()
        {
            m_eventHolder.OnSetDownloadCompleteEvent += DownloadComplete;
            m_eventHolder.OnSetDownloadFailedEvent += DownloadFailed;
            m_eventHolder.OnSetDownloadPercentageUpdateEvent += UpdateProgressbar;
        }

        public void DisposeButtons()
        {
            m_eventHolder.OnSetDownloadCompleteEvent -= DownloadComplete;
            m_eventHolder.OnSetDownloadFailedEvent -= DownloadFailed;
            m_eventHolder.OnSetDownloadPercentageUpdateEvent -= UpdateProgressbar;
        }

        private void SetUpBodyText()
        {
            // The body rect copies both its position and its size from one of two template rects
            // in the view, so the layout is driven entirely by those templates.
            if (m_currentData.IsBigBodyText)
            {
                m_viewModel.BodyTextRectTransform.anchoredPosition = m_viewModel.BigBodyTextExample.anchoredPosition;
                m_viewModel.BodyTextRectTransform.sizeDelta = m_viewModel.BigBodyTextExample.sizeDelta;
            }
            else
            {
                m_viewModel.BodyTextRectTransform.anchoredPosition = m_viewModel.SmallBodyTextExample.anchoredPosition;
                m_viewModel.BodyTextRectTransform.sizeDelta = m_viewModel.SmallBodyTextExample.sizeDelta;
            }
        }

        private void SetUpLocalization()
        {
            m_viewModel.HeaderText.text = LocalizationManager.GetTranslation(m_currentData.HeaderLocalizationKey);
            m_viewModel.BodyText.text = LocalizationManager.GetTranslation(m_currentData.BodyLocalizationKey);
        }

        private void SetUpDecorations()
        {
            m_viewModel.BodyDecorationImage.sprite = m_currentData.BodyDecorImageSprite;

            if (m_currentData.HasDifferentHeaderImage)
            {
                m_viewModel.HeaderImage.gameObject.SetActive(true);
                m_viewModel.HeaderImage.sprite = m_currentData.HeaderImageSprite;
            }
            else
            {
                m_viewModel.HeaderImage.gameObject.SetActive(false);
            }
            
            m_viewModel.ShortSpiderImage.gameObject.SetActive(m_currentData.HasShortSpider);
            m_viewModel.LongSpiderImage.gameObject.SetActive(m_currentData.HasLongSpider);
        }

        private void SetUpControlButtons()
        {
            m_viewModel.RetryButton.gameObject.SetActive(false);
            m_viewModel.ConfirmButton.gameObject.SetActive(false);
            m_viewModel.LoadingProgressBar.gameObject.SetActive(true);
        }

        private void DownloadFailed()
        {
            // A failure neither waits for the minimum time nor sets m_downloadComplete, so the
            // window closes immediately.
            FinishAndClose();
        }
        
        private void DownloadComplete()
        {
            m_downloadComplete = true;

            // Example: with a minimum time of 2 s, a download that finishes at 0.5 s closes the
            // window at 2 s, and one that finishes at 5 s closes it at 5 s.
            if (m_timerComplete) 
                FinishAndClose();
        }
        
        private void TimerComplete()
        {
            m_timerComplete = true;

            if (m_downloadComplete) 
                FinishAndClose();
        }

        private void FinishAndClose()
        {
            // The runtime data's close callback runs before the close request is raised, and it is
            // skipped when it is null.
            m_runtimeData.OnCloseAction?.Invoke();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        private void UpdateProgressbar(float percent)
        {
            // Image.fillAmount is clamped to the range 0 to 1, so the event value acts as a
            // fraction: 0.25 fills a quarter of the bar, and 50 would show a full bar.
            m_viewModel.ProgressBarFill.fillAmount = percent;
        }

        private void StartTimer()
        {
            // The sequence plays automatically and is not stored, so it cannot be cancelled from
            // here. TimerComplete runs once the interval ends.
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(m_globalConst.ADDRESSABLE_UPDATE_WINDOW_MINIMUM_TIME);
            sequence.AppendCallback(TimerComplete);
        }
    }
}
