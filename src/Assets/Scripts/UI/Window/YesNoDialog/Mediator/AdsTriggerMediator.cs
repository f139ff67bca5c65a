/*
 * Mediates a dialog that sets its message text from runtime data and closes when any of its
 * buttons is handled. The shop handler first opens the shop on its boost tab without the second
 * flag, then closes this dialog. Two private handlers react to the end of an ad: one grants an
 * energy or hint reward by trigger type, and the other reopens the level preview for energy
 * triggers.
 */
using Assets.Scripts.UI.Window.ShopWindow;
using Assets.Scripts.UI.Window.YesNoDialog.RuntimeData;
using Assets.Scripts.UI.Window.YesNoDialog.ViewModel;
using TMPro;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.UI.Window.YesNoDialog.Mediator
{
    public class AdsTriggerMediator : IAdsTriggerMediator
    {
        #region Fields

        private readonly IAdsTriggerRuntimeData m_runtimeData;

        private readonly EventHolder m_eventHolder;

        private IAdsTriggerViewModel m_viewModel;

        #endregion

        #region Constructor

        public AdsTriggerMediator(IAdsTriggerRuntimeData runtimeData, EventHolder eventHolder)
        {
            m_runtimeData = runtimeData;

            m_eventHolder = eventHolder;
        }
        #endregion

        #region IAdsTriggerMediator Interface Methods

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IAdsTriggerViewModel;
        }

        /// <summary>
        /// The text is already localized by whoever fills the runtime data and is copied as it is.
        /// </summary>
        public void SetUpMessageText()
        {
            m_viewModel.Message.text = m_runtimeData.LocalizedMessageText;
        }

        public void OnADSButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }

        public void OnShopButtonClick()
        {
            // The shop opens before this dialog closes, so both close and open requests go through
            // the same event holder.
            m_eventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.BoostTab, false);
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }

        public void OnCloseButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }

        #endregion

        #region Inner Logic

        private void OnADSComplete()
        {
            // Energy triggers restore energy with the flag false and then announce the new energy
            // value; hint triggers restore a hint; any other type grants nothing.
            switch (m_runtimeData.CurrentTriggerType)
            {
                case MotivationTriggerType.RewardEnergy:
                    ApplicationContainer.Instance.EnergyController.RestoreEnergyByADS(false);
                    m_eventHolder.OnEnergyValueChanged();
                    break;
                case MotivationTriggerType.RewardHint:
                    m_eventHolder.RestoreHintByADS();
                    break;
                default:
                    break;
            }

        }

        private void OnADSClose()
        {
            // Only energy triggers reopen the level preview, using the level model and bonus index
            // kept in runtime data and no second argument.
            if (m_runtimeData.CurrentTriggerType == MotivationTriggerType.RewardEnergy)
            {
                m_eventHolder.ShowLevelPreview(m_runtimeData.LevelModel,null, m_runtimeData.BonusIndex);
            }
        }

        #endregion
    }
}
