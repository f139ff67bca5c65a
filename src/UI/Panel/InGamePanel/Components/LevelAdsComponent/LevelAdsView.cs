/*
 * Drives an in-level ad-offer widget from global events. A show/hide event animates the widget in
 * or out. A tick event sets its progress fill, and another sets the reward icon and price for a
 * boost type. A tutorial event asks to highlight the widget. Both offer buttons share one click
 * handler, which disables both buttons and raises the level-ads click event, so a further click
 * has to wait until the next show re-enables them. ResetOfferView is the common reset point:
 * hidden scale, start fill, object inactive. It runs on Awake, on level start, before each show
 * and at the end of each hide.
 */
using Assets.Scripts.System.Application;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UI.Panel.InGamePanel.Components.LevelAdsComponent.Models;
using UnityEngine;

namespace UI.Panel.InGamePanel.Components.LevelAdsComponent
{
    public class LevelAdsView : MonoBehaviour
    {

        [SerializeField] private LevelAdsViewModel m_viewModel;

        private void Awake() {
            // Subscribes in Awake, so ApplicationContainer.Instance must already exist when this
            // object wakes. These handlers are unsubscribed in OnDestroy.
            ApplicationContainer.Instance.EventHolder.OnStartAdsLevelComponentEvent += OnLevelStartAction;
            ApplicationContainer.Instance.EventHolder.OnShowAdsLevelComponentEvent += ShowHide;
            ApplicationContainer.Instance.EventHolder.OnTickAdsLevelComponentEvent += Fill;
            ApplicationContainer.Instance.EventHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
            ApplicationContainer.Instance.EventHolder.OnSetImageAdsLevelEvent += SetUpCurrentOfferData;
            // Both buttons get the same listener, so the two buttons behave identically.
            m_viewModel.PlayOfferButton.onClick.AddListener(OnPLayOfferButtonClick);
            m_viewModel.SecondPlayOfferButton.onClick.AddListener(OnPLayOfferButtonClick);
            ResetOfferView();
        }

        private void OnDestroy() {
            // The container can already be gone during shutdown; there is nothing to unsubscribe
            // from then.
            if (ApplicationContainer.Instance == null) return;
            ApplicationContainer.Instance.EventHolder.OnStartAdsLevelComponentEvent -= OnLevelStartAction;
            ApplicationContainer.Instance.EventHolder.OnShowAdsLevelComponentEvent -= ShowHide;
            ApplicationContainer.Instance.EventHolder.OnTickAdsLevelComponentEvent -= Fill;
            ApplicationContainer.Instance.EventHolder.OnSwitchObjectsForTutorialEvent -= SwitchTutorialObjects;
            ApplicationContainer.Instance.EventHolder.OnSetImageAdsLevelEvent -= SetUpCurrentOfferData;
        }

        private void OnLevelStartAction() => ResetOfferView();

        /// <summary>
        /// Any positive value shows the offer, and zero or a negative value hides it. Only the show
        /// path re-enables the buttons; hiding leaves their interactability as it is.
        /// </summary>
        private void ShowHide(int value)
        {
            if(value > 0)
            {
                SetAdIcon();
                PlayShowAnimation();
                SwitchButtonInteraction(true);
            }
            else
            {
                PlayHideAnimation();
            }
        }

        private void SwitchButtonInteraction(bool value)
        {
            m_viewModel.PlayOfferButton.interactable = value;
            m_viewModel.SecondPlayOfferButton.interactable = value;
        }

