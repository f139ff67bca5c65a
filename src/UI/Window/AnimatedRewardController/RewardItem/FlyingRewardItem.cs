/*
 * Shows one reward that flies along a path and then reveals its count and a shine effect.
 * Initialize must run first. It caches the reward model, places the item, fills the sprite and
 * text, and builds a paused tween sequence. TriggerFlyAnimation later plays that sequence and
 * StopFlyAnimation kills it. MultiplyReward reuses the cached model to rewrite the count and fire
 * a burst effect. Unlimited energy rewards are shown as hours and minutes instead of a plain
 * number.
 */
using System;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System.Application;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.AnimatedRewardController.RewardItem
{
    public class FlyingRewardItem : MonoBehaviour
    {
        private const string HOURS_TEXT_LOCALIZATION = "common/hours_single_text";
        private const string MINUTES_TEXT_LOCALIZATION = "common/minutes_single_text";
        private readonly Vector2 m_ipadParticleScale = new Vector2(0.7f, 0.7f);

        [Header("Item Content")] 
        [SerializeField] private Image m_itemImage;
        [SerializeField] private TextMeshProUGUI m_countText;
        [SerializeField] private GameObject m_backShineParticleObject;
        [SerializeField] private Transform m_particleSystemTransform;

        [Header("VFX")] 
        [SerializeField] private GameObject m_boomParticle;
        [SerializeField] private float m_flyActivationDelay = 0.3f;

        private Sequence m_animatedFlySequence;
        private Action m_onFinishFlyTrigger;
        private AchievementRewardModel m_cachedRewardModel;

        private void OnEnable()
        {
            // Particles keep their prefab scale on screens wider than the iPad aspect ratio
            // constant; at or below it they are shrunk to 0.7.
            if (Singleton<ApplicationContainer>.Instance.AspectRatio >
                Singleton<ApplicationContainer>.Instance.GlobalConst.IPAD_ASPECT_RATIO)
            {
                return;
            }

            m_particleSystemTransform.localScale = m_ipadParticleScale;
        }

        public void Initialize(AchievementRewardModel rewardModel, Transform spawnPosition, Vector3[] flyEndPosition,
            float flyDuration, Action onFinishFlyTrigger = null)
        {
            m_cachedRewardModel = rewardModel;
            transform.localPosition = spawnPosition.localPosition;
            m_onFinishFlyTrigger = onFinishFlyTrigger;
            SetImage();
            SetUpRewardText();
            InitializeFlyingAnimation(flyEndPosition, flyDuration);
        }

        /// <summary>
        /// Multiplies the cached model's count, not the value currently shown, so calling this
        /// twice with 2 still shows 2x, not 4x.
        /// </summary>
        public void MultiplyReward(int multiplier)
        {
            var isRegularText = m_cachedRewardModel.AchievementRewardType !=
                                AchievementRewardType.UnlimitedEnergy;

            SetCountText(isRegularText, m_cachedRewardModel.RewardCount * multiplier);
            PlayBoomParticle();
        }

        public void TriggerFlyAnimation()
        {
            m_animatedFlySequence.Play();
        }

        public void StopFlyAnimation()
        {
            // Killing without completing means the final callback, and so the finish trigger, does
            // not fire if the path had not yet ended.
            m_animatedFlySequence.Kill(false);
        }

        private void SetImage()
        {
            m_itemImage.sprite = m_cachedRewardModel.GetRewardSprite();
        }

        private void SetUpRewardText()
        {
            var isRegularText = m_cachedRewardModel.AchievementRewardType !=
                                AchievementRewardType.UnlimitedEnergy;

            SetCountText(isRegularText, m_cachedRewardModel.RewardCount);
        }

        private void SetCountText(bool isRegularText, int rewardValue)
        {
            if (isRegularText)
            {
                m_countText.text = $"{rewardValue}";
                return;
            }

            // For unlimited energy the value is read as minutes: 150 gives 2 hours 30 minutes, 120
            // gives only the hour part, 45 gives 45 minutes, and 0 shows 0 minutes.
            var minutes = rewardValue >= 60 ? rewardValue % 60 : rewardValue;
            var hours = rewardValue >= 60 ? rewardValue / 60 : 0;

            var text = string.Empty;
            var hourPart = $"{hours} {LocalizationManager.GetTranslation(HOURS_TEXT_LOCALIZATION)}";
            var minutePart = $"{minutes} {LocalizationManager.GetTranslation(MINUTES_TEXT_LOCALIZATION)}";

            if (hours > 0 && minutes > 0)
            {
                text = $"{hourPart} {minutePart}";
            }
            else if (hours > 0)
            {
                text = $"{hourPart}";
            }
            else
            {
                text = $"{minutePart}";
            }

            m_countText.text = text;
        }

        private void InitializeFlyingAnimation(Vector3[] flyEndPosition, float flyDuration)
        {
            // The image turns on only after the activation delay, and the count text and shine
            // only once the path ends; pausing keeps the sequence waiting for TriggerFlyAnimation.
            m_animatedFlySequence = DOTween.Sequence();

            m_animatedFlySequence.AppendInterval(m_flyActivationDelay);
            m_animatedFlySequence.AppendCallback(() => m_itemImage.gameObject.SetActive(true));
            // CatmullRom curves through every point of flyEndPosition, and PathMode.Ignore applies
            // no path orientation mode.
            m_animatedFlySequence.Append(transform.DOPath(flyEndPosition, flyDuration, PathType.CatmullRom, PathMode.Ignore));
            m_animatedFlySequence.AppendCallback(() =>
            {
                m_countText.gameObject.SetActive(true);
                m_backShineParticleObject.SetActive(true);
                m_onFinishFlyTrigger?.Invoke();
            });

            m_animatedFlySequence.Pause();
        }

        private void PlayBoomParticle()
        {
            // The boom effect is optional; without one, MultiplyReward only updates the text.
            if (m_boomParticle != null)
            {
                m_boomParticle.SetActive(true);
            }
        }
    }
}
