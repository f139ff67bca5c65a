/*
 * Adds inspector-assigned load-data and keep-current-data buttons to the shared sync view model
 * and exposes them read-only. The labels and ThisWindow come from the base class.
 */
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncNewDataWindow.Models
{
    [Serializable]
    public class FacebookSyncWindowViewModel : FacebookSyncMainWindowViewModel, IFacebookSyncWindowViewModel
    {
        [Header("Buttons")]
        [SerializeField]
        private Button m_loadDataButton;
        [SerializeField]
        private Button m_keepCurrentDataButton;

        public Button LoadDataButton => m_loadDataButton;

        public Button KeepCurrentDataButton => m_keepCurrentDataButton;
    }
}
