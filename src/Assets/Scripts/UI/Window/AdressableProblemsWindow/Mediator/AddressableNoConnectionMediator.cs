/*
 * Sets up an addressable-problem window for the active problem type and lets the player dismiss it
 * with the confirm button. The view model is stored by SetModel through an as cast and must be set
 * before content or buttons are touched. SetUpWindowContent finds the configured entry for the
 * runtime problem type, then applies body layout, header and body translations, decoration sprites
 * and control visibility in that order. Pressing confirm invokes the optional close callback and
 * then asks the event holder to close this window.
 */
using Assets.Scripts.UI.Window.AdressableProblemsWindow.RuntimeData;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.ViewModel;
using Assets.Scripts.System.Tools;
using I2.Loc;
using UnityEngine.UI;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.WindowViewData;

namespace Assets.Scripts.UI.Window.AdressableProblemsWindow.Mediator
{
    public class AddressableNoConnectionMediator : IAddressableProblemsMediator
    {
        #region Fields

        /// <summary>
        /// Source of the problem type that selects content and of the callback invoked when confirm
        /// is pressed.
        /// </summary>
        private readonly IAddressableProblemsRuntimeData m_runtimeData;

        private readonly EventHolder m_eventHolder;

        private IAddressableProblemsViewModel m_viewModel;

        /// <summary>
        /// Content entry found for the current problem type; it is null until SetUpWindowContent
        /// runs.
        /// </summary>
        private AddressableWindowViewData m_currentData;

        #endregion

        #region Constructor

        public AddressableNoConnectionMediator(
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
            // Find yields the first matching entry, or null if the list holds none for this type,
            // which the following steps cannot handle.
            m_currentData = m_viewModel.WindowContentData.Find(it => it.ProblemType == m_runtimeData.ProblemType);

            SetUpBodyText();

            SetUpLocalization();

            SetUpDecorations();

            SetUpControlButtons();
        }
        public void InitializeButtons()
        {
            // The same method group is removed in DisposeButtons, so the listener is detached when
            // disposal follows.
            m_viewModel.ConfirmButton.onClick.AddListener(OnConfirmButtonClicked);
        }
        public void DisposeButtons()
        {
            m_viewModel.ConfirmButton.onClick.RemoveListener(OnConfirmButtonClicked);
        }

        #endregion

        #region Control Buttons Listeners

        private void OnConfirmButtonClicked()
        {
            // Runs the optional close callback first, then raises the window close through the
            // event holder.
            m_runtimeData.OnCloseAction?.Invoke();

            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }
        #endregion

        #region Inner Logic

        private void SetUpBodyText()
        {
            // The body text rect copies both anchored position and size delta from a template, so
            // its layout matches the big or small example.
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

            // A separate header sprite is applied only when the entry enables it; otherwise the
            // header image object is turned off.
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
            // Retry and the loading bar are turned off; the confirm button's state is not changed
            // here.
            m_viewModel.RetryButton.gameObject.SetActive(false);

            m_viewModel.LoadingProgressBar.gameObject.SetActive(false);
        }
        #endregion
    }
}
