/*
 * Serializable set of inspector references for the failed-purchase window; ThisWindow is a
 * runtime-only property, since Unity serializes fields and not properties.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Assets.Scripts.System.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.TransactionFailedWindow.ViewModel
{
    [Serializable]
    public class TransactionFailedViewModel : ITransactionFailedViewModel
    {
        [SerializeField] private Image m_productImage;
        /// <summary>
        /// Sprites are looked up by the mediator's fixed indexes 0 to 12, so their order matters.
        /// </summary>
        [SerializeField] private List<Sprite> m_products;
        [SerializeField] private TextMeshProUGUI m_crystalCountText;
        [SerializeField] private Button m_okButton;

        public BaseWindow ThisWindow { get; set; }

        public Image ProductImage => m_productImage;

        public List<Sprite> Products => m_products;

        public TextMeshProUGUI CrystalCountText => m_crystalCountText;

        public Button OkButton => m_okButton;
    }
}
