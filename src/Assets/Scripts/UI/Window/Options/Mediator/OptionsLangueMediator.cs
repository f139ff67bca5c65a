/*
 * Drives the language-selection window by switching the localization manager's current language as
 * entries are picked, and showing one tick for the active language. SetModel must run first,
 * because every other method reads the view model it stores. ExecutShow records the language in
 * force when the window opens. Cancel restores that recorded language, while apply keeps the
 * current one and also raises a localization-changed event. Both then save the profile, raise the
 * settings-button event and close the window.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.Options.Models;
using UnityEngine;

namespace Assets.Scripts.UI.Window.Options.Mediator
{
    public class OptionsLangueMediator : IOptionsLangueMediator
    {
        /// <summary>
        /// Each value must equal the string the window's buttons send and the manager reports; a
        /// language matching no case leaves every tick hidden.
        /// </summary>
        private const string GERMAN_LANGUAGE = "German";
        private const string FRENCH_LANGUAGE = "French";
        private const string ENGLISH_LANGUAGE = "English";
        private const string PORTUGAL_LANGUAGE = "Portuguese";
        private const string ITALIAN_LANGUAGE = "Italian";
        private const string SPANISH_LANGUAGE = "Spanish";
        private const string RUSSIAN_LANGUAGE = "Russian";
        private const string DUTCH_LANGUAGE = "Dutch (Netherlands)";
        private const string UKRAINIAN_LANGUAGE = "Ukrainian";
        private const string CHINESE_LANGUAGE = "Simplified";

        /// <summary>
        /// Set through an as cast, so a model of another type leaves this null and later calls
        /// throw.
        /// </summary>
        private IOptionsLangueViewModel m_viewModel;
        /// <summary>
        /// Language captured on show, so the cancel path can undo any previews made while the
        /// window was open.
        /// </summary>
        private string m_openLanguage;

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IOptionsLangueViewModel;
        }

        public void ExecutShow()
        {
            m_openLanguage = I2.Loc.LocalizationManager.CurrentLanguage;
            UpdateTicks(I2.Loc.LocalizationManager.CurrentLanguage);
        }

        public void OnCloseButtonClick()
        {
            // For example, if the window opened on English and Russian was clicked, current is
            // Russian, so it is set back to English.
            if (I2.Loc.LocalizationManager.CurrentLanguage != m_openLanguage)
            {
                I2.Loc.LocalizationManager.CurrentLanguage = m_openLanguage;
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnSaveProfile();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSettingButtonClick();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        public void OnApplyButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSaveProfile();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSettingButtonClick();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLocalizationChanged();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        public void OnClickChangLanguage(string language)
        {
            // Applied immediately, before confirm, so the choice is previewed; cancel undoes it.
            I2.Loc.LocalizationManager.CurrentLanguage = language;
            UpdateTicks(language);
        }

        private void UpdateTicks(string lang)
        {
            // Every tick is cleared first so only one stays visible.
            foreach (var tick in m_viewModel.TicksList)
            {
                tick.SetActive(false);
            }

            // Case order fixes each language's tick index and must match the button order, e.g.
            // Italian is index 1 in both.
            switch (lang)
            {
                case GERMAN_LANGUAGE:
                    m_viewModel.TicksList[0].SetActive(true);
                    break;
                case ITALIAN_LANGUAGE:
                    m_viewModel.TicksList[1].SetActive(true);
                    break;
                case FRENCH_LANGUAGE:
                    m_viewModel.TicksList[2].SetActive(true);
                    break;
                case SPANISH_LANGUAGE:
                    m_viewModel.TicksList[3].SetActive(true);
                    break;
                case ENGLISH_LANGUAGE:
                    m_viewModel.TicksList[4].SetActive(true);
                    break;
                case RUSSIAN_LANGUAGE:
                    m_viewModel.TicksList[5].SetActive(true);
                    break;
                case PORTUGAL_LANGUAGE:
                    m_viewModel.TicksList[6].SetActive(true);
                    break;
                case DUTCH_LANGUAGE:
                    m_viewModel.TicksList[7].SetActive(true);
                    break;
                case UKRAINIAN_LANGUAGE:
                    m_viewModel.TicksList[8].SetActive(true);
                    break;
                case CHINESE_LANGUAGE:
                    m_viewModel.TicksList[9].SetActive(true);
                    break;
            }
        }
    }
}
