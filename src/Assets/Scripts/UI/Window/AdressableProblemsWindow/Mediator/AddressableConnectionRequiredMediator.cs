/*
 * Fills an addressable-problem window with the content entry for the current problem type and
 * closes it when confirm is pressed. SetModel must run first, because every other step reads the
 * stored view model; the cast uses as, so a view model of another type leaves it null.
 * SetUpWindowContent picks the entry and then sets the body layout, localized texts, decorations
 * and control visibility. InitializeButtons and DisposeButtons add and remove the same handler, so
 * each pair leaves the button as it was.
 */
using Assets.Scripts.UI.Window.AdressableProblemsWindow.RuntimeData;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.ViewModel;
using Assets.Scripts.System.Tools;
using I2.Loc;
using UnityEngine.UI;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.WindowViewData;

namespace Assets.Scripts.UI.Window.AdressableProblemsWindow.Mediator
{
    public class AddressableConnectionRequiredMediator : IAddressableProblemsMediator
    {
        #region Fields

        /// <summary>
        /// Supplies the problem type used to choose content and the close callback run on confirm.
        /// </summary>
        private readonly IAddressableProblemsRuntimeData m_runtimeData;

        private readonly EventHolder m_eventHolder;

        private IAddressableProblemsViewModel m_viewModel;

        /// <summary>
        /// Entry chosen by SetUpWindowContent; every SetUp step reads it, so it must be assigned
        /// before they run.
        /// </summary>
        private AddressableWindowViewData m_currentData;
        #endregion

        #region Constructor

        public AddressableConnectionRequiredMediator(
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
            // List.Find returns the first entry whose ProblemType matches, or null when none does,
            // so the content list needs an entry for this type.
            m_currentData = m_viewModel.WindowContentData.Find(it => it.ProblemType == m_runtimeData.ProblemType);

            SetUpBodyText();

            SetUpLocalization();

            SetUpDecorations();

            SetUpControlButtons();
        }
        public void InitializeButtons()
        {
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
            // The caller's close callback, which may be unset, runs before the window close is
            // requested.
            m_runtimeData.OnCloseAction?.Invoke();

            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }
        #endregion

        #region Inner Logic

        private void SetUpBodyText()
        {
            // Copies position and size from one of two template rects, so the body text takes the
            // big or the small layout set up in the scene.
            if(m_currentData.IsBigBodyText)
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

            // The header image is shown and given a sprite only when the entry asks for its own
            // header image; otherwise it is hidden.
            if(m_currentData.HasDifferentHeaderImage)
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
            // Only retry and the progress bar are hidden here; the confirm button keeps whatever
            // visibility it already had.
            m_viewModel.RetryButton.gameObject.SetActive(false);

            m_viewModel.LoadingProgressBar.gameObject.SetActive(false);
        }
        #endregion
    }
}
