/*
 * Lets the player pick an avatar and reach the name editor. ExecutInitialize builds one button per
 * active avatar and marks the profile's current one. Avatar clicks only move the highlight and
 * buffer the choice; nothing is stored until confirm writes the buffered index and saves the
 * profile. Closing without confirming drops the buffer, and both close and confirm raise
 * OnSettingButtonClick before closing this window.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Tools;
using Assets.Scripts.UI.Window.ChooseAvatarWindow;
using static Assets.Scripts.UI.Window.ChooseAvatarWindow.ProfileAvatarModel;
using Assets.Scripts.UI.Window.Options.Models;
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace Assets.Scripts.UI.Window.Options.Mediator
{
    public class OptionsProfileMediator : IOptionsProfileMediator
    {
        private Assets.Scripts.UI.Window.Options.Models.IOptionsProfileViewModel m_view;
        /// <summary>
        /// One entry per created button, searched by AvatarID when the selection moves.
        /// </summary>
        private List<ProfileAvatarModel> m_cachedAvatars = new List<ProfileAvatarModel>();
        /// <summary>
        /// Both fields start at 0 and hold AvatarIDs; if no avatar matches the profile, an avatar
        /// with ID 0 is treated as the previous choice on the first click.
        /// </summary>
        private int m_choosedButton;
        private int m_bufferedIndex;
        private FactoryProfileAvatarModel m_factoryProfileAvatarModel;

        public void SetModel(IViewModel viewModel)
        {
            m_view = viewModel as Assets.Scripts.UI.Window.Options.Models.IOptionsProfileViewModel;
        }

        public void ExecutInitialize()
        {
            // Run it once per window: each call appends another full set of buttons and cache
            // entries.
            this.InitializeAvatars();
        }

        public void ExecutShow()
        {
            var name = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileName;
            // Only shows the stored name; this window does not save edits to the field, and
            // renaming goes through the enter-name window.
            this.m_view.InputField.text = name;
        }

        public void OnCloseButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSettingButtonClick();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(this.m_view.ThisWindow, true, true);
        }

        public void OnConfirmButtonClick()
        {
            // m_bufferedIndex still equals the profile's current avatar if no button was clicked,
            // so confirming without a click rewrites the same value.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetAvatarIndex(this.m_bufferedIndex);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSaveProfile();

            // The tutorial advances only when the running tutorial is the enter-name one.
            if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTERNAME)
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTERNAME);

            Singleton<ApplicationContainer>.Instance.EventHolder.OnSettingButtonClick();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(this.m_view.ThisWindow, true, true);
        }

        public void OnChangeNameButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowEnterNameWindowEvent();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_view.ThisWindow, false, true);
        }

        /// <summary>
        /// Moves the check mark and shine from the old choice to the new one; the new ID must be in
        /// m_cachedAvatars, while an old ID with no match is skipped.
        /// </summary>
        public void OnAvatarButtonClick(int buttonIndex, int avaIndex)
        {
            // Both lookups happen before any change, so clicking the already-selected avatar hides
            // its check and shine and then shows them again.
            ProfileAvatarModel previousAvatar = m_cachedAvatars.Find(it => it.AvatarID == m_choosedButton);
            ProfileAvatarModel clickedAvatar = m_cachedAvatars.Find(it => it.AvatarID == buttonIndex);
            if (previousAvatar != null)
            {
                previousAvatar.CheckImage.gameObject.SetActive(false);
                previousAvatar.ShineObject.gameObject.SetActive(false);
            }
            clickedAvatar.CheckImage.gameObject.SetActive(true);
            clickedAvatar.ShineObject.gameObject.SetActive(true);
            // Buttons pass the same AvatarID for both arguments, so the two fields stay equal.
            this.m_bufferedIndex = avaIndex;
            this.m_choosedButton = buttonIndex;
        }

        private void InitializeAvatars()
        {
            var list = new List<AvatarContainerModel>();
            list.AddRange(Singleton<ApplicationContainer>.Instance.DataBaseHolder.AvatarContainer.GetCurrentActiveAvatars());
            SetNewAvatar(list);
        }

        private void SetNewAvatar(List<AvatarContainerModel> avatarContainerModels)
        {
            for (int index = 0; index < avatarContainerModels.Count; ++index)
            {
                AvatarContainerModel model = avatarContainerModels[index];
                // Instantiates the prefab at UIAvatarButtonPatch under AvatarsContainer for each
                // avatar, in list order.
                ProfileAvatarModel profileAvatarModel = ObjectCreator<ProfileAvatarModel>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.UIAvatarButtonPatch, m_view.AvatarsContainer);
                profileAvatarModel.AvatarID = model.AvatarID;
                profileAvatarModel.AvatarButton.image.sprite = model.AvatarImage;
                profileAvatarModel.AvatarButton.gameObject.SetActive(true);
                // model is declared inside the loop, so each listener captures its own avatar's
                // ID.
                profileAvatarModel.AvatarButton.onClick.AddListener(() => this.OnAvatarButtonClick(model.AvatarID, model.AvatarID));
                profileAvatarModel.CheckImage.gameObject.SetActive(false);
                // Example: with AvatarIndex 3, the button for AvatarID 3 gets check and shine and
                // both selection fields become 3; the shine is not switched off for other buttons
                // here.
                if (model.AvatarID == Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.AvatarIndex)
                {
                    profileAvatarModel.CheckImage.gameObject.SetActive(true);
                    profileAvatarModel.ShineObject.SetActive(true);
                    this.m_choosedButton = model.AvatarID;
                    this.m_bufferedIndex = model.AvatarID;
                }
                this.m_cachedAvatars.Add(profileAvatarModel);
            }
        }
    }
}
