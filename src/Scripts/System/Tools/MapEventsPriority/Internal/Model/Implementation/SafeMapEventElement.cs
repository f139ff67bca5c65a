/*
 * Drives the strongbox (safe) button on the map. The button shows once the STRONGBOX_FIRST_SHOWN
 * game-state key exists, a hint icon shows when the profile's crystal count reaches
 * STRONGBOX_MAX_CRYSTALS, and a royal club bonus label shows the strongbox rate. Initialize
 * subscribes handlers to EventHolder events and to the button click, Dispose removes the same set,
 * and UpdateElement refreshes everything on demand. The royal label is set at once by
 * SwitchRoyalSafeLabel. The same switch event also starts an async sequence that waits for popups
 * and pooled windows to clear, flies a particle to the label and fades the label in.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Popup;
using Assets.Scripts.UI;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Model.Implementation
{
    public sealed class SafeMapEventElement : Scripts.System.Tools.MapEventsPriority.Internal.Abstraction.AbstractMapEventElement
    {
        [SerializeField]
        private Button m_safeWindowButton;

        [SerializeField]
        private GameObject m_safeFullHintIcon;

        [SerializeField]
        private CanvasGroup m_safeRoyalLabelCanvasGroup;

        [SerializeField]
        private GameObject m_safeRoyalLabelObject;

        [SerializeField]
        private TextMeshProUGUI m_safeRoyalLabelText;

        [SerializeField]
        private RectTransform m_safeRoyalLabelEndParticlePos;

        [SerializeField]
        private float m_safeRoyalParticleFlyDelay = 0.4f;

        [SerializeField]
        private float m_safeRoyalLabelFadeDuration = 0.65f;

        [SerializeField]
        private GameObject m_animatedSafePrefab;

        /// <summary>
        /// Filled by Construct; Initialize, UpdateElement and every handler read these, so
        /// injection must happen before any of them runs.
        /// </summary>
        private EventHolder m_eventsHolder;
        private DataBaseHolder m_dataBaseHolder;
        private GlobalConst m_globalConst;
        private AudioController m_audioController;
        private IRoyalClubController m_royalClubController;
        private FeatureConfigManager m_featureConfigManager;
        private PopupQueueController m_popupQueueController;
        private UIController m_uiController;

        [Zenject.Inject]
        private void Construct(
            EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            IRoyalClubController royalClubController,
            GlobalConst globalConst,
            PopupQueueController popupQueueController)
        {
            m_eventsHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;

            m_royalClubController = royalClubController;
            m_featureConfigManager = featureConfigManager;
            m_popupQueueController = popupQueueController;
            
            // The audio and UI controllers come from the application singleton, not from
            // injection; TriggerAwaitSafeAnimation later reads m_uiController for the window pool
            // and the effects parent.
            m_audioController = Singleton<ApplicationContainer>.Instance.AudioController;
            m_uiController = Singleton<ApplicationContainer>.Instance.UIController;
        }
        
        public override void Initialize()
        {
            m_eventsHolder.OnLoadingScreenFinishEvent += OnLoadingFinished;
            m_eventsHolder.OnUpdateSafeStateEvent += UpdateCurrentSafeState;
            m_eventsHolder.OnSwitchRoyalClubSafeLabelEvent += SwitchRoyalSafeLabel;
            // Both handlers listen to the same event. The label state is applied immediately, and
            // the async animation may later reset its alpha to 0 and fade it back in.
            m_eventsHolder.OnSwitchRoyalClubSafeLabelEvent += EnableRoyalSafeViewWithDelay;
            m_safeWindowButton.onClick.AddListener(OnSafeWindowButtonClick);
        }

        public override void UpdateElement()
        {
            bool hasStrongbox = m_dataBaseHolder.GameState.HasKey(m_globalConst.STRONGBOX_FIRST_SHOWN);
            m_safeWindowButton.gameObject.SetActive(hasStrongbox);

            SwitchRoyalSafeLabel();
            UpdateCurrentSafeState();
        }

        /// <summary>
        /// Removes exactly the handlers added in Initialize, so EventHolder stops calling into this
        /// element after disposal.
        /// </summary>
        public override void Dispose()
        {
            m_eventsHolder.OnLoadingScreenFinishEvent -= OnLoadingFinished;
            m_eventsHolder.OnUpdateSafeStateEvent -= UpdateCurrentSafeState;
            m_eventsHolder.OnSwitchRoyalClubSafeLabelEvent -= SwitchRoyalSafeLabel;
            m_eventsHolder.OnSwitchRoyalClubSafeLabelEvent -= EnableRoyalSafeViewWithDelay;
            m_safeWindowButton.onClick.RemoveListener(OnSafeWindowButtonClick);
        }

        /// <summary>
        /// The isAnimated flag is ignored here; finishing the loading screen only refreshes the
        /// button and the hint icon.
        /// </summary>
        private void OnLoadingFinished(bool isAnimated)
        {
            UpdateCurrentSafeState();
        }
        
        private void OnSafeWindowButtonClick()
        {
            m_audioController.PlaySound(m_globalConst.BUTTON_CLICK);
            m_eventsHolder.OnShowSafeWindow(false);
        }

        private void UpdateCurrentSafeState()
        {
            int safeCrystalCount = m_dataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount;
            bool hasStrongbox = m_dataBaseHolder.GameState.HasKey(m_globalConst.STRONGBOX_FIRST_SHOWN);
            // Full means at or above the cap. For example, with a cap of 10, a count of 10 or 12
            // shows the hint and 9 hides it.
            bool hasFullSafeCrystals = safeCrystalCount >= m_globalConst.STRONGBOX_MAX_CRYSTALS;

            m_safeFullHintIcon.SetActive(hasFullSafeCrystals);
            m_safeWindowButton.gameObject.SetActive(hasStrongbox);
        }

        /// <summary>
        /// Fire-and-forget: the handler returns at once, and the sequence runs on without being
        /// awaited or cancelled.
        /// </summary>
        private void EnableRoyalSafeViewWithDelay()
        {
            TriggerAwaitSafeAnimation().Forget();
        }

        private async UniTask TriggerAwaitSafeAnimation()
        {
            // Both waits poll every frame until no popup sequence is running and the UI window
            // pool is empty, so the effect does not start under an open window.
            await UniTask.WaitWhile(() => m_popupQueueController.IsPopupSequenceActive);
            await UniTask.WaitWhile(() => m_uiController.PoolWindowNew.Count > 0);
            
            // The particle prefab is parented to the UI effects container and starts at the world
            // origin before flying to the label's anchor.
            var plusCrystalParticle =
                Instantiate(m_animatedSafePrefab, Vector3.zero, Quaternion.identity, m_uiController.Effects).GetComponent<ParticleSystem>();
            
            plusCrystalParticle.transform.position = Vector3.zero;
            plusCrystalParticle.Play();

            // The move runs for CRYSTAL_FLY_ANIMATION_DURATION, and its completion stops and
            // destroys this particle instance, so each call creates and removes its own copy.
            plusCrystalParticle.transform.DOMove(m_safeRoyalLabelEndParticlePos.position,
                    m_globalConst.CRYSTAL_FLY_ANIMATION_DURATION)
                .SetAutoKill()
                .OnComplete
                (() =>
                    {
                        plusCrystalParticle.Stop();
                        Destroy(plusCrystalParticle.gameObject);
                    }
                );

            // The label appears m_safeRoyalParticleFlyDelay seconds (0.4 by default) after launch,
            // independent of the fly duration. With a longer flight, the fade starts while the
            // particle is still moving.
            await UniTask.Delay(TimeSpan.FromSeconds(m_safeRoyalParticleFlyDelay));

            // Starting at alpha 0 lets the DOFade below run from invisible to fully visible over
            // m_safeRoyalLabelFadeDuration (0.65 s by default).
            m_safeRoyalLabelObject.SetActive(true);
            m_safeRoyalLabelCanvasGroup.alpha = 0f;
            m_safeRoyalLabelText.text = $"+{m_globalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT}%";
            
            m_safeRoyalLabelCanvasGroup.DOFade(1f, m_safeRoyalLabelFadeDuration)
                .SetAutoKill();
        }

        /// <summary>
        /// The feature flag picks which royal club check grants the label: a purchased offer when
        /// RoyalClubNewOfferEnabled is off, a subscription when it is on. Apart from that check,
        /// both branches either show the same text at full alpha or hide the label at alpha 0.
        /// </summary>
        private void SwitchRoyalSafeLabel()
        {
            if (!m_featureConfigManager.Config.RoyalClubNewOfferEnabled)
            {
                if (m_royalClubController.IsOfferPurchased())
                {
                    m_safeRoyalLabelObject.SetActive(true);
                    m_safeRoyalLabelCanvasGroup.alpha = 1f;
                    m_safeRoyalLabelText.text = $"+{m_globalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT}%";
                }
                else
                {
                    m_safeRoyalLabelObject.SetActive(false);
                    m_safeRoyalLabelCanvasGroup.alpha = 0f;
                }
            }
            else
            {
                if (m_royalClubController.IsOfferSubscribed())
                {
                    m_safeRoyalLabelObject.SetActive(true);
                    m_safeRoyalLabelCanvasGroup.alpha = 1f;
                    m_safeRoyalLabelText.text = $"+{m_globalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT}%";
                }
                else
                {
                    m_safeRoyalLabelObject.SetActive(false);
                    m_safeRoyalLabelCanvasGroup.alpha = 0f;
                }
            }
        }
    }
}
