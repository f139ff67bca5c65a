/*
 * Validates and saves a new profile name. Each text change strips surrogate characters, drops a
 * trailing character that is not allowed, and enables OK only for non-empty text. OK stores the
 * name, sends it to PlayFabService with the current region when the Cups event is active outside
 * tutorials, closes the window, and then either advances the name-entry tutorial or opens the
 * profile options window.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.CreateProfile.Models;
using System;
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.CreateProfile.Mediator
{
    public class OptionsCreateProfileMediator : IOtionsCreateProfileMediator
    {
        /// <summary>
        /// When OK is pressed outside a tutorial with exactly this text as the name, the build info
        /// window is shown as well.
        /// </summary>
        private readonly string m_buildInfoName = "414121243157";

        private IOptionsCreateProfileViewModel m_viewModel;

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IOptionsCreateProfileViewModel;
        }

        public void ExecutShow()
        {
            InitObject();
            m_viewModel.InputField.Select();
            m_viewModel.InputField.ActivateInputField();
        }

        public void ValidateChanges(string text)
        {
            // \p{Cs} matches UTF-16 surrogate code units, so characters outside the Basic
            // Multilingual Plane, such as most emoji, are removed. It reads the field, not the
            // text argument.
            String stringWithoutEmoji = Regex.Replace(m_viewModel.InputField.text, @"\p{Cs}", "");
            m_viewModel.InputField.text = stringWithoutEmoji;

            // Allowed characters: Cyrillic and Latin letters, digits, German umlauts and ß,
            // underscore and hyphen. A failed match gives an empty Value.
            Match match = Regex.Match(m_viewModel.InputField.text, @"^[а-яА-Яa-zA-Z0-9äöüÄÖÜß_-]*$");
            String pureName = match.Value;

            // If the text holds any other character, only the last character is removed: typing
            // "ab!" leaves "ab", while a pasted "a!b" becomes "a!".
            if (m_viewModel.InputField.text.Length > 0)
            {
                m_viewModel.InputField.text = m_viewModel.InputField.text.Equals(pureName) == true
                    ? pureName
                    : m_viewModel.InputField.text.Remove(m_viewModel.InputField.text.Length - 1, 1);
            }
        }

        public void OnChangeText(string text)
        {
            // Empty text disables OK, so a blank name can't be confirmed.
            if (text == string.Empty)
            {
                m_viewModel.ButtonOk.interactable = false;
                return;
            }

            m_viewModel.ButtonOk.interactable = true;
        }

        public void OnButtonOkClick()
        {
            ApplicationContainer.Instance.DataBaseHolder.Profiles.ChangeProfileName(m_viewModel.InputField.text);


            // The null-conditional makes a missing Cups event count as inactive, so the upload
            // happens only with an active event and no tutorial running.
            if (ApplicationContainer.Instance.TutorialController.IsActive == false && ApplicationContainer.Instance.GameEventsHub.FindAvailablePermanentEvent(GameEventType.Cups)?.IsActive() == true)
            {
                ApplicationContainer.Instance.DataBaseHolder.PlayFabService.Cup_UpdateProfile(

                    ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileName,
                    global::System.Globalization.RegionInfo.CurrentRegion.ToString(), null);
            }

            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);

            if (ApplicationContainer.Instance.TutorialController.IsActive)
            {
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ENTERNAME);
            }
            else
            {
                ApplicationContainer.Instance.EventHolder.OnShowOptionsProfileWindowEvent.Invoke();
                if (m_viewModel.InputField.text == m_buildInfoName)
                    ShowBuildInfo();
            }
        }

        public void OnButtonCancleClick()
        {
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        private void InitObject()
        {
            // Every show starts with an empty field and OK disabled, matching OnChangeText's rule
            // for empty text.
            m_viewModel.InputField.text = string.Empty;
            m_viewModel.ButtonOk.interactable = false;
        }

        private void ShowBuildInfo()
        {
            var buildInfo = new BuildInfoData();
            buildInfo.RefreshBuildInfo();
            ApplicationContainer.Instance.EventHolder.OnShowBuildInfoWindow(buildInfo.BuildInfo);
        }
    }
}
