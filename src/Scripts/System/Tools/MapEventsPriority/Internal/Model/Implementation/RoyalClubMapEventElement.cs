/*
 * Drives the map button for the subscription offer. Construct stores the services, and Initialize
 * subscribes to the switch-button event, the product-purchased event and the click. Dispose
 * removes those subscriptions and also disposes the no-ads service. Each switch asks the popup
 * controller whether the subscription icon may show. If so, it shows one of three looks:
 * subscribed, holding crowns with the count shown, or neither, where a Spine crown animation
 * cycles through three clips. Otherwise the element is reported finished. Clicking opens the
 * subscription popup.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Popup;
using Assets.Scripts.System.Tools.Purchasing;
using Scripts.System.Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Abstraction;
using Scripts.System.Tools.NoAds.Abstraction;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Model.Implementation
{
    public sealed class RoyalClubMapEventElement : AbstractMapEventElement
    {
        [SerializeField] private Button m_royalClubButton;
        [SerializeField] private TextMeshProUGUI m_royalClubCrownText;
        [SerializeField] private SkeletonGraphic m_regularRoyalImageAnimated;
        [SerializeField] private GameObject m_purchasedRoyalImage;
        [SerializeField] private GameObject m_counterLabelRoyalImage;
        [SerializeField] private GameObject m_unlimitedImageRoyalImage;
        [SerializeField] private TextMeshProUGUI m_royalClubTimerText;
        [SerializeField] private GameObject m_royalClubNoAdsBadge;
        [SerializeField] private GameObject m_oldRoyalOfferView;
        [SerializeField] private GameObject m_newRoyalOfferView;
        
        private EventHolder m_eventsHolder;
        private FeatureConfigManager m_featureConfigManager;
        private IPopupShowController m_popupShowController;
        private IRoyalClubController m_royalClubController;
        private PurchaseController m_purchaseController;
        private IMapsEventPriorityService m_mapEventsSystem;
        private INoAdsService m_noAdsService;
        
        /// <summary>
        /// Clip names played one after another on track 0, wrapping back to the first after the
        /// last.
        /// </summary>
        private readonly IReadOnlyList<string> m_royalCrownAnimationNames = new List<string> { "1", "2", "3" };
        /// <summary>
        /// Position in m_royalCrownAnimationNames that the completion handler advances from; it
        /// starts at 0.
        /// </summary>
        private int m_currentRoyalAnimationIndex;
        
        [Inject]
        private void Construct(EventHolder eventHolder,
                               FeatureConfigManager featureConfigManager,
                               IPopupShowController popupShowController,
                               IRoyalClubController royalClubController,
                               IMapsEventPriorityService mapsEventPriorityService,
                               INoAdsService noAdsService)
        {
            m_noAdsService = noAdsService;
            m_eventsHolder = eventHolder;
            m_featureConfigManager = featureConfigManager;
            m_popupShowController = popupShowController;
            m_royalClubController = royalClubController;
            m_mapEventsSystem = mapsEventPriorityService;
            // Taken from the ApplicationContainer singleton rather than injected.
            m_purchaseController = ApplicationContainer.Instance.PurchaseController;
        }
        
        public override void Initialize()
        {
            m_eventsHolder.OnSwitchRoyalClubButtonEvent += SwitchRoyalClubButton;
            m_eventsHolder.OnProductPurchasedEvent += OnProductPurchased;
            m_royalClubButton.onClick.AddListener(OnRoyalClubButtonClick);
        }

        public override void UpdateElement()
        {
            SwitchRoyalClubButton();
        }

        public override void Dispose()
        {
            // Dispose also disposes the injected no-ads service before removing the subscriptions.
            m_noAdsService.Dispose();
            m_eventsHolder.OnSwitchRoyalClubButtonEvent -= SwitchRoyalClubButton;
            m_eventsHolder.OnProductPurchasedEvent -= OnProductPurchased;
            m_royalClubButton.onClick.RemoveListener(OnRoyalClubButtonClick);
        }

        private void SwitchRoyalClubButton()
        {
            // Whether the subscription icon may show decides both the button's visibility and
            // whether the element is reported finished.
            var canShow = m_popupShowController.IsPopupIconVisible(PopupType.SubscriptionOffer);
            m_royalClubButton.gameObject.SetActive(canShow);
            
            if (canShow)
            {
                SetUpRoyalContentButton();
            }
            else
            {
                m_mapEventsSystem.CloseFinishedElement(Internal.Data.MapEventType.RoyalOffer);
            }
        }
        
        private void SetUpRoyalContentButton()
        {
            // Only the new view is used; the old one is always hidden here.
            m_oldRoyalOfferView.SetActive(false);
            m_newRoyalOfferView.SetActive(true);

            // A subscribed player sees the counter, purchased and unlimited images, with the crown
            // text and the animation hidden.
            if (m_royalClubController.IsOfferSubscribed())
            {
                m_counterLabelRoyalImage.SetActive(true);
                m_purchasedRoyalImage.SetActive(true);
                m_unlimitedImageRoyalImage.SetActive(true);
                m_royalClubCrownText.gameObject.SetActive(false);
                m_regularRoyalImageAnimated.gameObject.SetActive(false);
            }
            else
            {
                // HaveCrowns chooses the branch; the count is written only when it is true.
                var haveCrowns = m_royalClubController.RoyalCrownsController.HaveCrowns();
                var royalCrownCount = m_royalClubController.RoyalCrownsController.CrownsCount;
                
                if (haveCrowns)
                {
                    m_counterLabelRoyalImage.SetActive(true);
                    m_royalClubCrownText.text = royalCrownCount.ToString();
                    m_royalClubCrownText.gameObject.SetActive(true);
                    m_purchasedRoyalImage.SetActive(true);
                    m_regularRoyalImageAnimated.gameObject.SetActive(false);
                    m_unlimitedImageRoyalImage.SetActive(false);
                }
                else
                {
                    m_regularRoyalImageAnimated.gameObject.SetActive(true);
                    // Always asks for the first clip. PlayRoyalCrownAnimation returns early if
                    // that clip is already current on track 0, so repeated switches do not restart
                    // it.
                    PlayRoyalCrownAnimation(m_royalCrownAnimationNames[0]);
                    
                    m_counterLabelRoyalImage.SetActive(false);
                    m_royalClubCrownText.gameObject.SetActive(false);
                    m_purchasedRoyalImage.SetActive(false);
                    m_unlimitedImageRoyalImage.SetActive(false);
                }
            }
        }

        private void PlayRoyalCrownAnimation(string animationName)
        {
            // GetCurrent returns null when track 0 is empty; the null-conditional then makes the
            // name check false, so the clip starts.
            var currentAnimation = m_regularRoyalImageAnimated.AnimationState.GetCurrent(0);
            if (currentAnimation?.Animation.Name == animationName)
            {
                return;
            }
            
            // Subscribed before the non-looping clip starts; RoyalCrownAnimationComplete removes
            // this subscription when a completion arrives.
            m_regularRoyalImageAnimated.AnimationState.Complete += RoyalCrownAnimationComplete;
            m_regularRoyalImageAnimated.AnimationState.SetAnimation(0, animationName, false);
        }

        private void RoyalCrownAnimationComplete(TrackEntry trackEntry)
        {
            m_regularRoyalImageAnimated.AnimationState.Complete -= RoyalCrownAnimationComplete;
            
            // Example: index 2 gives (2 + 1) % 3 = 0, so clip "3" is followed by "1".
            m_currentRoyalAnimationIndex = (m_currentRoyalAnimationIndex + 1) % m_royalCrownAnimationNames.Count;
            PlayRoyalCrownAnimation(m_royalCrownAnimationNames[m_currentRoyalAnimationIndex]);
        }

        private void OnProductPurchased(ProductID productId)
        {
            // Any purchase refreshes the no-ads service; the product id is not checked.
            m_noAdsService.HandleUpdate();
        }
        
        private void OnRoyalClubButtonClick()
        {
            // Opens the same popup type that SwitchRoyalClubButton checks for visibility.
            m_popupShowController.ShowPopup(PopupType.SubscriptionOffer);
        }
    }
}
