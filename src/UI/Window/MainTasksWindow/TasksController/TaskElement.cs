/*
 * Displays one star-building task with its icon, name, star price and upgrade progress bar, and
 * runs the purchase flow when its claim button is pressed. When the player has enough stars, every
 * task button is made unclickable through a shared event and the star counter counts down. A star
 * then flies from the counter to this task, and on arrival the bar grows to the next upgrade
 * level. When the fill ends, the window closes and the item upgrade and progress events are
 * raised. Without enough stars the buttons stay clickable and the star core loop window is
 * requested instead.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.StarBuilding;
using Assets.Scripts.UI.Window.BuyWindow;
using Core.Level.Starbuilding;
using DG.Tweening;
using I2.Loc;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.MainTasksWindow.TasksController
{
    public class TaskElement : MonoBehaviour
    {
        /// <summary>
        /// Bar width in UI units at full progress; the shown width is this times the current level
        /// over the maximal level.
        /// </summary>
        private const float PROGRESS_BAR_MAX_WIDTH           = 238f;
        private const int FIRST_PURCHASE_TUTORIAL_ID         = 15;
        private const int SECOND_PURCHASE_TUTORIAL_ID        = 22;
        /// <summary>
        /// Negative, so the counter falls by 6 stars per second.
        /// </summary>
        private const float COUNTER_ANIMATION_SPEED          = -6f;
        private const float DELAY_BETWEEN_FILL_BAR           = 0.05f;
        
        [Header("Element Components")] 
        [SerializeField] private Image m_taskImage;
        [SerializeField] private TextMeshProUGUI m_taskName;
        [SerializeField] private Image m_claimButtonImage;
        [SerializeField] private Button m_claimButton;
        [SerializeField] private GameObject m_starStartEndPos;
        [SerializeField] private TextMeshProUGUI m_starsRewardValue;

        [Header("Buttons View Color")] 
        [SerializeField] private Color m_enabledColor = new Color32(255, 255, 99, 255);
        [SerializeField] private Color m_disabledColor = new Color32(154, 154, 154, 255);
        
        [Header("Progress Bar")]
        [SerializeField] private GameObject m_twoTasksIndicator;
        [SerializeField] private GameObject m_threeTasksIndicator;
        [SerializeField] private RectTransform m_progressBarValue;
        [SerializeField] private GameObject m_progressBarRightSide;
        [SerializeField] private GameObject m_progressBarLeftSide;
        [SerializeField] private float m_fillTime = 1f;
        private readonly WaitForSeconds m_fillBarDelay = new WaitForSeconds(DELAY_BETWEEN_FILL_BAR);
        
        
        [Header("Animation Components")] 
        [SerializeField] private StarFlyController m_starFlyObject;
        private StarBuildingItemMenuData m_currentItemData;
        private TextMeshProUGUI m_starCountText;

        private string m_coreloopClickSound
        {
            get { return Singleton<ApplicationContainer>.Instance.GlobalConst.CORELOOP_SOUND; }
        }

        public void InitializeTask(StarBuildingItemMenuData data, TextMeshProUGUI starCountText)
        {
            // This broadcast re-enables clicks on tasks that are already subscribed; this element
            // subscribes only at the end of the method.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMainTaskButtonsActivity(true);
            // The name key is the star building localization path followed by the location name,
            // an underscore and the item name.
            string locTaskName = LocalizationManager.GetTranslation(
                Singleton<ApplicationContainer>.Instance.GlobalConst.STARBUILDING_LOCALIZATION_PATH +
                data.LocationName + "_" + data.ItemName);

            m_currentItemData = data;
            m_taskImage.sprite = Singleton<ApplicationContainer>.Instance.UIController.StarbuildingIconsSpriteAtlas.GetSprite(data.PictureName);
            m_taskName.text = locTaskName;
            m_starsRewardValue.text = data.UpgradePrice.ToString();
            SetProgressBarValue();
            SetProgressBarIndicators(data.MaximalUpgradeLevel);
            m_starCountText = starCountText;
            // Needs m_currentItemData, which is assigned above.
            SetStarButton();
            InitEvents();
        }

        private void InitEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMainTaskButtonsActivityEvent += SetButtonsActivity;
        }

        private void UnInitEvents()
        {
            // Skips unsubscribing when the container or its event holder no longer exists at
            // destroy time.
            if (Singleton<ApplicationContainer>.Instance == null ||
                Singleton<ApplicationContainer>.Instance.EventHolder == null)
            {
                return;
            }
                
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMainTaskButtonsActivityEvent -= SetButtonsActivity;
        }

        /// <summary>
        /// The next tutorial step is triggered only during one of the two enter-star-building
        /// tutorials, but the close-step event is raised in every case. It runs both on the click
        /// and after the bar fill.
        /// </summary>
        private void TriggerTutorialStep()
        {
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName ==
                    Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(
                        Assets.Scripts.Core.Level.TutorialCore.TutorialTriggerType.NextStep,
                        Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST, 0);
                }
                else if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName ==
                         Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(
                        Assets.Scripts.Core.Level.TutorialCore.TutorialTriggerType.NextStep,
                        Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND, 0);
                }
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
        }
        
        public void OnClaimButtonClick()
        {
            TriggerTutorialStep();

            // The star count is read for the check and again for the counter, which runs from the
            // current count down to the count minus the price: 50 stars and price 12 count down to
            // 38.
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetStarCount() >=
                m_currentItemData.UpgradePrice)
            {
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("starbuild/Star Buy");
                Singleton<ApplicationContainer>.Instance.EventHolder.OnTriggerStarBuildingStatusChange(
                    StarBuildingStatusType.Building);
                // Turns off the click targets on every task button while the purchase animation
                // runs.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMainTaskButtonsActivity(false);
                StartCoroutine(CounterAnimation(m_starCountText,
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetStarCount(),
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetStarCount() -
                    m_currentItemData.UpgradePrice));
                
                // The star flies from the counter text to this task's star marker; its finish
                // callback starts the bar fill.
                Instantiate(m_starFlyObject, transform).Initialize(m_starCountText.transform.position,
                    m_starStartEndPos.transform.position, OnStarFlyFinish);
            }
            else
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMainTaskButtonsActivity(true);
                Singleton<ApplicationContainer>.Instance.EventHolder.ShowStarbuildingCoreLoopWindow(true);
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(m_coreloopClickSound);
            }
        }

        private void SetProgressBarValue()
        {
            // For level 1 of 3 the width is 238 * 1/3, about 79.3; at level 0 the bar caps stay
            // hidden.
            float progressBarValue = (float)m_currentItemData.CurrentUpgradeLevel /
                                     (float)m_currentItemData.MaximalUpgradeLevel;
            m_progressBarValue.sizeDelta = new Vector2(PROGRESS_BAR_MAX_WIDTH * progressBarValue,
                m_progressBarValue.sizeDelta.y);
            m_progressBarLeftSide.SetActive(false);
            m_progressBarRightSide.SetActive(false);

            if (progressBarValue > 0)
            {
                m_progressBarLeftSide.SetActive(true);
                m_progressBarRightSide.SetActive(true);
            }
        }

        /// <summary>
        /// Counts down only: the loop runs while the value is above end, so a start at or below end
        /// just writes end. Going from 50 to 38 takes about 2 seconds at 6 per second.
        /// </summary>
        private IEnumerator CounterAnimation(TextMeshProUGUI field, float start, float end)
        {
            var current = start;
            var speed = COUNTER_ANIMATION_SPEED;
            while (current > end)
            {
                current += Time.deltaTime * speed;
                field.text = Mathf.RoundToInt(current).ToString();
                yield return null;
            }
            field.text = Mathf.RoundToInt(end).ToString();
        }
        
        /// <summary>
        /// Only maxima of 2 or 3 turn on an indicator; other values leave both indicators as they
        /// were.
        /// </summary>
        private void SetProgressBarIndicators(int maxProgress)
        {
            switch (maxProgress)
            {
                case 2:
                    m_twoTasksIndicator.SetActive(true);
                    break;
                case 3:
                    m_threeTasksIndicator.SetActive(true);
                    break;
                default:
                    return;
            }
        }

        private void SetStarButton()
        {
            // Affordability only changes the button tint; OnClaimButtonClick checks the star count
            // again when pressed.
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetStarCount() >=
                m_currentItemData.UpgradePrice)
            {
                m_claimButtonImage.color = m_enabledColor;
            }
            else
            {
                m_claimButtonImage.color = m_disabledColor;
            }
        }

        private void OnStarFlyFinish()
        {
            FillBar();
        }

        private void FillBar()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnUpdateSBTaskProgressBar();
            m_progressBarRightSide.SetActive(true);
            m_progressBarLeftSide.SetActive(true);
            // Targets the next level: from level 1 of 3 the bar tweens from about 79.3 to about
            // 158.7 over m_fillTime with InQuad easing.
            float progressBarValue = (float)(m_currentItemData.CurrentUpgradeLevel + 1) /
                                     (float)m_currentItemData.MaximalUpgradeLevel;
            var progressBarNewSprite = new Vector2(PROGRESS_BAR_MAX_WIDTH * progressBarValue,
                m_progressBarValue.sizeDelta.y);
            Sequence progressBarSequence = DOTween.Sequence();
            progressBarSequence.SetEase(Ease.InQuad);
            progressBarSequence.Append(m_progressBarValue.DOSizeDelta(progressBarNewSprite, m_fillTime));
            progressBarSequence.AppendCallback(OnBarFillingFinish);
        }

        private void OnBarFillingFinish()
        {
            // The item upgrade and gift reward refresh happen only after the visible fill has
            // finished; the tutorial step is advanced last.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseMainTasksWindowAnimated(false);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnUpdateCurrentChapterProgress();
            Singleton<ApplicationContainer>.Instance.EventHolder.UpgradeStarBuildingItem(m_currentItemData.ItemName);
            Singleton<ApplicationContainer>.Instance.AchievementsManager.UpdateGiftRewards();
            TriggerTutorialStep();
        }

        private void SetButtonsActivity(bool isActive)
        {
            // Toggling the raycast target makes the button image receive or ignore clicks without
            // changing its look.
            m_claimButton.image.raycastTarget = isActive;
        }

        private void OnDestroy()
        {
            UnInitEvents();
        }
    }
}
