/*
 * Shows one day milestone of a daily offer track. Awake shows the not-completed look and keeps the
 * tip button disabled until Initialize enables it. Initialize also hides the flying reward and,
 * when m_needTip is set, wires the button to show a timed tip; Dispose removes that listener.
 * UpdateView switches between the completed and not-completed looks at once.
 * PlayRewardCollectAnimation instead plays a DOTween sequence: the reward image scales up,
 * punches, shrinks, then flies up and fades while the reward box fades out and the completed look
 * fades in.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Elements.DailyOffer
{
    public sealed class DailyOfferMilestoneElement : MonoBehaviour
    {
        /// <summary>
        /// Factor on the reward image height for the fly distance; at 100 units high, the image
        /// rises 130 units.
        /// </summary>
        private const float END_FLY_MULTIPLICATOR = 1.3f;

        [SerializeField] private int m_rewardDayIndex;
        [Header("Last Reward Only")]
        [SerializeField] private bool m_isLastReward;
        [SerializeField] private Image m_lastRewardImage;
        [SerializeField] private TextMeshProUGUI m_lastRewardText;
        [Header("Content")]
        [SerializeField] private bool m_needTip = true;
        [SerializeField] private CanvasGroup m_notCompletedCanvasGroup;
        [SerializeField] private CanvasGroup m_completedObjectCanvasGroup;
        [SerializeField] private TextMeshProUGUI m_numberText;
        [SerializeField] private Button m_tipButton;
        [Header("Rewards")]
        [SerializeField] private CanvasGroup m_rewardBoxCanvasGroup;
        [SerializeField] private GameObject m_flyingRewardsParent;
        [SerializeField] private Image m_flyingRewadImage;
        [Header("Tip")]
        [SerializeField] private GameObject m_tipParent;
        [SerializeField] private GameObject m_tipObject;
        [SerializeField] private Image m_tipImage;
        [SerializeField] private TextMeshProUGUI m_tipText;
        [SerializeField] private Vector3 m_minFlyingScale = Vector3.one;
        [SerializeField] private Vector3 m_maxFlyingScale = Vector3.one;
        [SerializeField] private Vector3 m_punchForce = Vector3.one;
        [SerializeField] private float m_animationFlyDuration = 1f;
        [SerializeField] private float m_animationScaleDuration = 1f;
        [SerializeField] private float m_animationPunchScaleDuration = 1f;
        [SerializeField] private float m_tipLifeTimeDuration = 1f;

        private bool m_isTipShown;

        public bool IsLastReward => m_isLastReward;
        public int RewardDayIndex => m_rewardDayIndex;

        private void Awake()
        {
            // The button stays non-interactive until Initialize runs.
            m_tipButton.interactable = false;

            m_notCompletedCanvasGroup.alpha = 1;
            m_completedObjectCanvasGroup.alpha = 0;
        }


        public void Initialize()
        {
            m_tipButton.interactable = true;

            // Kept hidden until PlayRewardCollectAnimation turns it on.
            m_flyingRewardsParent.SetActive(false);

            if (!m_needTip)
            {
                return;
            }

            // Each call adds another ShowTip listener and each Dispose removes one, so Initialize
            // and Dispose are meant to run in pairs.
            m_tipButton.onClick.AddListener(ShowTip);
        }

        public void Dispose()
        {
            if (!m_needTip)
            {
                return;
            }

            m_tipButton.onClick.RemoveListener(ShowTip);
        }

        /// <summary>
        /// Alphas change at once here, unlike the animated cross-fade in PlayImageCollectAnimation.
        /// </summary>
        public void UpdateView(bool isCompleted)
        {
            if (isCompleted)
            {
                m_notCompletedCanvasGroup.alpha = 0;
                m_completedObjectCanvasGroup.alpha = 1;
            }
            else
            {
                m_notCompletedCanvasGroup.alpha = 1;
                m_completedObjectCanvasGroup.alpha = 0;
            }
        }

        public void SetText(int number)
        {
            m_numberText.text = $"{number}";
        }

        public void SetUpTips(Sprite sprite, string text)
        {
            // For the last reward only the text goes to m_lastRewardText; the sprite is not used
            // and the tip object is left as it is.
            if (m_isLastReward)
            {
                m_lastRewardText.text = text;
            }
            else
            {
                m_tipObject.SetActive(true);
                m_tipImage.sprite = sprite;
                m_tipText.text = text;
            }
        }

        public void SetUpFlyingRewards(Sprite sprite)
        {
            m_flyingRewadImage.sprite = sprite;
        }

        public void PlayRewardCollectAnimation()
        {
            m_flyingRewardsParent.SetActive(true);
            PlayImageCollectAnimation();
        }

        private void PlayImageCollectAnimation()
        {
            var rect = m_flyingRewadImage.GetComponent<RectTransform>();
            var canvas = m_flyingRewadImage.GetComponent<CanvasGroup>();

            // The target is the anchored y plus 1.3 times the height; from y 20 with height 100,
            // the target is 20 + 130 = 150.
            var endPosition = rect.anchoredPosition.y + rect.sizeDelta.y * END_FLY_MULTIPLICATOR;

            var sequence = DOTween.Sequence();
            // Steps run in this order: scale to max, punch, scale to min, then fly; the Joins
            // below all run alongside the fly step.
            sequence.Append(rect.DOScale(m_maxFlyingScale, m_animationScaleDuration));
            sequence.Append(rect.DOPunchScale(m_punchForce, m_animationPunchScaleDuration, 0, 0f));
            sequence.Append(rect.DOScale(m_minFlyingScale, m_animationScaleDuration));
            sequence.Append(rect.DOLocalMoveY(endPosition, m_animationFlyDuration));
            sequence.Join(canvas.DOFade(0, m_animationFlyDuration));

            // Interactivity is turned off as soon as the sequence is built, not when the box fade
            // begins.
            m_rewardBoxCanvasGroup.interactable = false;
            sequence.Join(m_rewardBoxCanvasGroup.DOFade(0, m_animationFlyDuration));
            sequence.Join(m_completedObjectCanvasGroup.DOFade(1, m_animationFlyDuration));
            sequence.Join(m_notCompletedCanvasGroup.DOFade(0, m_animationFlyDuration));

            sequence.SetAutoKill(true);
            // Only the image object is hidden at the end; m_flyingRewardsParent stays active.
            sequence.OnComplete(() =>
            {
                rect.gameObject.SetActive(false);
            });
        }

        private void ShowTip()
        {
            if (m_isTipShown)
            {
                return;
            }

            // The tip shows only when a tip parent is assigned.
            if (m_tipParent != null)
            {
                StartTipLifeTime().Forget();
            }
        }

        private async UniTask StartTipLifeTime()
        {
            m_tipParent.SetActive(true);
            await UniTask.Delay(TimeSpan.FromSeconds(m_tipLifeTimeDuration));
            // Checked again after the delay because the object may have been destroyed meanwhile,
            // and a destroyed Unity object compares equal to null.
            if (m_tipParent != null)
            {
                m_tipParent.SetActive(false);
            }
        }
    }
}