        /// <summary>
        /// Hint takes the hint icon and the BulbHint price, and FreezeTime takes the freeze icon
        /// and the BulbFreeze price. LineHint changes only the icon, so its price stays 0. Any
        /// other type also leaves the price at 0.
        /// </summary>
        private void SetUpCurrentOfferData(ConsumableLevelBoostType typeImage)
        {
            string icon = string.Empty;
            int price = 0;
            if(typeImage == ConsumableLevelBoostType.Hint)
            {
                icon = ApplicationContainer.Instance.GlobalConst.ICON_HINT_NAME;
                price = ApplicationContainer.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.BulbHint];
            }
            switch(typeImage)
            {
                case ConsumableLevelBoostType.FreezeTime:
                price = ApplicationContainer.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.BulbFreeze];
                icon = ApplicationContainer.Instance.GlobalConst.ICON_TIMEFREEZE_NAME;
                break;
            }
            if(typeImage == ConsumableLevelBoostType.LineHint)
            {
                icon = ApplicationContainer.Instance.GlobalConst.ICON_LINEHINT_NAME;
            }
            // The sprite is looked up by name in the booster atlas and shown on the reward image.
            // The price is written as plain digits, for example 30 becomes "30".
            var sprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(icon);
            m_viewModel.RewardImage.sprite = sprite;
            m_viewModel.ButtonPriceText.text = $"{price}";
        }

        private void PlayShowAnimation()
        {
            // Resetting first makes every show start from the hidden scale and the start fill. The
            // object is then activated so that the tweens are visible.
            ResetOfferView();
            EnableOfferView();
            Sequence AdsShowSequence = DOTween.Sequence();
            AdsShowSequence.SetRecyclable(true);
            AdsShowSequence.SetEase(Ease.OutQuad);
            // The two tweens are appended, so they run in sequence: grow to the active scale over
            // AnimationScaleDuration, then punch with vibrato 0 and elasticity 0. The OutQuad ease
            // is set on the sequence as a whole.
            AdsShowSequence.Append(m_viewModel.ObjectToAnimateRect.DOScale(m_viewModel.ActiveOfferScaleValue, m_viewModel.AnimationScaleDuration));
            AdsShowSequence.Append(m_viewModel.ObjectToAnimateRect.DOPunchScale(m_viewModel.AnimationPunchForceValue, m_viewModel.AnimationPunchDuration, 0, 0f));
        }

        private void PlayHideAnimation()
        {
            // This is the reverse of the show: punch first, then shrink to the hidden scale. With
            // the default settings that takes 0.2 + 1 = 1.2 s, after which the callback resets and
            // deactivates the object.
            Sequence AdsHideSequence = DOTween.Sequence();
            AdsHideSequence.SetRecyclable(true);
            AdsHideSequence.SetEase(Ease.InQuad);
            AdsHideSequence.Append(m_viewModel.ObjectToAnimateRect.DOPunchScale(m_viewModel.AnimationPunchForceValue, m_viewModel.AnimationPunchDuration, 0, 0f));
            AdsHideSequence.Append(m_viewModel.ObjectToAnimateRect.DOScale(m_viewModel.HiddenOfferScaleValue, m_viewModel.AnimationScaleDuration));
            AdsHideSequence.AppendCallback(ResetOfferView);
        }

        /// <summary>
        /// The tick value goes straight into fillAmount, which Unity's Image clamps to 0..1.
        /// </summary>
        private void Fill(float value) => m_viewModel.Progres.fillAmount = value;

        private void ResetOfferView()
        {
            m_viewModel.ObjectToAnimateRect.localScale = m_viewModel.HiddenOfferScaleValue;
            m_viewModel.Progres.fillAmount = m_viewModel.ProgressStartValue;
            // Deactivating here is what actually hides the widget. The hidden scale only matters
            // as the starting point of the next show.
            m_viewModel.ObjectToAnimateRect.gameObject.SetActive(false);
        }

        private void EnableOfferView()
        {
            m_viewModel.ObjectToAnimateRect.gameObject.SetActive(true);
            SwitchTimerView(true);
        }
        /// <summary>
        /// During the in-level ad booster tutorial the ads button object is forced off whatever
        /// isEnabled says. Outside that tutorial it follows isEnabled.
        /// </summary>
        private void SwitchTimerView(bool isEnabled)
        {
            if(ApplicationContainer.Instance.TutorialController.IsActive)
            {
                if(ApplicationContainer.Instance.TutorialController.CurrentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_IN_LEVEL_AD_BOOSTER)
                {
                    m_viewModel.AdsButtonObject.SetActive(false);
                    return;
                }
            }
            m_viewModel.AdsButtonObject.SetActive(isEnabled);
        }

        /// <summary>
        /// Forget() runs the UniTask from a plain button callback without awaiting it.
        /// </summary>
        private void OnPLayOfferButtonClick() =>OnAdButtonClickAsync().Forget();

        private async UniTask OnAdButtonClickAsync()
        {
            SwitchButtonInteraction(false);
            ApplicationContainer.Instance.EventHolder.OnLevelAdsButtonClick();
        }

        private void SetAdIcon()
        {
        }

        /// <summary>
        /// This only reacts while a tutorial is active and only to the in-level ad booster
        /// tutorial. index and isActive are not read. The animated rect is sent as the single
        /// object to highlight.
        /// </summary>
        private void SwitchTutorialObjects(string name, int index, bool isActive)
        {
            if(!ApplicationContainer.Instance.TutorialController.IsActive)
            {
                return;
            }
            if(name != ApplicationContainer.Instance.GlobalConst.TUTORIAL_IN_LEVEL_AD_BOOSTER)
            {
                return;
            }
            ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsUI(new System.Collections.Generic.List<Transform>
            {
                m_viewModel.ObjectToAnimateRect.transform
            });
        }
    }
}
