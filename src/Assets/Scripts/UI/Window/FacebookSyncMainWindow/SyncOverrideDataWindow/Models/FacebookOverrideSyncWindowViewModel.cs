/*
 * Adds inspector-assigned load-data and cancel buttons to the shared sync view model and exposes
 * them read-only. The level, star and crystal labels and ThisWindow are inherited.
 */
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncOverrideDataWindow.Models
{
    [Serializable]
    public class FacebookOverrideSyncWindowViewModel : FacebookSyncMainWindowViewModel, IFacebookOverrideSyncWindowViewModel
    {
        [Header("Buttons")]
        [SerializeField]
        private Button m_loadDataButton;
        [SerializeField]
        private Button m_cancelButton;

        public Button LoadDataButton => m_loadDataButton;

        public Button CancelButton => m_cancelButton;
    }
}
