/*
 * Reopens the shop on a larger tab chosen by this element's type when its button is clicked.
 * Initialize stores the type and a close callback and hides the event image. OnButtonClick reads
 * both later, so Initialize must run first.
 */
using Assets.Scripts.System.Application;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ShopWindow
{
    public class ShowMoreShopWindowElement : MonoBehaviour, IShopWindowElement
    {
        [SerializeField]
        private CanvasGroup m_canvasGroup;

        [SerializeField]
        private Image m_eventImage;

        private ShopWindowElementType m_type;
        private Action m_onClose;

        public CanvasGroup GetCanvasGroup()
        {
            return m_canvasGroup;
        }

        public void InitializeDecorIndex(int index)
        {
        }

        public void Initialize(ShopWindowElementType type, Action onClose)
        {
            m_onClose = onClose;
            m_type = type;

            // Returns early when no image is assigned, because accessing gameObject on a missing
            // reference would throw.
            if (m_eventImage == null)
                return;

            m_eventImage.gameObject.SetActive(false);
        }

        public void OnButtonClick()
        {
            switch (m_type)
            {
                case ShopWindowElementType.Small_ExpandBoostTab:
                    {
                        // Forwards the callback given to Initialize to the shop window that is
                        // opened.
                        ApplicationContainer.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindowTab.BoostTab, true, m_onClose, true);
                        break;
                    }
                case ShopWindowElementType.Small_ExpandCrystalTab:
                    {
                        ApplicationContainer.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindowTab.CrystalTab, true, m_onClose, true);
                        break;
                    }
                // Any other type makes the click do nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// Satisfies the interface by returning this component's own gameObject.
        /// </summary>
        GameObject IShopWindowElement.gameObject => gameObject;
    }
}
