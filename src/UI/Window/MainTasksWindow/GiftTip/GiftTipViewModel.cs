/*
 * A serializable holder for the gift tip's inspector references: four gift buttons, the anchor
 * transforms and reward views used for tips, the tip object and a disable delay. It is a plain
 * class rather than a component, so Unity serializes it only as a field inside another serialized
 * object. Every property is a plain get and set over its backing field, with no checks or side
 * effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.MainTasksWindow.GiftTip
{
    [Serializable]
    public class GiftTipViewModel
    {
        [Header("Buttons"), SerializeField]
        private Button m_greenGiftButton;
        [SerializeField] private Button m_BlueGiftButton;
        [SerializeField] private Button m_RegularImproveGiftButton;
        [SerializeField] private Button m_RegularFixGiftButton;

        /// <summary>
        /// Handed out unchanged through GiftTipPositionList, and the setter can replace the whole
        /// list.
        /// </summary>
        [SerializeField] private List<Transform> m_giftTipPositionList;
        /// <summary>
        /// GiftTipReward views, each of which fills its own image and count text through
        /// InitializeReward.
        /// </summary>
        [SerializeField] private List<GiftTipReward> m_giftTipRewardsList;
        [SerializeField] private GameObject m_giftTipObject;
        /// <summary>
        /// Exposed through GiftDisableDelay without conversion, so its unit depends on the code
        /// that reads it.
        /// </summary>
        [SerializeField] private float m_giftDisableDelay;

        public List<Transform> GiftTipPositionList
        {
            get
            {
                return m_giftTipPositionList;
            }
            set
            {
                // The setter swaps the reference, so a caller still holding the old list keeps
                // seeing the old contents.
                m_giftTipPositionList = value;
            }
        }

        public List<GiftTipReward> GiftTipRewardsList
        {
            get
            {
                return m_giftTipRewardsList;
            }
            set
            {
                m_giftTipRewardsList = value;
            }
        }

        public GameObject GiftTipObject
        {
            get
            {
                return m_giftTipObject;
            }
            set
            {
                m_giftTipObject = value;
            }
        }

        public float GiftDisableDelay
        {
            get
            {
                return m_giftDisableDelay;
            }
            set
            {
                m_giftDisableDelay = value;
            }
        }

        /// <summary>
        /// The four button properties give outside code read and write access to the serialized
        /// buttons, including replacing them at runtime.
        /// </summary>
        public Button GreenGiftButton
        {
            get
            {
                return m_greenGiftButton;
            }
            set
            {
                m_greenGiftButton = value;
            }
        }

        public Button BlueGiftButton
        {
            get
            {
                return m_BlueGiftButton;
            }
            set
            {
                m_BlueGiftButton = value;
            }
        }

        public Button RegularImproveGiftButton
        {
            get
            {
                return m_RegularImproveGiftButton;
            }
            set
            {
                m_RegularImproveGiftButton = value;
            }
        }

        public Button RegularFixGiftButton
        {
            get
            {
                return m_RegularFixGiftButton;
            }
            set
            {
                m_RegularFixGiftButton = value;
            }
        }
    }
}
