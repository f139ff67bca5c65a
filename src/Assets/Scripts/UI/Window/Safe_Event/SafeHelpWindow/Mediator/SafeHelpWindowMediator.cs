/*
 * Fills the strongbox help window's texts and closes it. After SetModel supplies the view model,
 * ExecutShow writes the localized body and the multiplier label. The close handler runs the
 * caller's finish callback, then closes the window and reactivates the map.
 */
using Assets.Scripts.System.Application;
using I2.Loc;

namespace Assets.Scripts.UI.Window.Safe_Event.SafeHelpWindow.Mediator
{
    using Assets.Scripts.UI.Window.Safe_Event.SafeHelpWindow.Model;

    public class SafeHelpWindowMediator : ISafeHelpWindowMediator
    {
        private ISafeHelpWindowViewModel m_viewModel;
        private SafeHelpWindowDataModel m_dataModel;

        /// <summary>
        /// The translation is looked up again on every read, using the common localization path
        /// joined with the help body key.
        /// </summary>
        private string m_mainBodyTextLocalized => LocalizationManager.GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH + Singleton<ApplicationContainer>.Instance.GlobalConst.SAFE_HELP_BODY_LOCALIZATION);

        public SafeHelpWindowMediator(SafeHelpWindowDataModel safeHelpWindowDataModel )
        {
            m_dataModel = safeHelpWindowDataModel;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as ISafeHelpWindowViewModel;
        }

        public void ExecutShow()
        {
            SetMainBodyText();

            // A multiplier of 2 shows as "x2".
            m_viewModel.MultiplierText.text = string.Format("x{0}", Singleton<ApplicationContainer>.
                   Instance.GlobalConst.STRONGBOX_MULTIPLIER);
        }

        public void OnCloseButtonClick()
        {
            // The finish callback runs before the window closes; a null callback is skipped.
            m_dataModel.OnFinishAction?.Invoke();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow,true, true);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMapActive();
        }

        private void SetMainBodyText()
        {
            // The translation's {0} gets the maximum crystal count and {1} gets the multiplier.
            m_viewModel.MainBodyText.text = string.Format(m_mainBodyTextLocalized, Singleton<ApplicationContainer>.
            Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS, Singleton<ApplicationContainer>.
            Instance.GlobalConst.STRONGBOX_MULTIPLIER);
        }
    }
}
