/*
 * Fills one reward tile with a sprite and a caption. For the infinite-energy sprite, the caption
 * holds a number of minutes, which is turned into localized hours and minutes. Also scales the
 * tile's shine particle.
 */
using Assets.Scripts.System.Application;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.GetRewardWindow
{
    public class GetRewardObject : MonoBehaviour
    {
        private const string ENERGY_INF_BIG_IMAGE = "energy_inf_big";

        [SerializeField]
        private Image m_image;
        [SerializeField]
        private TextMeshProUGUI m_text;

        [SerializeField]
        private ParticleSystem m_rewardParticle;

        /// <summary>
        /// Sets the sprite and text as given, with no special handling for any sprite.
        /// </summary>
        public void InitializeParsedReward(Sprite image, string text)
        {
            m_image.sprite = image;
            m_text.text = text;
        }


        /// <summary>
        /// The check is on the sprite's asset name. Any other sprite shows the text unchanged. Only
        /// the infinite-energy sprite treats the text as minutes.
        /// </summary>
        public void InitializeReward(Sprite image, string text)
        {
            m_image.sprite = image;
            if (image.name != ENERGY_INF_BIG_IMAGE)
            {
                m_text.text = text;
                return;
            }
            
            // int.Parse throws if the text is not an integer. Worked values: 90 gives 1 hour and
            // 30 minutes, so both parts are shown. 120 gives 2 hours and 0 minutes, so only hours
            // are shown. 45 gives 0 hours, so only minutes are shown. 0 shows "0" minutes.
            int duration = int.Parse(text);
            var durationMinute = duration >= 60 ? duration % 60 : duration;
            var durationHour = duration >= 60 ? duration / 60 : 0;
            var durationString = string.Empty;
   
            var hourText = $"{durationHour} {LocalizationManager.GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.HOURS_SINGLE_TEXT_LOCALIZATION)}";
            var minuteText = $"{durationMinute} {LocalizationManager.GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.MINUTES_SINGLE_TEXT_LOCALIZATION)}";
            
            // A zero part is left out, except when both parts are zero; then the minutes branch
            // still shows 0.
            if (durationHour > 0 && durationMinute > 0)
            {
                durationString = hourText + " " +  minuteText;
            }
            else
            {
                if (durationHour > 0)
                {
                    durationString = hourText;
                }
                else
                {
                    durationString = minuteText;          
                }
            }
            
            m_text.text = durationString;
        }

        public void SetShineParticleScale(Vector2 currentScale)
        {
            m_rewardParticle.gameObject.transform.localScale = currentScale;
        }
    }
}
