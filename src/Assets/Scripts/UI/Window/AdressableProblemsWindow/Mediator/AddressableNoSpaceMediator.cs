/*
 * Shows an addressable-problem window for the current problem type and offers a retry button
 * instead of confirm. SetModel must come first, as the other methods use the stored view model,
 * which is null if the passed model is of another type. SetUpWindowContent selects the matching
 * content entry and then applies layout, localized texts and decorations, and turns retry on while
 * hiding confirm and the progress bar. InitializeButtons and DisposeButtons subscribe and
 * unsubscribe the retry handler, which runs the retry callback and then closes the window.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.RuntimeData;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.ViewModel;
using Assets.Scripts.System.Tools;
using I2.Loc;
using UnityEngine.UI;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.WindowViewData;

namespace Assets.Scripts.UI.Window.AdressableProblemsWindow.Mediator
{
    public class AddressableNoSpaceMediator : IAddressableProblemsMediator
    {
        #region Fields

        /// <summary>
        /// Holds the problem type used for the content lookup and the retry callback run on click.
        /// </summary>
        private readonly IAddressableProblemsRuntimeData m_runtimeData;

        private readonly EventHolder m_eventHolder;

        private IAddressableProblemsViewModel m_viewModel;

        /// <summary>
        /// Content entry picked for this problem type and read by every SetUp step.
        /// </summary>
        private AddressableWindowViewData m_currentData;

        #endregion

        #region Constructor

        public AddressableNoSpaceMediator(
            IAddressableProblemsRuntimeData runtimeData,
            EventHolder eventHolder)
        {
            m_runtimeData = runtimeData;

            m_eventHolder = eventHolder;
        }
        #endregion

        #region IAddressableProblemsMediator Interface Methods

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IAddressableProblemsViewModel;
        }

        public void SetUpWindowContent()
        {
            // Takes the first entry with a matching ProblemType; Find returns null if none
            // matches, so the list must contain one.
            m_currentData = m_viewModel.WindowContentData.Find(it => it.ProblemType == m_runtimeData.ProblemType);

            SetUpBodyText();

            SetUpLocalization();

            SetUpDecorations();

            SetUpControlButtons();
        }
        public void InitializeButtons()
        {
            // Only the retry button gets a listener here; confirm is hidden in
            // SetUpControlButtons.
            m_viewModel.RetryButton.onClick.AddListener(OnRetryButtonClick);
        }
        public void DisposeButtons()
        {
            m_viewModel.RetryButton.onClick.RemoveListener(OnRetryButtonClick);
        }

        #endregion

        #region Control Buttons Listener

        private void OnRetryButtonClick()
        {
            // The retry callback may be unset; it is invoked before the close request, so it runs
            // while the window is still open.
            m_runtimeData.OnRetryAction?.Invoke();

            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }
        #endregion

        #region Inner Logic

        private void SetUpBodyText()
        {
            // Chooses which template rect the body text copies its anchored position and size
            // delta from.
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
            m_viewModel.HeaderText.text = LocalizationManager.GetTranslation(
                m_currentData.HeaderLocalizationKey);

            m_viewModel.BodyText.text = LocalizationManager.GetTranslation(
                m_currentData.BodyLocalizationKey);
        }

        private void SetUpDecorations()
        {
            m_viewModel.BodyDecorationImage.sprite = m_currentData.BodyDecorImageSprite;

            // The header image is turned on and given its sprite only when the entry has its own
            // header sprite; otherwise it is turned off.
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
            // Retry replaces confirm as the single action, and the loading bar stays hidden.
            m_viewModel.RetryButton.gameObject.SetActive(true);

            m_viewModel.ConfirmButton.gameObject.SetActive(false);

            m_viewModel.LoadingProgressBar.gameObject.SetActive(false);
        }
        #endregion
    }
}
