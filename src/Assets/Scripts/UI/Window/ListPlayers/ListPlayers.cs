/*
 * Shows the player-profile picker: a fixed pool of toggles, one per allowed profile slot, filled
 * with the stored profile IDs. Initialize builds the pool, subscribes to the reload and select
 * events, then fills the list. The selected ID arrives through the select event, and the OK, new
 * and delete buttons act on it. The window closes itself when no profiles remain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Assets.Scripts.UI.Tools;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.UI.Window.ListPlayers
{
    public class ListPlayers : ObjectWindow
    {
        #region Variables                        
        [SerializeField] private ToggleGroup m_tougleGroup;
        [SerializeField] private ToggleTool m_player;        
        private List<ToggleTool> m_listProfile = new List<ToggleTool>();
        [SerializeField] private string m_selectProfile = string.Empty;
        [SerializeField] private Button m_buttonNewProfile;
        [SerializeField] private Button m_buttonOk;
        [SerializeField] private Button m_buttonDeleteProfile;
        #endregion
        #region Functions 
        /// <summary>
        /// The order matters: the pool must exist before OnSetListProfiles writes names into it,
        /// and the subscriptions are in place before the first fill.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            InitializeObject();
            InitEvents();
            OnSetListProfiles();
        }        
        private void InitializeObject()
        {
            // A pool that already holds MAX_PLAYER_COUNT toggles is left as is, so calling
            // Initialize again does not create more.
            if (m_listProfile.Count >= ApplicationContainer.Instance.GlobalConst.MAX_PLAYER_COUNT)
            {
                return;
            }
            for (int i = 0; i < ApplicationContainer.Instance.GlobalConst.MAX_PLAYER_COUNT; i++)
            {
                ToggleTool _objPlayer = ObjectCreator<ToggleTool>.Create(ApplicationContainer.Instance.GlobalConst.PlayerTogleObject, m_tougleGroup.transform);
                _objPlayer.Initialize(m_tougleGroup);
                m_listProfile.Add(_objPlayer);                
            }
        }
        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnReloadProfileLisEvent += OnSetListProfiles;
            ApplicationContainer.Instance.EventHolder.OnSelectProfileEvent += SelectProfileName;
        }
        #region ButtonsCallBack
        /// <summary>
        /// The new name uses the current profile count; for example, with two profiles it is
        /// "Test_2".
        /// </summary>
        public void OnNewProfileClick()
        {
            ApplicationContainer.Instance.EventHolder.OnAddNewProfile($"Test_{ApplicationContainer.Instance.DataBaseHolder.Profiles.ProfilesIDs.Count}");

        }
        public void OnOkButtonClick()
        {
            ApplicationContainer.Instance.EventHolder.OnSetActiveMainMenuEffects(true);
            // The profile changes only when a non-empty selection differs from the current one.
            // Main menu effects are turned back on and the window closes either way.
            if (m_selectProfile != ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileID && !string.IsNullOrEmpty(m_selectProfile))
            {
                ApplicationContainer.Instance.EventHolder.OnChangeProfile(m_selectProfile);
            }
            ApplicationContainer.Instance.EventHolder.OnWindowClose(this, true);            
        }
        public void OnDeleteButtonClick()
        {            
            // Only the yes branch deletes. It then clears the selection and rebuilds the list; the
            // no branch does nothing.
            ApplicationContainer.Instance.UIController.ShowYesNoDialog(I2.Loc.LocalizationManager.GetTranslation("common/are_you_sure"), ()=> 
            {
                ApplicationContainer.Instance.EventHolder.OnDeleteProfile(m_selectProfile);
                m_selectProfile = string.Empty;
                OnSetListProfiles();
            }, ()=> { });
        }
        #endregion
        #region setPlayersActions
        private void OnSetListProfiles()
        {
            int index = 0;
            // Every toggle is reset first, so slots left from a deleted profile do not keep an old
            // name.
            RefreshListProfiles();
            // IDs fill slots in order from index 0, so N profiles use the first N toggles.
            foreach(string ID in ApplicationContainer.Instance.DataBaseHolder.Profiles.ProfilesIDs)
            {
                m_listProfile[index].SetNames(ID);
                index++;
            }
            // With MAX_PLAYER_COUNT of 4 and four IDs, the new-profile button is disabled; any
            // lower count enables it.
            if (index == ApplicationContainer.Instance.GlobalConst.MAX_PLAYER_COUNT)
            {
                m_buttonNewProfile.interactable = false;
            }
            else
            {
                m_buttonNewProfile.interactable = true;
            }
            if (ApplicationContainer.Instance.DataBaseHolder.Profiles.ProfilesIDs.Count == 0)
            {
                ApplicationContainer.Instance.EventHolder.OnWindowClose(this, true);
            }
        }
        /// <summary>
        /// Stores the latest ID raised by the select event; the OK and delete handlers read it.
        /// </summary>
        private void SelectProfileName(string profileNmame)
        {
            m_selectProfile = profileNmame;
        }

        private void RefreshListProfiles()
        {
            foreach(ToggleTool toogle in m_listProfile)
            {
                toogle.RefreshState();
            }
        }
        #endregion
        #endregion
    }
}
