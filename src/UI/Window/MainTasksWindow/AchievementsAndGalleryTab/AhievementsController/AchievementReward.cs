/*
 * Shows one achievement reward: its icon, its amount text, and a text material and masking mode
 * chosen by whether it sits in the crown holder. Amounts for the energy_inf_big sprite are read as
 * minutes and shown as localized hours and minutes; any other sprite shows the plain number.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.MainTasksWindow.AchievementsAndGalleryTab.AhievementsController
{
    public class AchievementReward : MonoBehaviour
    {
        private const string ENERGY_INF_BIG_IMAGE = "energy_inf_big";
        private const string HOURS_TEXT_LOCALIZATION = "common/hours_single_text";
        private const string MINUTES_TEXT_LOCALIZATION = "common/minutes_single_text";

        [Header("Reward Components")]
        [SerializeField] private Image m_rewardImage;
        [SerializeField] private TextMeshProUGUI m_rewardCount;
        
        [SerializeField] private Material m_normalTextMaterial;
        [SerializeField] private Material m_crownTextMaterial;

        public void InitializeReward(Sprite rewardIcon, int rewardCount, bool isCrownReward)
        {
            m_rewardImage.sprite = rewardIcon;
            
            TranslateText(rewardIcon, rewardCount);
            SetRewardTextMaterial(isCrownReward);
            SetMaskableSettings(isCrownReward);
        }

        private void TranslateText(Sprite rewardIcon, int rewardCount)
        {
            // The sprite's name chooses the format, so renaming that sprite asset changes what
            // this shows.
            if (rewardIcon.name != ENERGY_INF_BIG_IMAGE)
            {
                m_rewardCount.text = rewardCount.ToString();
                return;
            }

            // For example, 90 gives 1 hour and 30 minutes and shows both. 120 gives 2 and 0 and
            // shows hours only. 45 gives 0 and 45 and shows minutes only, and 0 shows "0" with the
            // minutes label.
            int minutes = rewardCount >= 60 ? rewardCount % 60 : rewardCount;
            int hours = rewardCount >= 60 ? rewardCount / 60 : 0;

            string text = string.Empty;

            string hoursText = string.Format($"{hours} {LocalizationManager.GetTranslation(HOURS_TEXT_LOCALIZATION)}");
            string minutesText = string.Format($"{minutes} {LocalizationManager.GetTranslation(MINUTES_TEXT_LOCALIZATION)}");
            
            if (hours > 0 && minutes > 0)
            {
                text = hoursText + " " + minutesText;
            }
            else if(hours > 0)
            {
                text = hoursText;
            }
            else
            {
                text = minutesText;
            }

            m_rewardCount.text = text;
        }

        private void SetRewardTextMaterial(bool isCrownReward)
        {
            if (isCrownReward)
            {
                m_rewardCount.fontMaterial = m_crownTextMaterial;
                return;
            }

            m_rewardCount.fontMaterial = m_normalTextMaterial;
        }
        
        /// <summary>
        /// Crowned reward visuals ignore any parent Mask or RectMask2D; normal ones are clipped by
        /// it.
        /// </summary>
        private void SetMaskableSettings(bool isCrowned)
        {
            if (isCrowned)
            {
                m_rewardImage.maskable = false;
                m_rewardCount.maskable = false;
                return;
            }

            m_rewardImage.maskable = true;
            m_rewardCount.maskable = true;
        }
    }
}
