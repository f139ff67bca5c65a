/*
 * Extends the crystal pack tile with a first-purchase ribbon and a looping animated label, both
 * shown while the crystal first-purchase offer is active. Initialize runs the base setup first, so
 * m_currentRewardValue is filled before the label uses it; it then shows or hides the ribbon and
 * starts the animation.
 */
using Assets.Scripts.System.Application;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.ShopWindow
{
    public sealed class SmallCrystalShopWindowElementFirstPurchase : SmallCrystalShopWindowElement
    {
        [Header("First Purchase Offer")]
        [SerializeField] private GameObject m_firstPurchaseRibbon;

        [SerializeField] private TextMeshProUGUI m_firstPurchaseRibbonText;

        [Header("X3 Label")]
        [SerializeField] private TextMeshProUGUI m_x3LabelText;
        [SerializeField] private RectTransform m_x3LabelTextRect;
        [SerializeField] private CanvasGroup m_x3TextCanvasGroup;


        /// <summary>
        /// Flips between 0 and 1 on each loop pass, so the label alternates between its two texts.
        /// </summary>
        private int m_currentX3TextIndex;
        private Sequence m_x3TextSequence;

        public override void Initialize(ShopWindowElementType type, global::System.Action onBuyItem)
        {
            base.Initialize(type, onBuyItem);
            SetupFirstPurchaseOffer();
        }

        private void SetupFirstPurchaseOffer()
        {
            bool active = ApplicationContainer.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals);

            m_firstPurchaseRibbon.SetActive(active);

            if (active)
            {
                // The ribbon reads "x" followed by the coefficient, e.g. "x3" for a coefficient of
                // 3.
                string value = string.Format("x{0}", ApplicationContainer.Instance.FirstPurchaseOfferController.GetMultiplyCoefficient(FirstPurchaseOfferType.Crystals));
                m_firstPurchaseRibbonText.text = value;
                AnimateX3Text();
            }
        }

        private void OnDestroy()
        {
            // Pausing and then killing the sequence stops its callbacks and tweens from running on
            // this object's destroyed UI.
            m_x3TextSequence?.Pause();
            m_x3TextSequence?.Kill();
        }

        private void AnimateX3Text()
        {
            m_currentX3TextIndex = 0;

            // The sequence is built only while null, so repeated Initialize calls start no second
            // loop; only the text index resets.
            if (m_x3TextSequence == null)
            {
                m_x3TextSequence = DOTween.Sequence();
                m_x3TextSequence.SetEase(Ease.OutBack);
                // SetUpdate(true) makes the sequence ignore Time.timeScale, so it keeps animating
                // while the game is paused.
                m_x3TextSequence.SetUpdate(true);
                // Each pass sets alpha to 0, swaps the text, runs a 1-second punch together with a
                // 1-second fade-in, then holds 2 seconds, about 3 seconds per loop, repeated
                // forever.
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
            if (m_currentX3TextIndex == 0)
            {
                m_currentX3TextIndex = 1;
                m_x3LabelText.text = LocalizationManager.GetTranslation("common/first_purchase_label_text");
            }
            else
            {
                // Shows twice the pack count: a 100-crystal pack gives "+ 200" followed by the
                // localized crystals word.
                var count = m_currentRewardValue * 2;
                m_currentX3TextIndex = 0;
                m_x3LabelText.text = string.Format("+ {0} {1}", count, LocalizationManager.GetTranslation("common/crystals_label_text"));
            }
        }

        private void FadeText(int endValue)
        {
            m_x3TextCanvasGroup.alpha = endValue;
        }

        private Tween AnimateJumpText()
        {
            // The punch vector is a 3-unit offset on y alone, not added to the anchored position.
            Vector2 punch = Vector2.zero;
            punch.y +=3;
            // The punch lasts 1 second with 6 vibrations and elasticity 1, without snapping to
            // whole pixels.
            return m_x3LabelTextRect.DOPunchAnchorPos(punch, 1, 6, 1, false).Play();
        }

        private Tween AnimateFade(int endValue)
        {
            return m_x3TextCanvasGroup.DOFade(endValue, 1).Play();
        }
    }
}
