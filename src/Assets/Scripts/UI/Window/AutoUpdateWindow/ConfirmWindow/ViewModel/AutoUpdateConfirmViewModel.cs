/*
 * Exposes the claim button and reward label assigned in the inspector. It also holds the owning
 * window, which the window sets itself so the mediator can close it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.ViewModel
{
    [Serializable]
    public class AutoUpdateConfirmViewModel : IAutoUpdateConfirmViewModel
    {
        [SerializeField] private Button m_claimRewardButton;
        [SerializeField] private TextMeshProUGUI m_currentRewardValueText;
        public Button ClaimRewardButton => m_claimRewardButton;
        public TextMeshProUGUI CurrentRewardValueText => m_currentRewardValueText;
        public BaseWindow ThisWindow { get; set; }
    }
}
