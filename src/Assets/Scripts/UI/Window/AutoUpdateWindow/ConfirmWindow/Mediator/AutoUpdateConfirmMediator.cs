/*
 * Runs the confirm window's behaviour. It fills the reward label with the rewarded energy duration
 * as localized hours and minutes. On claim it runs the runtime data's callback, plays the click
 * sound and closes the window. SetModel must run before either public method, because both read
 * the view model it stores.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.RuntimeData;
using Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.ViewModel;
using I2.Loc;
using TMPro;

namespace Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.Mediator
{
    public class AutoUpdateConfirmMediator : IAutoUpdateConfirmMediator
    {
        private readonly IAutoUpdateConfirmRuntimeData m_runtimeData;
        private readonly AudioController m_audioController;
        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;
        private IAutoUpdateConfirmViewModel m_viewModel;

        public AutoUpdateConfirmMediator(IAutoUpdateConfirmRuntimeData runtimeData,
            EventHolder eventHolder,
            GlobalConst globalConst)
        {
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;

            m_audioController = Singleton<ApplicationContainer>.Instance.AudioController;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The as cast yields null for any other view model type, so the window must pass a
            // confirm view model.
            var confirmViewModel = viewModel as IAutoUpdateConfirmViewModel;
            m_viewModel = confirmViewModel;
        }

        public void OnClaimButtonClick()
        {
            m_runtimeData.OnClaimButtonClickAction?.Invoke();
            m_audioController.OnButtonClickSound();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        public void DisplayRewardValue()
        {
            string rewardValue = ConvertCurrentRewardTime();
            m_viewModel.CurrentRewardValueText.text = rewardValue;
        }

        private string ConvertCurrentRewardTime()
        {
            var energyTime = m_runtimeData.RewardedEnergyDurationInMinutes;
            // Splits the minutes into whole hours and a remainder: 150 gives 2 hours and 30
            // minutes, and 45 gives 0 hours and 45 minutes.
            var minuteValue = energyTime >= 60 ? energyTime % 60 : energyTime;
            var hourValue = energyTime >= 60 ? energyTime / 60 : 0;
            
            string resultString = string.Empty;
            string hourText = $"{hourValue} {LocalizationManager.GetTranslation(m_globalConst.HOURS_SINGLE_TEXT_LOCALIZATION)}";
            string minuteText = $"{minuteValue} {LocalizationManager.GetTranslation(m_globalConst.MINUTES_SINGLE_TEXT_LOCALIZATION)}";

            // Only non-zero parts are shown: 120 prints just the hour text, and 0 falls to the
            // last branch and prints 0 minutes.
            if (hourValue > 0 && minuteValue > 0)
            {
                resultString = $"{hourText} {minuteText}";
            }
            else if (hourValue > 0)
            {
                resultString = hourText;
            }
            else
            {
                resultString = minuteText;
            }

            return resultString;
        }
    }
}
