/*
 * Renders one leaderboard row and its season reward tip. InitializeElement picks the player or bot
 * layout, which also decides which name and score fields get filled. It shows a crown instead of
 * the number for first place, wires the reward button and subscribes to the shared event that
 * hides tips. In Start the row looks up the reward for the current season and fills the tip with
 * one reward element per model. Pressing the button either claims a completed reward with a
 * fly-out animation or shows the tip, which hides after m_tipDisableDelay seconds or when the
 * shared hide event fires.
 */
using Assets.Scripts.System.Application;
using I2.Loc;
using System.DataBase.Models.Achievements.MainAchievements.Leaderboard_Season_Achievements.Scripts;
using TMPro;
using UI.Window.AnimatedRewardController.LeaderboardAnimation;
using UI.Window.MainTasksWindow.GiftTip;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Sequence = DG.Tweening.Sequence;
using DG.Tweening;

namespace UI.Window.MainTasksWindow.LeaderboardController
{
    public class LeaderboardElement : MonoBehaviour
    {
        private const int FIRST_PLACE = 1;
        
        [Header("Element Components")]
        [SerializeField] private Image m_elementImageBack; 
        [SerializeField] private TextMeshProUGUI m_positionNumber;
        [SerializeField] private Image m_avatarImage;
        [SerializeField] private Image m_firstPlaceCrown;
        [SerializeField] private Sprite m_playerSpriteBack;
        [SerializeField] private Sprite m_botSpriteBack;
        [SerializeField] private GameObject m_royalClubFrame;
        
        [Header("Text Components")]
        [SerializeField] private GameObject m_playerSideDecorObjects;
        [SerializeField] private GameObject m_botSideDecorObjects;
        [SerializeField] private TextMeshProUGUI m_playerNameTextField;
        [SerializeField] private TextMeshProUGUI m_playerScoreTextField;
        [SerializeField] private TextMeshProUGUI m_botNameTextField;
        [SerializeField] private TextMeshProUGUI m_botScoreTextField;
        
        [Header("Reward Tip Components")]
        [SerializeField] private float m_tipDisableDelay;
        [SerializeField] private GameObject m_rewardLabelObject;
        [SerializeField] private Button m_rewardButton;
        [SerializeField] private Transform m_rewardHolder;
        [SerializeField] private GameObject m_tipHolder;
        [SerializeField] private GiftTipReward m_tipRewardElement;
        [SerializeField] private GameObject m_rewardSpawnTransform;
        [SerializeField] private GameObject m_animatedRewardPrefab;
        
        private Sequence m_disableTipSequence;
        
        private LeaderboardSeasonAchievement m_leaderboardReward;
        private LeaderboardAnimationReward m_animatedReward;
        
        private TextMeshProUGUI m_currentNameTextField;
        private TextMeshProUGUI m_currentScoreTextField;
        
        
        /// <summary>
        /// SetPlayerView must run before the text is written, because it sets
        /// m_currentNameTextField and m_currentScoreTextField; a null name is passed to the
        /// translator as an empty string.
        /// </summary>
        public void InitializeElement(int positionNumber, LeaderboardData leaderboardData, bool isPlayer = false)
        {
            SetPlayerView(isPlayer);
            CheckForCrownPosition(positionNumber);
            m_positionNumber.text = positionNumber.ToString();
            m_avatarImage.sprite = leaderboardData.Avatar;
            m_currentNameTextField.text = LocalizationManager.GetTranslation(leaderboardData.Name ?? "");
            m_currentScoreTextField.text = leaderboardData.TotalScore.ToString();
            
            InitializeButton();
            InitializeEvents();
        }

        private void InitializeButton()
        {
            m_rewardButton.onClick.AddListener(OnTipButtonClick);
        }
        
        /// <summary>
        /// The reward list is built here, so the season reward lookup happens when Unity first
        /// starts this component rather than inside InitializeElement.
        /// </summary>
        private void Start()
        {
            InitializeRewardList();
        }

        private void InitializeEvents()
        {
            // Removing before adding keeps a single subscription even when InitializeElement runs
            // more than once on the same row.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDisableLeaderboardTipEvent -= DisableTip;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDisableLeaderboardTipEvent += DisableTip;
        }

        private void OnDestroy()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDisableLeaderboardTipEvent -= DisableTip;
        }
        
        /// <summary>
        /// Place 1 swaps the number for the crown; every other place shows its number and hides the
        /// crown.
        /// </summary>
        private void CheckForCrownPosition(int positionNumber)
        {
            if (positionNumber == FIRST_PLACE)
            {
                m_firstPlaceCrown.enabled = true;
                m_positionNumber.enabled = false;
            }
            else
            {
                m_firstPlaceCrown.enabled = false;
                m_positionNumber.enabled = true;
            }
        }

