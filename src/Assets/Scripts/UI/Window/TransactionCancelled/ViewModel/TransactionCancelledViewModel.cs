/*
 * Serializable container of inspector references for the cancelled-purchase window; ThisWindow is
 * a property, so it is set at runtime rather than serialized.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Assets.Scripts.System.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.TransactionCancelled.ViewModel
{
    [Serializable]
    public class TransactionCancelledViewModel : ITransactionCancelledViewModel
    {
        [SerializeField] private Image m_productImage;
        /// <summary>
        /// Order must match the indexes chosen in the mediator's GetImage, with the fallback sprite
        /// at index 12.
        /// </summary>
        [SerializeField] private List<Sprite> m_products;
        [SerializeField] private TextMeshProUGUI m_crystalCountText;
        [SerializeField] private Button m_closeButton;

        public BaseWindow ThisWindow { get; set; }

        public Image ProductImage => m_productImage;
        public List<Sprite> Products => m_products;

        public TextMeshProUGUI CrystalCountText => m_crystalCountText;

        public Button CloseButton => m_closeButton;
    }
}
