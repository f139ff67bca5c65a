/*
 * Shows one reward slot of the popup and turns its button taps into the OnAdButtonClick event.
 * Initialize stores the slot index, builds the animated royal element and subscribes both buttons,
 * and Dispose removes those listeners. A slot shows either a free claim button or an ad button and
 * is painted in one of three looks: active, inactive (gray, with claim text) or used. The free
 * button raises the event at once, while the ad button first awaits the royal element's click
 * handling. PlayImageCollectAnimation animates a taken reward and ends with the watched overlay
 * shown.
 */
using Assets.Scripts.System.Application;
using UI.Spine_Elements.AnimatedRoyalElement;
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using I2.Loc;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Elements.WaterFall
{
    public sealed class WaterFallPopupElement : MonoBehaviour
    {
        /// <summary>
        /// Localization keys for the button label: taken in the used look, claim in the other two.
        /// </summary>
        private const string TAKEN_LOCALIZED_KEY = "common/taken_button_text";
        private const string CLAIM_LOCALIZED_KEY = "common/claim_button";

        [Header("Content")]
        [SerializeField] private Image m_backImage = default;
        [SerializeField] private Image m_rewardImage = default;
        [SerializeField] private Button m_adButton = default;
        [SerializeField] private Button m_firstClaimButton = default;
        [SerializeField] private RectTransform m_textButtonHolder = default;
        [SerializeField] private TextMeshProUGUI m_adText = default;
        /// <summary>
        /// Faded by the tick-status helper and by the collect animation; the helper skips it when
        /// it is unassigned.
        /// </summary>
        [SerializeField] private CanvasGroup m_watchedCanvasGroup = default;

        [Header("Element Decor Part")]
        [SerializeField] private GameObject m_collectedTickObject = default;
        [SerializeField] private Sprite m_activeBackImage = default;
        [SerializeField] private Sprite m_inActiveBackImage = default;
        [SerializeField] private Color m_activeColor = default;
        [SerializeField] private Color m_inActiveColor = default;
        [SerializeField] private Material m_bwImageMaterial = default;
        [SerializeField] private Material m_regularAdFontMaterial = default;
        [SerializeField] private Material m_bwAdFontMaterial = default;
        /// <summary>
        /// These images get the black-and-white material in the inactive and used looks, and the
        /// default material again in the active look.
        /// </summary>
        [SerializeField] private List<Image> m_elementsToPaintBW = default;
        /// <summary>
        /// These images are tinted with the look's color, and the ad text gets the same tint.
        /// </summary>
        [SerializeField] private List<Image> m_elementsToChangeColor = default;

        [Header("Royal Club")]
        [SerializeField] private GameObject m_adIcon = default;
        [SerializeField] private AnimatedRoyalElement m_animatedRoyalElement = default;

        public RectTransform TextParent => m_textButtonHolder;
        public int RewardIndex { get; private set; }

        /// <summary>
        /// Raised by both buttons; it starts with an empty handler, so no null check is needed.
        /// </summary>
        public event Action OnAdButtonClick = () => { };

        public void Initialize(int index)
        {
            RewardIndex = index;
            m_animatedRoyalElement.Construct();
            SubscribeButtons();
        }

        public void Dispose()
        {
            UnSubscribeButtons();
        }

        public void SetRewardSprite(Sprite rewardSprite)
        {
            m_rewardImage.sprite = rewardSprite;
        }

        /// <summary>
        /// True shows the ad button and false shows the free claim button; only one of them is
        /// active at a time.
        /// </summary>
        public void SetCurrentButton(bool isFreeButtonClaimed)
        {
            if (isFreeButtonClaimed == true)
            {
                SetAdButtonView();
            }
            else
            {
                SetFreeButtonView();
            }
        }

        public void SetOthersButton()
        {
            SetAdButtonView();
        }

        private void SetFreeButtonView()
        {
            m_adButton.gameObject.SetActive(false);
            m_firstClaimButton.gameObject.SetActive(true);
        }

        private void SetAdButtonView()
        {
            m_firstClaimButton.gameObject.SetActive(false);
            m_adButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Used look: the button is off, the inactive back is shown, the watched overlay is
        /// visible, gray material and color are applied, the royal element and ad icon are hidden,
        /// and the label reads the taken text.
        /// </summary>
        public void SetUsedView()
        {
            UpdateButtonClickStatus(false);
            UpdateElementBack(m_inActiveBackImage);
            UpdateCollectedTickStatus(true);
            UpdateAllBWMaterial(m_bwImageMaterial);
            UpdateAllElementsColor(m_inActiveColor);
            m_animatedRoyalElement.gameObject.SetActive(false);
            m_adIcon.SetActive(false);
            UpdateCollectedTickStatus(true);

            SetAdText(TAKEN_LOCALIZED_KEY, m_bwAdFontMaterial);
        }

        /// <summary>
        /// The ad icon shows only when the royal club controller reports no purchase, subscription
        /// or crowns. The royal element gets the infinite-count constant here but 0 in the inactive
        /// look.
        /// </summary>
        public void SetActiveView()
        {
            UpdateButtonClickStatus(true);
            UpdateElementBack(m_activeBackImage);
            UpdateCollectedTickStatus(false);
            UpdateAllBWMaterial(null);
            UpdateAllElementsColor(m_activeColor);
            SetAdText(CLAIM_LOCALIZED_KEY, m_regularAdFontMaterial);
            m_animatedRoyalElement.gameObject.SetActive(true);
            var isSubscribedOrPurchased = Singleton<ApplicationContainer>.Instance.RoyalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();
            m_adIcon.SetActive(isSubscribedOrPurchased == false);
            m_animatedRoyalElement.Initialize(Singleton<ApplicationContainer>.Instance.GlobalConst.ROYAL_CLUB_INFINITE_COUNT_VALUE);
        }

        /// <summary>
        /// The inactive look keeps the active color but uses the gray materials, a non-clickable ad
        /// button and the claim label in the gray font.
        /// </summary>
        public void SetInActiveView()
        {
            UpdateButtonClickStatus(false);
            UpdateElementBack(m_inActiveBackImage);
            UpdateCollectedTickStatus(false);
            UpdateAllBWMaterial(m_bwImageMaterial);
            UpdateAllElementsColor(m_activeColor);
            m_animatedRoyalElement.gameObject.SetActive(true);
            var isSubscribedOrPurchased = Singleton<ApplicationContainer>.Instance.RoyalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();
            m_adIcon.SetActive(isSubscribedOrPurchased == false);
            m_animatedRoyalElement.Initialize(0);
            SetAdText(CLAIM_LOCALIZED_KEY, m_bwAdFontMaterial);
        }

        private void UpdateElementBack(Sprite sprite)
        {
            m_backImage.sprite = sprite;
        }

        /// <summary>
        /// Passing null lets each Image fall back to its default UI material.
        /// </summary>
        private void UpdateAllBWMaterial(Material material)
        {
            foreach (var image in m_elementsToPaintBW)
            {
                image.material = material;
            }
        }

        private void UpdateAllElementsColor(Color color)
        {
            foreach (var image in m_elementsToChangeColor)
            {
                image.color = color;
            }

            m_adText.color = color;
        }

        /// <summary>
        /// Sets the watched overlay's alpha to 1 or 0, and does nothing when the overlay is not
        /// assigned.
        /// </summary>
        private void UpdateCollectedTickStatus(bool isActive)
        {
            if (m_watchedCanvasGroup == null)
            {
                return;
            }

            if (isActive)
            {
                m_watchedCanvasGroup.alpha = 1;
            }
            else
            {
                m_watchedCanvasGroup.alpha = 0;
            }
        }

        private void SetAdText(string localizationKey, Material adTextMaterial)
        {
            m_adText.fontMaterial = adTextMaterial;
            m_adText.text = LocalizationManager.GetTranslation(localizationKey);
        }

        /// <summary>
        /// Only the ad button is affected; the free claim button disables itself when pressed.
        /// </summary>
        private void UpdateButtonClickStatus(bool isInterractable)
        {
            m_adButton.interactable = isInterractable;
        }

        private void SubscribeButtons()
        {
            m_adButton.onClick.AddListener(OnAdButtonClickHandle);
            m_firstClaimButton.onClick.AddListener(OnFirstRewardClaimClickHandle);
        }

        private void UnSubscribeButtons()
        {
            m_adButton.onClick.RemoveListener(OnAdButtonClickHandle);
            m_firstClaimButton.onClick.RemoveListener(OnFirstRewardClaimClickHandle);
        }

        private void OnAdButtonClickHandle()
        {
            TriggerAdAsync().Forget();
        }

        /// <summary>
        /// The button disables itself before raising the event, so repeated taps do not raise it
        /// again.
        /// </summary>
        private void OnFirstRewardClaimClickHandle()
        {
            m_firstClaimButton.interactable = false;
            OnAdButtonClick();
        }

        /// <summary>
        /// The ad button is disabled before the await, so taps during the royal element's handling
        /// cannot start a second run; the event is raised only after that handling completes.
        /// </summary>
        private async UniTask TriggerAdAsync()
        {
            m_adButton.interactable = false;
            await m_animatedRoyalElement.OnButtonClicked();
            OnAdButtonClick();
        }

        /// <summary>
        /// Hides the watched overlay, then animates a copy of the reward image so the original
        /// stays in place.
        /// </summary>
        public void PlayImageCollectAnimation()
        {
            UpdateCollectedTickStatus(false);

            // The copy gets its own Canvas with sorting order 25 so it draws above its siblings,
            // plus a CanvasGroup for fading.
            var animatedRewardImage = UnityEngine.Object.Instantiate(m_rewardImage, m_rewardImage.gameObject.transform.parent);
            var canvas = animatedRewardImage.gameObject.AddComponent<Canvas>();
            var canvasGroup = animatedRewardImage.gameObject.AddComponent<CanvasGroup>();
            var rect = animatedRewardImage.GetComponent<RectTransform>();

            canvas.overrideSorting = true;
            canvas.sortingOrder = 25;
            canvasGroup.alpha = 1f;

            // The target is 1.3 heights above the current anchored y, e.g. y 20 and height 100
            // give 150.
            var yMoveValue = rect.anchoredPosition.y + (rect.sizeDelta.y * 1.3f);
            var tweenTime = 0.6f;
            var tweenSubTime = 0.4f;
            var punchTime = 0.1f;
            var maxScale = new Vector3(1.1f, 1.1f, 1.1f);
            var minScale = new Vector3(0.8f, 0.8f, 0.8f);
            var punchScaleValue = new Vector3(0.1f, 0.1f, 0.1f);

            // Timeline: grow to 1.1 in 0.4 s, punch for 0.1 s, shrink to 0.8 in 0.4 s, then rise
            // for 0.6 s while the copy fades out and the watched overlay fades in, 1.5 s in total.
            var sequence = DOTween.Sequence();
            sequence.Append(rect.DOScale(maxScale, tweenSubTime));
            sequence.Append(rect.DOPunchScale(punchScaleValue, punchTime, 0, 0f));
            sequence.Append(rect.DOScale(minScale, tweenSubTime));
            sequence.Append(rect.DOLocalMoveY(yMoveValue, tweenTime));
            sequence.Join(canvasGroup.DOFade(0, tweenTime));
            canvasGroup.interactable = false;
            sequence.Join(canvasGroup.DOFade(0, tweenTime));
            sequence.Join(m_watchedCanvasGroup.DOFade(1f, tweenTime));
            // At the end the copy is only deactivated, not destroyed.
            sequence.SetAutoKill(true).OnComplete(() =>
            {
                rect.gameObject.SetActive(false);
            });
        }
    }
}
