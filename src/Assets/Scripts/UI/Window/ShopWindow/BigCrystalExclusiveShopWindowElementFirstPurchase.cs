/*
 * Runs a crystal shop entry that can also show a first-purchase multiplier offer on top of its
 * base element's badges. Initialize reads whether the crystals first-purchase offer is active
 * before the base setup runs, and stores the answer in m_isX3OfferValid. When the offer is active,
 * a ribbon shows the multiplier and a looping tween alternates two label texts.
 * SetCurrentOfferVisualType then restyles the badges and, only while that flag is set, the x3
 * label. OnDestroy kills the looping tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using I2.Loc;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.UI.Window.ShopWindow
{
    public sealed class BigCrystalExclusiveShopWindowElementFirstPurchase : BigCrystalExclusiveShopWindowElement
    {
        [Header("First Purchase Offer")]
        [SerializeField]
        private GameObject m_firstPurchaseRibbon;
        [SerializeField]
        private TextMeshProUGUI m_firstPurchaseRibbonText;

        [Header("X3 Label")]
        [SerializeField]
        private Image m_x3TextBackImage;
        [SerializeField]
        private TextMeshProUGUI m_x3LabelText;
        [SerializeField]
        private RectTransform m_x3LabelTextRect;
        [SerializeField]
        private CanvasGroup m_x3TextCanvasGroup;

        private int m_currentX3TextIndex;
        private Sequence m_x3TextSequence;
        private bool m_isX3OfferValid;

        public override void Initialize(ShopWindowElementType type, global::System.Action onBuyItem)
        {
            // Runs first so that m_isX3OfferValid is already set in case the base setup reaches
            // SetCurrentOfferVisualType.
            SetupFirstPurchaseOffer();

            base.Initialize(type, onBuyItem);
        }

        private void SetupFirstPurchaseOffer()
        {
            bool isCrystalsOfferActive = Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals);

            m_firstPurchaseRibbon.SetActive(isCrystalsOfferActive);

            if (isCrystalsOfferActive == true)
            {
                // With a coefficient of 3, the ribbon reads "x3".
                m_firstPurchaseRibbonText.text = $"x{Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.GetMultiplyCoefficient(FirstPurchaseOfferType.Crystals)}";
                AnimateX3Text();
            }

            m_isX3OfferValid = isCrystalsOfferActive;
        }

        protected override void SetCurrentOfferVisualType(SpecialOfferType offerType)
        {
            var data = m_specialOffersContainer.GetCurrentOfferData(offerType);

            // With no data for this offer type, every badge stays as it was.
            if (data == null)
            {
                return;
            }

            m_saleBadge.SetActive(false);
            m_offerBadgeObject.SetActive(true);
            m_offerBadgeText.text = LocalizationManager.GetTranslation(data.OfferBadgeLocalizationKey);
            m_offerBadgeText.fontMaterial = data.BadgeFondMaterial;
            m_offerRibbonText.fontMaterial = data.RibbonFondMaterial;
            m_offerBadgeImage.material = data.OfferBadgeMaterial;
            m_offerRibbonImage.material = data.OfferRibbonMaterial;

            // The x3 label only gets offer styling while the first-purchase offer was active at
            // setup.
            if (m_isX3OfferValid == true)
            {
                m_x3TextBackImage.sprite = data.X3TextCoverRibbon;
                m_x3LabelText.fontMaterial = data.X3TextMaterial;
            }
        }

        private void OnDestroy()
        {
            // The sequence loops forever and ignores time scale, so it has to be killed
            // explicitly.
            m_x3TextSequence?.Pause();
            m_x3TextSequence?.Kill();
        }

        private void AnimateX3Text()
        {
            // The sequence is built only once, and later calls just reset the text index so the
            // cycle restarts on the first-purchase text. Each loop hides the label at once, swaps
            // its text, then punches and fades it in together over 1 s. It waits 2 s before
            // repeating, so one cycle lasts 3 s.
            m_currentX3TextIndex = 0;

            if (m_x3TextSequence == null)
            {
                m_x3TextSequence = DOTween.Sequence();
                m_x3TextSequence.SetEase(Ease.OutBack);
                m_x3TextSequence.SetUpdate(isIndependentUpdate: true);
                m_x3TextSequence.AppendCallback(() => FadeText(0));
                m_x3TextSequence.AppendCallback(SetCorrectText);
                m_x3TextSequence.Append(AnimateJumpText());
                m_x3TextSequence.Join(AnimateFade(1));
                m_x3TextSequence.AppendInterval(2f);
                m_x3TextSequence.SetLoops(-1);
                m_x3TextSequence.Play();
            }
        }

        private void SetCorrectText()
        {
            // Toggles between the two texts, so the first loop shows the first-purchase label, the
            // second shows "300% …", and so on.
            if (m_currentX3TextIndex == 0)
            {
                m_currentX3TextIndex = 1;
                m_x3LabelText.text = LocalizationManager.GetTranslation("common/first_purchase_label_text");
            }
            else
            {
                m_currentX3TextIndex = 0;
                m_x3LabelText.text = $"{300}% {LocalizationManager.GetTranslation("common/reward_lable")}";
            }
        }

        private void FadeText(int endValue)
        {
            m_x3TextCanvasGroup.alpha = endValue;
        }

        private Tween AnimateJumpText()
        {
            // The punch vector is a 3-unit offset on y alone, not added to the anchored position.
            Vector2 endValue = Vector2.zero;

            endValue.y += 3;

            // The punch lasts 1 s with vibrato 6 and elasticity 1.
            return m_x3LabelTextRect.DOPunchAnchorPos(endValue, 1f, 6, 1f).Play();
        }

        private Tween AnimateFade(int endValue)
        {
            // Fades the canvas group alpha to endValue over 1 s. The sequence joins it to the
            // punch so both run together.
            return m_x3TextCanvasGroup.DOFade(endValue, 1f).Play();
        }
    }
}