        private void SetPlayerView(bool isPlayer)
        {
            if (isPlayer)
            {
                SetUpPlayerView();
            }
            else
            {
                SetUpBotView();
            }
        }
        
        /// <summary>
        /// Only the player layout refreshes the royal club frame; the bot layout leaves that frame
        /// as it was.
        /// </summary>
        private void SetUpPlayerView()
        {
            m_playerSideDecorObjects.gameObject.SetActive(true);
            m_botSideDecorObjects.gameObject.SetActive(false);

            m_currentNameTextField = m_playerNameTextField;
            m_currentScoreTextField = m_playerScoreTextField;
            
            m_elementImageBack.sprite = m_playerSpriteBack;
            
            SwitchAvatarFrame();
        }

        private void SetUpBotView()
        {
            m_botSideDecorObjects.gameObject.SetActive(true);
            m_playerSideDecorObjects.gameObject.SetActive(false);

            m_currentNameTextField = m_botNameTextField;
            m_currentScoreTextField = m_botScoreTextField;
            
            m_elementImageBack.sprite = m_botSpriteBack;
        }

        /// <summary>
        /// A claimable reward is claimed instead of showing the tip; otherwise any open tip and its
        /// timer are reset before the tip is shown again for the full delay.
        /// </summary>
        private void OnTipButtonClick()
        {
            if (CheckForReward())
            {
                return;
            }

            DisableTip();
            m_tipHolder.SetActive(true);
            PlayDisableSequence();
        }
        
        private bool CheckForReward()
        {
            // Rewards cannot be claimed without a season reward or while a tutorial is running, so
            // the tip is shown then.
            if (m_leaderboardReward == null || !m_leaderboardReward.IsCompleted() ||
                Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                return false;
            }

            // The animation is set up from the reward models before ClaimRewards is called on the
            // same reward.
            PlayRewardAnimation();
            m_leaderboardReward.ClaimRewards();
            
            return true;
        }
        
        private void PlayRewardAnimation()
        {
            // The animation is parented to the windows transform, not to this row, and starts from
            // the spawn marker's world position; the marker is then hidden.
            m_animatedReward = Instantiate(m_animatedRewardPrefab,
               Singleton<ApplicationContainer>.Instance.UIController.WindowsTransform).GetComponent<LeaderboardAnimationReward>();

            m_animatedReward.Initialize(m_rewardSpawnTransform.transform.position,
                m_leaderboardReward.RewardModels, null);

            m_rewardSpawnTransform.SetActive(false);
            m_animatedReward.StartRewardAnimationSequence();
        }
        
        private void InitializeRewardList()
        {
            int currentSeasonIndex = Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason;
            
            // Find returns null when no reward matches the current season; the row then has no
            // reward to list.
            m_leaderboardReward = Singleton<ApplicationContainer>.Instance.AchievementsManager.GetLeaderboardRewards.Find
            (
                it => it.SeasonIndex == currentSeasonIndex
            );
            if (m_leaderboardReward == null)
            {
                return;
            }
            
            // One tip reward element is created under m_rewardHolder for each reward model of the
            // season reward.
            for (int i = 0; i < m_leaderboardReward.RewardModels.Count; i++)
            {
                var leaderboardRewardElement = Instantiate(m_tipRewardElement, m_rewardHolder);
                leaderboardRewardElement.InitializeReward(m_leaderboardReward.RewardModels[i]);
            }
            
            // The reward label stays visible only while the reward is neither completed nor
            // claimed.
            m_rewardLabelObject.SetActive(!m_leaderboardReward.IsCompleted() && !m_leaderboardReward.IsRewardClaimed());
        }
        
        private void SwitchAvatarFrame()
        {
            bool isRoyalClubFrame = Singleton<ApplicationContainer>.Instance.RoyalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();
            m_royalClubFrame.SetActive(isRoyalClubFrame);
        }
        
        private void PlayDisableSequence()
        {
            m_disableTipSequence = DOTween.Sequence();
            m_disableTipSequence.AppendInterval(m_tipDisableDelay);
            m_disableTipSequence.AppendCallback(() =>
            {
                // The timed hide is skipped when the row object itself is inactive at the end of
                // the delay.
                if (gameObject.activeSelf)
                {
                    DisableTip();
                }
            });
        }
        
        /// <summary>
        /// Also runs from the shared hide event, so one broadcast closes the tip on every
        /// subscribed row; killing the sequence stops a pending timed hide.
        /// </summary>
        private void DisableTip()
        {
            m_disableTipSequence.Kill();
            m_tipHolder.SetActive(false);
        }
    }
}
