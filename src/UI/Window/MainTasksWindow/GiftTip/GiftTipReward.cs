/*
 * Shows one reward's sprite and amount text in a gift tip. Most reward types show the raw count.
 * Unlimited energy instead splits the count into a larger and a smaller unit and labels each part
 * with a localized word.
 */
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.MainTasksWindow.GiftTip
{
    public class GiftTipReward : MonoBehaviour
    {
        private const string HOURS_TEXT_LOCALIZATION = "common/hours_single_text";
        private const string MINUTES_TEXT_LOCALIZATION = "common/minutes_single_text";

        [Header("Reward Components"), SerializeField]
        private Image m_rewardImage;
        [SerializeField] private TextMeshProUGUI m_rewardCount;
        
        public void InitializeReward(AchievementRewardModel reward)
        {
            m_rewardImage.sprite = reward.GetRewardSprite();
            TranslateText(reward);
        }

        private void TranslateText(AchievementRewardModel reward)
        {
            // Any type other than unlimited energy shows the count as plain text, with no unit
            // word.
            if (reward.AchievementRewardType != AchievementRewardType.UnlimitedEnergy)
            {
                m_rewardCount.text = string.Format("{0}", reward.RewardCount);
                return;
            }
            
            var time = reward.RewardCount;
            // For an integer count of 90, secondsLeft is 30 and minutesLeft is 1; below 60, the
            // whole count goes to secondsLeft and minutesLeft is 0.
            var secondsLeft = time >= 60 ? time % 60 : time;
            var minutesLeft = time >= 60 ? time / 60 : 0;
            var result = string.Empty;

            var hourText = string.Format("{0} {1}", minutesLeft,
                LocalizationManager.GetTranslation(HOURS_TEXT_LOCALIZATION));

            var minutesText = string.Format("{0} {1}", secondsLeft,
                LocalizationManager.GetTranslation(MINUTES_TEXT_LOCALIZATION));

            // A count of 90 shows both parts, 120 shows only the hours text, and 45 or 0 falls
            // through to the minutes text alone, for example 45 followed by the minutes word.
            if (minutesLeft > 0 && secondsLeft > 0)
            {
                result = hourText + " " + minutesText;
            }
            else if (minutesLeft > 0)
            {
                result = hourText;
            }
            else
            {
                result = minutesText;
            }

            m_rewardCount.text = result;
        }
    }
}
