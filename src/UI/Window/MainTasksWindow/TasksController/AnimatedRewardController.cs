/*
 * Plays the reward gift animation and then waits for the player to tap. Initialize stores the
 * reward sprites and counts, places and colors the gift, wires the tap button and starts one
 * DOTween sequence. The sequence waits, flies the gift along a cubic Bezier path, closes the tasks
 * window (the fade appears a second later), fills the image preset picked by the reward count, and
 * after the life time fills the count texts and makes the button usable. A tap sends events that
 * turn on building controls, camera touch and task buttons, destroys this object, then calls the
 * finish callback.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace UI.Window.MainTasksWindow.TasksController
{
    public class AnimatedRewardController : MonoBehaviour
    {
        /// <summary>
        /// Seconds between the window-close event and showing the fade background, run on its own
        /// sequence in CloseCurrentWindow.
        /// </summary>
        private const float FADE_ENABLE_DELAY = 1f;
        /// <summary>
        /// Sprite name checked in SetCurrentTexts; a reward whose sprite has exactly this name gets
        /// a localized hours word after its count.
        /// </summary>
        private const string ENERGY_INF_BIG_IMAGE = "energy_inf_big";
        /// <summary>
        /// Localization key for the word appended after the count of the reward named by
        /// ENERGY_INF_BIG_IMAGE.
        /// </summary>
        private const string HOURS_TEXT_LOCALIZATION = "common/hours_single_text";
        
        [SerializeField] private GameObject m_fadeBackground;
        /// <summary>
        /// Interval in the main sequence between closing the window and filling the image preset.
        /// </summary>
        [SerializeField] private float m_imageActivationTime;
        /// <summary>
        /// Interval in the main sequence between filling the images and showing the texts and tap
        /// button.
        /// </summary>
        [SerializeField] private float m_lifeTime;
        
        [Header("Reward Images")] 
        [SerializeField] private List<Image> m_rewardImages = new List<Image>();
        /// <summary>
        /// After a text preset is filled, every text in this list that is still empty is hidden.
        /// </summary>
        [SerializeField] private List<TextMeshProUGUI> m_rewardCounts = new List<TextMeshProUGUI>();

        /// <summary>
        /// Parallel to m_currentPrizeImageList: index i of both lists describes the same reward;
        /// the text loop runs over the sprite count, so this list needs at least that many entries.
        /// </summary>
        private List<int> m_currentPrizeCount = new List<int>();
        private List<Sprite> m_currentPrizeImageList = new List<Sprite>();
        
        [Header("Time Settings")] 
        [SerializeField] private float m_animationStartDelay = 0.3f;
        [SerializeField] private float m_animationFlyTime = 1.5f;

        [Header("Transform Settings")] 
        [SerializeField] private Transform m_giftTransform;
        
        [Header("Tween Settings")] 
        [SerializeField] private List<Vector3> m_tweenPathList;
        [SerializeField] private AnimationClip m_animationClip;

        [Header("Reward Presets - OneReward")]
        [SerializeField] private List<Image> m_oneRewardImage;
        [SerializeField] private List<TextMeshProUGUI> m_oneRewardText;

        [Header("Reward Presets - TwoRewards")]
        [SerializeField] private List<Image> m_twoRewardImages;
        [SerializeField] private List<TextMeshProUGUI> m_twoRewardTexts;

        [Header("Reward Presets - ThreeRewards")]
        [SerializeField] private List<Image> m_threeRewardImages;
        [SerializeField] private List<TextMeshProUGUI> m_threeRewardTexts;

        [Header("Reward Presets - FiveRewards")]
        [SerializeField] private List<Image> m_fiveRewardImages;
        [SerializeField] private List<TextMeshProUGUI> m_fiveRewardTexts;

        [Header("Gift Visual Sprites")] 
        [SerializeField] private Image m_giftBodyImage;
        [SerializeField] private Image m_giftTopImage;

        [SerializeField] private Sprite m_giftGreeneTop;
        [SerializeField] private Sprite m_giftGreenBody;
        [SerializeField] private Sprite m_giftBlueTop;
        [SerializeField] private Sprite m_giftBlueBody;

        /// <summary>
        /// Applied to the whole sequence timeline, not only the flight tween.
        /// </summary>
        [SerializeField] private Ease m_easeType;
        
        [SerializeField] private Button m_tapToContinueButton;
        [SerializeField] private GameObject m_tapToContinueText;
        /// <summary>
        /// Kept until the tap handler, which calls it after destroying this object.
        /// </summary>
        private Action m_onFinish;

        public void Initialize(RewardGiftType rewardType, Vector3 spawnPosition, List<Sprite> rewardImages,
            List<int> counts, Action onFinish)
        {
            // AddRange appends, so the lists hold whatever they held before plus these rewards.
            m_currentPrizeImageList.AddRange(rewardImages);
            m_currentPrizeCount.AddRange(counts);
            
            m_giftTransform.position = spawnPosition;
            m_fadeBackground.SetActive(false);
            
            // The button stays non-interactable until ShowGifts, so a tap cannot finish before the
            // counts are shown.
            m_tapToContinueButton.onClick.AddListener(OnTapToContinueButtonClick);
            m_tapToContinueButton.interactable = false;
            m_tapToContinueText.SetActive(false);
            
            m_onFinish = onFinish;

            SetGiftColor(rewardType);
            
            StartAnimationSequence();
        }

        private void StartAnimationSequence()
        {

            var path = m_tweenPathList.ToArray();
            
            var sequence = DOTween.Sequence();

            sequence.AppendInterval(m_animationStartDelay);
            // Timeline example with the default 0.3 s delay and 1.5 s flight: the window closes at
            // 1.8 s, the fade shows at 2.8 s, images appear at 1.8 s plus m_imageActivationTime,
            // texts after a further m_lifeTime.
            sequence.SetEase(m_easeType);
            
            sequence.Append(m_giftTransform.DOLocalPath(path, m_animationFlyTime, PathType.CubicBezier));

            sequence.AppendCallback(CloseCurrentWindow);
            
            sequence.AppendInterval(m_imageActivationTime);
            sequence.AppendCallback(EnableCorrectImageList);
            
            sequence.AppendInterval(m_lifeTime);
            sequence.AppendCallback(ShowGifts);
        }

        private void SetGiftColor(RewardGiftType type)
        {
            // Any other gift type leaves both gift sprites as they are.
            switch (type)
            {
                case RewardGiftType.GiftGreen:
                    m_giftTopImage.sprite = m_giftGreeneTop;
                    m_giftBodyImage.sprite = m_giftGreenBody;
                    break;
                case RewardGiftType.GiftBlue:
                    m_giftTopImage.sprite = m_giftBlueTop;
                    m_giftBodyImage.sprite = m_giftBlueBody;
                    break;
                
            }
        }
        
        private void CloseCurrentWindow()
        {
            // The fade is delayed on a separate sequence, so it runs on its own timer beside the
            // main sequence.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseMainTasksWindowAnimated(true);
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(FADE_ENABLE_DELAY);
            sequence.AppendCallback(() =>
            {
                m_fadeBackground.SetActive(true);
            });
        }

        /// <summary>
        /// Включает нужный пресет спрайтов наград в зависимости  от их количества
        /// </summary>
        private void EnableCorrectImageList()
        {
            // Counts of 0, 4 or more than 5 match no case, so no preset is filled and the hide
            // loop does not run.
            switch (m_currentPrizeImageList.Count)
            {
                case 1:
                    SetCurrentImages(m_oneRewardImage);
                    break;
                case 2:
                    SetCurrentImages(m_twoRewardImages);
                    break;
                case 3:
                    SetCurrentImages(m_threeRewardImages);
                    break;
                case 5:
                    SetCurrentImages(m_fiveRewardImages);
                    break;
            }
        }
        
        /// <summary>
        /// Вклчючает нужный пресет текста наград в зависимости  от их количества
        /// </summary>
        private void EnableCorrectTextList()
        {
            // Chooses by the sprite count, not the counts list, so text and image presets always
            // match.
            switch (m_currentPrizeImageList.Count)
            {
                case 1:
                    SetCurrentTexts(m_oneRewardText);
                    break;
                case 2:
                    SetCurrentTexts(m_twoRewardTexts);
                    break;
                case 3:
                    SetCurrentTexts(m_threeRewardTexts);
                    break;
                case 5:
                    SetCurrentTexts(m_fiveRewardTexts);
                    break;
            }
        }
        
        private void SetCurrentImages(List<Image> currentImagePreset)
        {
            // Reward i goes into slot i, so the preset needs at least as many entries as there are
            // rewards.
            for (var i = 0; i < m_currentPrizeImageList.Count; i++)
            {
                currentImagePreset[i].sprite = m_currentPrizeImageList[i];
                currentImagePreset[i].gameObject.SetActive(true);
            }

            // Hides unused slots; a slot filled by the loop above has a sprite and stays visible.
            foreach (var rewardImage in m_rewardImages)
            {
                if (rewardImage.sprite == null)
                {
                    rewardImage.gameObject.SetActive(false);
                }
            }
        }

        private void SetCurrentTexts(List<TextMeshProUGUI> currentTextPreset)
        {
            for (var i = 0; i < m_currentPrizeImageList.Count; i++)
            {
                // Example: a sprite named energy_inf_big with count 2 gives "2 " followed by the
                // translation of the hours key; any other sprite gives just "2".
                if (m_currentPrizeImageList[i].name != ENERGY_INF_BIG_IMAGE)
                {
                    currentTextPreset[i].text = string.Format("{0}",m_currentPrizeCount[i]);
                }
                else
                {
                    var costText = LocalizationManager.GetTranslation(HOURS_TEXT_LOCALIZATION); 
                    currentTextPreset[i].text = string.Format("{0} {1}", m_currentPrizeCount[i], costText);
                }
            }
            
            foreach (var rewardCount in m_rewardCounts)
            {
                // Only texts equal to string.Empty are hidden; slots given a count above keep
                // their text and stay visible.
                if (rewardCount.text == string.Empty)
                {
                    rewardCount.gameObject.SetActive(false);
                }
            }
        }
        
        private void ShowGifts()
        {
            // Texts appear m_lifeTime after the images, together with the tap hint and an enabled
            // button.
            EnableCorrectTextList();
            m_tapToContinueButton.interactable = true;
            m_tapToContinueText.SetActive(true);
        }

        private void OnTapToContinueButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetActiveStarBuildingControls(true);
            Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMainTaskButtonsActivity(true);
            Singleton<ApplicationContainer>.Instance.EventHolder.IngamePanelElementsMove(false);
            // Unity defers Destroy until the end of the frame, so the finish callback on the next
            // line still runs.
            Destroy(gameObject);
            m_onFinish?.Invoke();
        }
    }
}
