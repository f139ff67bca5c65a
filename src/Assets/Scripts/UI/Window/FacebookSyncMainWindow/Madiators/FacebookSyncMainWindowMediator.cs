/*
 * Handles the sync main window's buttons and fills its content. The load-data button looks up a
 * localized title and body under the common localization path and asks the event holder to show a
 * wide confirm window. Every button plays the click sound. Two protected helpers fill the view
 * model's text fields: one uses fixed sample numbers for the tip area, the other uses the player's
 * completed level count, star count and current profile crystal count.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.Models;
using I2.Loc;
using TMPro;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.Madiators
{
    public class FacebookSyncMainWindowMediator : IFacebookSyncMainWindowMediator
    {
        /// <summary>
        /// These keys are appended to GlobalConst.COMMON_LOCALIZATION_PATH before lookup, so they
        /// must exist under that path in the localization data.
        /// </summary>
        private const string LOAD_DATA_LOCALIZATION = "load_data_text";
        private const string CONFIRM_BODY_LOCALIZATION = "facebook_confirm_body_text";
        
        protected IFacebookSyncMainWindowViewModel m_ViewModel;

        public void SetModel(IViewModel viewModel)
        {
            m_ViewModel = viewModel as IFacebookSyncMainWindowViewModel;
        }

        public void OnLoadDataButtonClicked()
        {
            var title = LocalizationManager.GetTranslation(
                Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH +
                LOAD_DATA_LOCALIZATION);

            var body = LocalizationManager.GetTranslation(
                Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH +
                CONFIRM_BODY_LOCALIZATION);

            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowConfirmMessageWideWindow(title, body, null,
                null);

            Singleton<ApplicationContainer>.Instance.AudioController.OnButtonClickSound();
        }

        public void OnCancelButtonClicked()
        {
            Singleton<ApplicationContainer>.Instance.AudioController.OnButtonClickSound();
        }

        public void OnKeepDataButtonClicked()
        {
            Singleton<ApplicationContainer>.Instance.AudioController.OnButtonClickSound();
        }

        protected void InitializeTipContentData()
        {
            // Fixed sample figures for the tip panel, independent of the player's own progress.
            int tipCurrentLevel = 25;
            int tipStarsCount = 120;
            int tipCrystalsCount = 1470;

            m_ViewModel.TipLevelNumberText.text = $"{tipCurrentLevel}";
            m_ViewModel.TipStarsCountText.text = $"{tipStarsCount}";
            m_ViewModel.TipCrystalsCountText.text = $"{tipCrystalsCount}";
        }

        protected void InitializeWindowContentData()
        {
            // Live values come from the database holder. Both helpers write through m_ViewModel,
            // so SetModel must have been called first.
            int currentLevel =
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete();
            int starsCount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetStarCount();
            int crystalsCount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount;

            m_ViewModel.WindowLevelNumberText.text = $"{currentLevel}";
            m_ViewModel.WindowStarsCountText.text = $"{starsCount}";
            m_ViewModel.WindowCrystalsCountText.text = $"{crystalsCount}";
        }
    }
}
