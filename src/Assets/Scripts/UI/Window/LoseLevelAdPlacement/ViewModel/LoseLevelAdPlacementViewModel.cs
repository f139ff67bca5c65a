/*
 * A serializable bag of Inspector-assigned references that the lose-level ad placement window and
 * its mediator read. Buttons, hint objects, texts, ticket models, materials and the locked-tip and
 * royal widgets are exposed only through getters, so callers can change the components' state but
 * cannot swap the references. The window's Construct fills ThisWindow, the only settable member,
 * before the mediator receives the model.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement.Model;
using Spine.Unity;
using TMPro;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LoseLevelAdPlacement.ViewModel
{
    [Serializable]
    public class LoseLevelAdPlacementViewModel : ILoseLevelAdPlacementViewModel
    {
        [Header("Buttons")]
        [SerializeField] private Button m_continueButton;
        [SerializeField] private Button m_watchAdButton;
        
        [Header("Game Objects")]
        [SerializeField] private GameObject m_watchAdButtonObject;
        [SerializeField] private GameObject m_watchAdHintObject;
        [SerializeField] private GameObject m_watchAdLineHintObject;

        [Header("Text Components")] 
        [SerializeField] private TextMeshProUGUI m_bodyText;
        [SerializeField] private TextMeshProUGUI m_watchAddTimeText;
        
        [Header("Tickets")]
        [SerializeField] private List<LoseLevelAdPlacementTicketModel> m_ticketModels;
        
        [Header("First Ticket Content")]
        [SerializeField] private GameObject m_extraTimeHolder;
        [SerializeField] private GameObject m_extraMatchHolder;

        [Header("Materials")]
        [SerializeField] private Material m_bwImageMaterial;

        [Header("Raycast Blocker")]
        [SerializeField] private GameObject m_raycastBlocker;

        [Header("Locked Tip")]
        [SerializeField] private GameObject m_lockedTipHolder;
        [SerializeField] private TextMeshProUGUI m_tipHeaderText;
        [SerializeField] private TextMeshProUGUI m_tipBodyText;
        /// <summary>
        /// The value of 1 is only the default for a newly added component; a value serialized in
        /// the Inspector replaces it.
        /// </summary>
        [SerializeField] private float m_tipDisplayDuration = 1f;

        [Header("Royal")]
        [SerializeField] private GameObject m_adImage;
        [SerializeField] private AnimatedRoyalElement m_royalElement;
        [SerializeField] private Material m_alternativeBWMaterial;
        /// <summary>
        /// These images are the ones meant to receive AlternativeBwMaterial instead of
        /// BwImageMaterial.
        /// </summary>
        [SerializeField] private List<Image> m_imagesForAlternativeBWColor;
        [SerializeField] private TextMeshProUGUI m_adButtonText;
        /// <summary>
        /// This regular and black-and-white pair serves the ad button alone, apart from the image
        /// materials.
        /// </summary>
        [SerializeField] private Material m_adButtonRegularMaterial;
        [SerializeField] private Material m_adButtonBWMaterial;
        
        /// <summary>
        /// This is the only member with a setter; every other property just returns its serialized
        /// field.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        
        public Button ContinueButton => m_continueButton;
        public Button WatchAdButton => m_watchAdButton;
        public GameObject WatchAdButtonObject => m_watchAdButtonObject;
        
        public GameObject WatchAdHintObject => m_watchAdHintObject;
        public GameObject WatchAdLineHintObject => m_watchAdLineHintObject;
        
        public TextMeshProUGUI BodyText => m_bodyText;
        public TextMeshProUGUI WatchAddTimeText => m_watchAddTimeText;
        
        public List<LoseLevelAdPlacementTicketModel> TicketModels => m_ticketModels;
        
        public GameObject ExtraTimeHolder => m_extraTimeHolder;
        public GameObject ExtraMatchHolder => m_extraMatchHolder;

        public Material BwImageMaterial => m_bwImageMaterial;

        public GameObject RaycastBlocker => m_raycastBlocker;

        public GameObject LockedTipHolder => m_lockedTipHolder; 
        public TextMeshProUGUI TipHeaderText => m_tipHeaderText;
        public TextMeshProUGUI TipBodyText => m_tipBodyText;
        public float TipDisplayDuration => m_tipDisplayDuration;

        public GameObject ADImage => m_adImage;
        public AnimatedRoyalElement RoyalElement => m_royalElement;
        public Material AlternativeBwMaterial => m_alternativeBWMaterial;
        public List<Image> ImagesForAlternativeBwColor => m_imagesForAlternativeBWColor;
        public TextMeshProUGUI ADButtonText => m_adButtonText;
        public Material ADButtonRegularMaterial => m_adButtonRegularMaterial;
        public Material ADButtonBwMaterial => m_adButtonBWMaterial;
    }
}
