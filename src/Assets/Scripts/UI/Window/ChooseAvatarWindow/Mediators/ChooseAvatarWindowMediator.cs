/*
 * Fills the avatar-choice window with one tile per currently active avatar, tracks which tile is
 * selected, and saves the profile name on confirm. ExecutShow copies the current name into the
 * text, rebuilds the tiles and greys out the confirm button. A tile click moves the check and
 * shine marks, stores the avatar index on the profile and re-enables the button. SetModel must run
 * before ExecutShow, since each step reads the view model. OnOkButtonClick closes the window,
 * saves the name and advances the name-entry tutorial when it is the current tutorial.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Tools;
using Assets.Scripts.UI.Window.ChooseAvatarWindow.Models;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Window.ChooseAvatarWindow.Mediators
{
    public class ChooseAvatarWindowMediator : IChooseAvatarWindowMediator
    {
        private IChooseAvatarWindowViewModel m_viewModel;
        /// <summary>
        /// AvatarID of the tile that currently shows the check mark; set while tiles are built and
        /// on each click.
        /// </summary>
        private int m_choosedButton;
        private int m_bufferedIndex;

        /// <summary>
        /// Tiles of the current show, searched by AvatarID on each click.
        /// </summary>
        private List<ProfileAvatarModel> m_cachedAvatars = new List<ProfileAvatarModel>();

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IChooseAvatarWindowViewModel;
        }

        /// <summary>
        /// Both ids are the same AvatarID in the current wiring. The new ID must match a cached
        /// tile, while an old ID with no match is skipped.
        /// </summary>
        private void OnAvatarButtonClick(int buttonIndex, int avaIndex)
        {
            // Find returns null when nothing matches, for example after a rebuild in which the
            // profile's avatar was not among the active ones and m_choosedButton still holds an id
            // from an earlier show.
            ProfileAvatarModel oldModel = m_cachedAvatars.Find(it => it.AvatarID == m_choosedButton);
            ProfileAvatarModel newModel = m_cachedAvatars.Find(it => it.AvatarID == buttonIndex);

            if (oldModel != null)
            {
                oldModel.CheckImage.gameObject.SetActive(false);
                oldModel.ShineObject.gameObject.SetActive(false);
            }

            newModel.CheckImage.gameObject.SetActive(true);
            newModel.ShineObject.gameObject.SetActive(true);

            // The avatar index is written to the profile right on the click, before confirm;
            // OnOkButtonClick only stores the name and raises the save event.
            ApplicationContainer.Instance.DataBaseHolder.Profiles.SetAvatarIndex(avaIndex);
            m_choosedButton = buttonIndex;
            m_viewModel.ConfirmButton.interactable = true;
            // Clearing the material removes the BWMaterial set in ExecutShow, so the button looks
            // enabled again.
            m_viewModel.ConfirmButton.image.material = null;

            // Only step index 2 of the name-entry tutorial advances on an avatar pick; other steps
            // and other tutorials ignore the click.
            if (ApplicationContainer.Instance.TutorialController.CurrentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ENTERNAME
                && ApplicationContainer.Instance.TutorialController.CurrentTutorialStepIndex == 2)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(Core.Level.TutorialCore.TutorialTriggerType.NextStep,
                    ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ENTERNAME);
            }
        }

        public void ExecutShow()
        {
            m_viewModel.InputField.text = ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileName;

            InitializeAvatars();

            // Confirm stays disabled until a tile is clicked, even though the profile's current
            // avatar is already checked.
            m_viewModel.ConfirmButton.interactable = false;
            m_viewModel.ConfirmButton.image.material = ApplicationContainer.Instance.UIController.BWMaterial;
        }

        public void OnOkButtonClick()
        {
            // Close is requested first, then the name from the text is stored and the save event
            // raised, in that order.
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            ApplicationContainer.Instance.DataBaseHolder.Profiles.ChangeProfileName(m_viewModel.InputField.text);
            ApplicationContainer.Instance.EventHolder.OnSaveProfile();

            // Unlike the avatar click, any step of the name-entry tutorial advances here.
            if (ApplicationContainer.Instance.TutorialController.CurrentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ENTERNAME)
            {
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(Core.Level.TutorialCore.TutorialTriggerType.NextStep,
                    ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ENTERNAME);
            }
        }

        private void InitializeAvatars()
        {
            List<AvatarContainerModel> avatarContainerModels = new List<AvatarContainerModel>();

            // AddRange copies the returned avatars into a list owned by this call.
            avatarContainerModels.AddRange(ApplicationContainer.Instance.DataBaseHolder.AvatarContainer.GetCurrentActiveAvatars());
            SetNewAvatar(avatarContainerModels);
        }

        /// <summary>
        /// Creates a new tile per active avatar each time. The previous show's tiles are destroyed
        /// and m_cachedAvatars cleared first, so the container and Find hold only the tiles of the
        /// current show.
        /// </summary>
        private void SetNewAvatar(List<AvatarContainerModel> avatarContainerModels)
        {
            foreach (ProfileAvatarModel cachedAvatar in m_cachedAvatars)
            {
                Object.Destroy(cachedAvatar.gameObject);
            }
            m_cachedAvatars.Clear();
            for (int i = 0; i < avatarContainerModels.Count; i++)
            {
                var model = avatarContainerModels[i];
                var avatarModel = ObjectCreator<ProfileAvatarModel>.Create(ApplicationContainer.Instance.GlobalConst.UIAvatarButtonPatch, m_viewModel.AvatarsContainer);
                avatarModel.AvatarID = model.AvatarID;
                avatarModel.AvatarButton.image.sprite = model.AvatarImage;
                avatarModel.AvatarButton.gameObject.SetActive(true);
                // model is declared inside the loop, so each lambda captures its own tile's
                // AvatarID.
                avatarModel.AvatarButton.onClick.AddListener(() => OnAvatarButtonClick(model.AvatarID, model.AvatarID));
                avatarModel.CheckImage.gameObject.SetActive(false);
                // The tile matching the profile's AvatarIndex starts checked and shining and
                // becomes the selection; if none matches, m_choosedButton keeps its previous
                // value.
                if (model.AvatarID == ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.AvatarIndex)
                {
                    avatarModel.CheckImage.gameObject.SetActive(true);
                    avatarModel.ShineObject.SetActive(true);
                    m_choosedButton = model.AvatarID;
                    m_bufferedIndex = model.AvatarID;
                }

                m_cachedAvatars.Add(avatarModel);
            }
        }
    }
}
