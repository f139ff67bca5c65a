/*
 * Runs the New Year popup's logic for a view model it receives from its window. It fills the
 * discount ribbon from a localized format string, rewrites the timer text on each tick, and
 * handles two buttons. Both buttons close the window through the event holder. The start-shopping
 * button hands the runtime close callback to the shop window, while the close button invokes that
 * callback directly.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.EventWindows.NewYear.RuntimeData;
using Assets.Scripts.UI.Window.ShopWindow;
using I2.Loc;
using UI.Window.EventWindows.NewYear.ViewModel;

namespace UI.Window.EventWindows.NewYear.Mediator
{
    public class NewYearPopupMediator : INewYearPopupMediator
    {
        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;
        /// <summary>
        /// Localization key whose translation must hold a {0} placeholder for the discount value.
        /// </summary>
        private readonly string DISCOUNT_LOCALIZATION_KEY = "common/upTo_ribbon_lable";
        
        private INewYearPopupViewModel m_viewModel;
        private AudioController m_audioController;
        private INewYearPopupRuntimeData m_runtimeData;

        public NewYearPopupMediator(EventHolder eventHolder, GlobalConst globalConst, INewYearPopupRuntimeData runtimeData)
        {
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
            // Taken from the ApplicationContainer singleton rather than injected, so the container
            // must exist when this mediator is built.
            m_audioController = ApplicationContainer.Instance.AudioController;
            m_runtimeData = runtimeData;
        }
        
        public void SetModel(IViewModel viewModel)
        {
            // The `as` cast leaves m_viewModel null when a different view model type is passed,
            // and later member access then throws.
            m_viewModel = viewModel as INewYearPopupViewModel;
        }

        public void OnStartShoppingButtonClick()
        {
            m_audioController.OnButtonClickSound();

            // The close callback is not invoked here; it is passed on to the shop window opened on
            // the crystal tab.
            ApplicationContainer.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindowTab.CrystalTab, false, m_runtimeData.OnCloseAction);
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }

        public void OnCloseButtonClick()
        {
            // The callback runs before the click sound and the window close; ?. skips it when none
            // was set.
            m_runtimeData.OnCloseAction?.Invoke();
            m_audioController.OnButtonClickSound();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }
        
        public void SetUpWindow()
        {
            SetUpDiscountText();
        }

        public void OnTimerTick(TimeSpan span)
        {
            // The remaining span is turned into float seconds for the formatter, so fractions of a
            // second carry through.
            m_viewModel.EventDurationText.text = Fmt.FmtInterval((float)span.TotalSeconds, false, true);
        }

        private void SetUpDiscountText()
        {
            string messageFormat = LocalizationManager.GetTranslation(DISCOUNT_LOCALIZATION_KEY);
            // When the translation is missing, the format string becomes empty, and the discount
            // text ends up empty.
            m_viewModel.EventDiscountText.text = string.Format(messageFormat ?? "", m_globalConst.NEWYEAR_DISCOUNT);
        }

        private int CalculateEventDuration()
        {
            return (int)(ApplicationContainer.Instance.GlobalConst.EndtNewYear - DateTime.Now).TotalSeconds;
        }
    }
}
