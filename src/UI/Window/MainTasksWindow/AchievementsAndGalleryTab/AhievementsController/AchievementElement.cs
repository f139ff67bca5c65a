/*
 * One row of the achievements list. InitializeElement stores the achievement, fills its texts and
 * progress bar, and styles the claim button by its completed and claimed state. It then spawns one
 * reward view per reward model under the normal or crown holder, and hooks the buttons and two
 * EventHolder events that OnDestroy releases. Claiming either closes the main tasks window
 * (Default type) or plays a chest animation once; it then claims, refreshes the achievements
 * manager and advances the achievements tutorial when that tutorial is current. The chest button
 * shows a timed tip that the scroll event cancels.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using System.Collections;
using System.DataBase.Models.Achievements;
using TMPro;
using UI.Window.AnimatedRewardController.ChestAnimation;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.MainTasksWindow.AchievementsAndGalleryTab.AhievementsController
{
    public class AchievementElement : MonoBehaviour
    {
        /// <summary>
        /// Bar width at 100% progress, in the slider's sizeDelta units.
        /// </summary>
        private const float MAX_PROGRESS_WIDTH = 244;
        private const float ZERO_PERCENT_PROGRESS = 0.0f;
        /// <summary>
        /// Up to this fraction only the two edge pieces are shown and the slider stays hidden.
        /// </summary>
        private const float TEN_PERCENT_PROGRESS = 0.1f;
        
        [Header("Element Components")]
        [SerializeField] private Image m_achievementImage;
        [SerializeField] private TextMeshProUGUI m_achievementName;
        [SerializeField] private TextMeshProUGUI m_achievementDescription;
        [SerializeField] private Button m_claimButton;
        [SerializeField] private Image m_claimButtonImage;
        [SerializeField] private TextMeshProUGUI m_claimText;
        [SerializeField] private GameObject m_completedImage;
        [SerializeField] private RectTransform m_progressBarSlider;
        [SerializeField] private GameObject m_progressLeftEdge;
        [SerializeField] private GameObject m_progressRightEdge;
        [SerializeField] private TextMeshProUGUI m_currentProgressText;
        [SerializeField] private RectTransform m_normalRewardHolder;
        [SerializeField] private RectTransform m_crownRewardHolder;
        [SerializeField] private GameObject m_chestTipHint;
        [SerializeField] private GameObject m_chestHolderObject;
        [SerializeField] private Button m_chestButton;
        [SerializeField] private GameObject m_achievementFrameImage;
        [SerializeField] private GameObject m_crownedAchievementImage;
        
        [Header("Timers")] 
        [SerializeField] private float m_deactivateTipTimer;
        
        [Header("UI Materials")]
        [SerializeField] private Material m_blackAndWhiteMaterial;
        [SerializeField] private Material m_buttonTextGreenMaterial;
        [SerializeField] private Material m_buttonTextGrayMaterial;

        [Header("Reward Prefab")] 
        [SerializeField] private AchievementReward m_rewardPrefab;
        
        [Header("Animated Chest Prefab")] 
        [SerializeField] GameObject m_animatedChestPrefab;

        /// <summary>
        /// These read the ApplicationContainer singleton on every access, so they always reflect
        /// its current localization keys and tutorial state.
        /// </summary>
        private string m_achievementsLocalizationPath => ApplicationContainer.Instance.GlobalConst.ACHIEVEMENTS_LOCALIZATION_PATH;
        private string m_commonLocalizationPath => ApplicationContainer.Instance.GlobalConst.COMMON_LOCALIZATION_PATH;
        private string m_claimButtonLocalizationPath => ApplicationContainer.Instance.GlobalConst.CLAIM_BUTTON;
        private string m_unfinishedButtonLocalizationPath => ApplicationContainer.Instance.GlobalConst.UNFINISHED_BUTTON;
        /// <summary>
        /// A new WaitForSeconds is built on each read, so the tip routine uses the timer value at
        /// the moment it starts.
        /// </summary>
        private WaitForSeconds m_deactivateTipDelay => new WaitForSeconds(m_deactivateTipTimer);
        private string m_currentTutorialName => ApplicationContainer.Instance.TutorialController.CurrentTutorialName;
        private bool m_isTutorialActive => ApplicationContainer.Instance.TutorialController.IsActive;
        
        /// <summary>
        /// The achievement this row shows; InitializeElement sets it and every handler reads it
        /// afterwards.
        /// </summary>
        private AchievementBase m_currentReward;
        /// <summary>
        /// Chest animation spawned on the first claim; once it is non-null, ActivateGift does not
        /// spawn a second one.
        /// </summary>
        private ChestAnimatedRewardController m_animatedRewardController;
        
        /// <summary>
        /// Call this once per instance, because each call spawns more reward views and adds the
        /// button listeners and event handlers again.
        /// </summary>
        public void InitializeElement(AchievementBase achievement)
        {
            m_currentReward = achievement;
            InitializeValues();

            InitializeCurrentCondition();
            
            // One reward view is made per reward model. The achievement's type, not the model,
            // picks the holder, so all rewards of one achievement land in the same holder.
            for (int i = 0; i < achievement.RewardModels.Count; i++)
            {
                if (i >= achievement.RewardModels.Count) break;
                
                Sprite rewardImage = achievement.RewardModels[i].GetRewardSprite();
                int rewardCondition = achievement.RewardModels[i].RewardCount;
                    
                if (achievement.CurrectAchievementType == AchievementType.Default)
                {
                    InitializeRegularReward(rewardImage, rewardCondition);
                    continue;
                }

                if (achievement.CurrectAchievementType == AchievementType.Crown)
                {
                    InitializeCrownReward(rewardImage, rewardCondition);
                    continue;
                }

                // A type other than Default or Crown returns here, which also skips InitButtons
                // and InitEvents.
                return;
            }
            
            InitButtons();
            InitEvents();
        }

        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnAchievementWindowScrollEvent += StopRewardTipRoutine;
            ApplicationContainer.Instance.EventHolder.OnSetMainTaskButtonsActivityEvent += SetButtonActiveState;
        }
        
        private void UnInitEvents()
        {   
            // If the container or its event holder is already null at destroy time, this returns
            // without unsubscribing.
            if (ApplicationContainer.Instance == null || ApplicationContainer.Instance.EventHolder == null)
                return;
            
            ApplicationContainer.Instance.EventHolder.OnAchievementWindowScrollEvent -= StopRewardTipRoutine;
            ApplicationContainer.Instance.EventHolder.OnSetMainTaskButtonsActivityEvent -= SetButtonActiveState;
        }

        private void InitButtons()
        {
            m_claimButton.onClick.AddListener(OnClaimButtonClick);
            m_chestButton.onClick.AddListener(OnChestButtonClick);
        }

        private void OnClaimButtonClick()
        {
            // Default rewards close the main tasks window. Other types start the chest animation,
            // which also turns off the main task buttons and camera touches.
            if (m_currentReward.CurrectAchievementType == AchievementType.Default)
            {
                ApplicationContainer.Instance.EventHolder.OnCloseMainTasksWindowEvent.Invoke();
            }
            else
            {
                ActivateGift();
            }
            
            // The claim happens after the close or gift start, and the manager refresh and
            // progress event follow it, so listeners see the claimed state.
            m_currentReward.ClaimRewards();
            
            ApplicationContainer.Instance.AchievementsManager.UpdateAchievements();
            ApplicationContainer.Instance.EventHolder.OnAchievementsProgressUpdated();
            
            m_claimButton.image.material = m_blackAndWhiteMaterial;
            
            CheckForTutorial();
        }

        private void OnChestButtonClick()
        {
            // Taps on an already claimed row are ignored. The tip routine starts only while the
            // hint is hidden, so repeated taps do not stack coroutines.
            if(m_currentReward.IsRewardClaimed()) return;
            
            ApplicationContainer.Instance.EventHolder.OnAchievementWindowScroll();
            
            if(!m_chestTipHint.activeSelf)
                StartCoroutine(DeactivateTipRoutine());
        }

        private void InitializeValues()
        {   
            // Casting to float before dividing keeps the fraction: 3 of 10 gives 0.3, where
            // integer division would give 0.
            float currentProgress = (float)m_currentReward.CurrentProgress / m_currentReward.MaxProgress;
            
            m_achievementName.text = I2.Loc.LocalizationManager.GetTranslation(m_achievementsLocalizationPath + m_currentReward.Name);
            m_achievementDescription.text = I2.Loc.LocalizationManager.GetTranslation(m_achievementsLocalizationPath + 
                m_currentReward.Description);

            m_currentProgressText.text = string.Format($"{m_currentReward.CurrentProgress}/{m_currentReward.MaxProgress}");
            
            SetCurrentProgressBar(currentProgress);
        }

        /// <summary>
        /// Three bands. At 0 or less, the slider and left edge are hidden. Above 0 up to 0.1, both
        /// edges show without the slider. Above 0.1, the slider is 244 × progress wide (0.5 gives
        /// 122), and the left edge shows.
        /// </summary>
        private void SetCurrentProgressBar(float currentProgress)
        {
            if (currentProgress <= ZERO_PERCENT_PROGRESS)
            {
                m_progressBarSlider.gameObject.SetActive(false);
                m_progressLeftEdge.SetActive(false);
                return;
            }

            if (currentProgress <= TEN_PERCENT_PROGRESS)
            {
                m_progressLeftEdge.SetActive(true);
                m_progressRightEdge.SetActive(true);
                m_progressBarSlider.gameObject.SetActive(false);
                return;
            }
            
            m_progressBarSlider.gameObject.SetActive(true);
            
            m_progressBarSlider.sizeDelta =
                new Vector2(MAX_PROGRESS_WIDTH * currentProgress, m_progressBarSlider.sizeDelta.y);
            
            m_progressLeftEdge.SetActive(true);
        }

        private void InitializeCurrentCondition()
        {
            // Completed rows drop the grayscale materials and hand off to CheckIfClaimed.
            // Unfinished rows get a grayscale icon and a visible but non-interactable button with
            // grey "unfinished" text.
            if (m_currentReward.IsCompleted())
            {
                m_achievementImage.material = null;
                m_claimButtonImage.material = null;
                
                CheckIfClaimed(m_currentReward.IsRewardClaimed());
                return;
            }
            
            m_achievementImage.material = m_blackAndWhiteMaterial;
            m_claimButton.gameObject.SetActive(true);
            m_claimButton.interactable = false;
            m_claimText.fontMaterial = m_buttonTextGrayMaterial;
            m_completedImage.SetActive(false);
            m_claimText.text = I2.Loc.LocalizationManager.GetTranslation(m_commonLocalizationPath+
                m_unfinishedButtonLocalizationPath);
        }
        /// <summary>
        /// Claimed rows swap the button for the completed mark; unclaimed ones show the button with
        /// green claim text. Interactability is not set here, only in SetButtonActiveState.
        /// </summary>
        private void CheckIfClaimed(bool isClaimed)
        {
            if (isClaimed)
            {
                m_claimButton.gameObject.SetActive(false);
                m_completedImage.SetActive(true);
                return;
            }
            
            m_claimButton.gameObject.SetActive(true);
            m_claimText.fontMaterial = m_buttonTextGreenMaterial;
            m_completedImage.SetActive(false);
            m_claimText.text = I2.Loc.LocalizationManager.GetTranslation(m_commonLocalizationPath+
                                                                         m_claimButtonLocalizationPath);
        }
        
        /// <summary>
        /// Each call spawns another reward view; the holder toggles run once per reward, with the
        /// same result each time.
        /// </summary>
        private void InitializeRegularReward(Sprite rewardImage, int rewardCount)
        {
            AchievementReward regularReward = Instantiate(m_rewardPrefab, m_normalRewardHolder);
            regularReward.InitializeReward(rewardImage, rewardCount, false);
            
            SetRegularAchieveActivity(true);
            SetCrownAchieveActivity(false);
        }

        private void InitializeCrownReward(Sprite rewardImage, int rewardCount)
        {
            AchievementReward crownReward = Instantiate(m_rewardPrefab, m_crownRewardHolder);
            crownReward.InitializeReward(rewardImage, rewardCount, true);
            
            // Crown rows also show the chest button, which ActivateGift hides after the first
            // claim.
            m_chestButton.gameObject.SetActive(true);
            SetRegularAchieveActivity(false);
            SetCrownAchieveActivity(true);
        }

        private void SetRegularAchieveActivity(bool isActive)
        {
            m_normalRewardHolder.gameObject.SetActive(isActive);
        }
        private void SetCrownAchieveActivity(bool isActive)
        {
            m_crownedAchievementImage.SetActive(isActive);
            m_achievementFrameImage.SetActive(isActive);
            m_chestHolderObject.SetActive(isActive);
        }
        
        #region Tips

        /// <summary>
        /// Shows the hint for m_deactivateTipTimer seconds and then hides it; StopRewardTipRoutine
        /// can end it early.
        /// </summary>
        private IEnumerator DeactivateTipRoutine()
        {
            m_chestTipHint.SetActive(true);
            yield return m_deactivateTipDelay;
            m_chestTipHint.SetActive(false);
        }

        private void StopRewardTipRoutine()
        {
            // This acts only while the hint is visible. StopAllCoroutines stops every coroutine on
            // this component, and the tip routine is the only one this class starts.
            if(!m_chestTipHint.activeInHierarchy) return;
            
            StopAllCoroutines();
            m_chestTipHint.SetActive(false);
        }

        #endregion
        private void ActivateGift()
        {
            // Only the first claim spawns the chest, under the windows root, starting at the chest
            // holder's position with this achievement's reward models. It also turns off the star
            // building controls, main task buttons, camera touch handling and this row's chest
            // button.
            if (m_animatedRewardController == null)
            {
                m_animatedRewardController = Instantiate(m_animatedChestPrefab,
                    ApplicationContainer.Instance.UIController.WindowsTransform).GetComponent<ChestAnimatedRewardController>();
                
                m_animatedRewardController.Initialize(m_chestHolderObject.transform.position, m_currentReward.RewardModels, null);
                m_animatedRewardController.StartRewardAnimationSequence();
                ApplicationContainer.Instance.EventHolder.OnSetActiveStarBuildingControls(false);
                ApplicationContainer.Instance.EventHolder.OnSetMainTaskButtonsActivity(false);
                ApplicationContainer.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                m_chestButton.gameObject.SetActive(false);
            }
        }

        private void SetButtonActiveState(bool value)
        {
            // Even when the event enables buttons, this one is interactable only for a completed,
            // unclaimed achievement.
            m_claimButton.interactable = value && m_currentReward.IsCompleted() && !m_currentReward.IsRewardClaimed();
        }

        private void OnDestroy()
        {
            UnInitEvents();
        }
        
        #region Tutorial

        /// <summary>
        /// Advances the achievements tutorial by one step, but only when a tutorial is active and
        /// it is the achievements one.
        /// </summary>
        private void CheckForTutorial()
        {
            if (!m_isTutorialActive) return;

            if (m_currentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ACHIEVEMENTS)
            {  
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, 
                    ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ACHIEVEMENTS);
            }
        }

        #endregion
    }
}
