/*
 * Serializable set of Inspector references for the ads-trigger dialog: the message text and the
 * ad, shop and close buttons. ThisWindow is assigned from outside and handed back by the mediator
 * when it closes this window.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.YesNoDialog.ViewModel
{
    [Serializable]
    public class AdsTriggerViewModel : IAdsTriggerViewModel
    {
        #region Body Area

        [Header("Window Content")]
        [SerializeField] private TextMeshProUGUI m_message;

        #endregion

        #region Button Area

        [Header("Buttons")]
        [SerializeField] private Button m_adButton;
        [SerializeField] private Button m_shopButton;
        [SerializeField] private Button m_closeButton;

        #endregion

        #region IAdsTriggerViewModel Interface Methods

        public BaseWindow ThisWindow { get; set; }
        public TextMeshProUGUI Message => m_message;
        public Button ADButton => m_adButton;
        public Button ShopButton => m_shopButton;
        public Button CloseButton => m_closeButton;

        #endregion
    }
}
