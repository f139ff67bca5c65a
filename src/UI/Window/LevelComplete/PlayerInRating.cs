/*
 * Fills one leaderboard row with an avatar, name, score and place, and can show an animated or a
 * static crown on it. When the row's name equals the current profile name, read from the
 * application container, the row gets a highlight shine and, depending on the royal club check, a
 * special avatar frame. The full Initialize overload sets the data and runs the highlight check;
 * the one-argument overload and SetPlace change only visibility or the place number.
 */
using Assets.Scripts.System.Application;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.LevelComplete
{
    public class PlayerInRating : MonoBehaviour
    {
        /// <summary>
        /// Trigger fired on the crown Animator in SetCrown; the animation runs only if the
        /// animator's controller has a trigger with this name.
        /// </summary>
        private const string CROWN_ANIMATION_TRIGGER = "1";
        
        [SerializeField] private Image m_avatar;
        [SerializeField] private TextMeshProUGUI m_name;
        [SerializeField] private TextMeshProUGUI m_score;
        [SerializeField] private TextMeshProUGUI m_place;
        [SerializeField] private GameObject m_content;
        [SerializeField] private GameObject m_noAnimationCrown;
        [SerializeField] private Animator m_firstCrownAnimatior;
        [SerializeField] private GameObject m_playerBackShine;
        [SerializeField] private GameObject m_royalAvatarFrame;
        
        private int m_scoreCount;
        private int m_placeCount;

        private Coroutine m_fadeCoroutine;

        public TextMeshProUGUI CurrentNameText => m_name;
        /// <summary>
        /// Re-read on every access, so SetPlayerBack compares against whichever profile is current
        /// when Initialize runs.
        /// </summary>
        private string m_currentProfileName => Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileName;

        /// <summary>
        /// The score and place are kept as integers and shown without formatting, for example 1200
        /// and 3 become "1200" and "3". isActive only toggles the content object, and the highlight
        /// check runs even for hidden rows.
        /// </summary>
        public void Initialize(Sprite avatar, string currentName, int score, int place, bool isActive, bool isPlayer)
        {
            m_avatar.sprite = avatar;
            m_name.text = currentName;
            m_scoreCount = score;
            m_score.text = $"{m_scoreCount}";
            m_placeCount = place;
            m_place.text = $"{m_placeCount}";
            m_content.SetActive(isActive);
            
            SetPlayerBack(currentName);
        }

        /// <summary>
        /// Toggles visibility only; the texts, avatar and highlight keep their earlier state.
        /// </summary>
        public void Initialize(bool isActive)
        {
            m_content.SetActive(isActive);
        }

        /// <summary>
        /// Neither branch hides both crowns: the animated branch leaves the static crown as it was,
        /// and the static branch hides only the animator object.
        /// </summary>
        public void SetCrown(bool isAnimated)
        {
            if (isAnimated)
            {
                m_firstCrownAnimatior.gameObject.SetActive(true);
                m_firstCrownAnimatior.SetTrigger(CROWN_ANIMATION_TRIGGER);
            }
            else
            {
                m_firstCrownAnimatior.gameObject.SetActive(false);
                m_noAnimationCrown.SetActive(true);
            }
        }

        public void SetPlace(int place)
        {
            m_placeCount = place;
            m_place.text = m_placeCount.ToString();
        }

        /// <summary>
        /// Exact string comparison. A row whose name differs leaves the shine and the frame in
        /// whatever state they already had.
        /// </summary>
        private void SetPlayerBack(string currentName)
        {
            if (currentName == m_currentProfileName)
            {
                m_playerBackShine.SetActive(true);
                SwitchAvatarFrame();
            }
        }

        private void OnDestroy()
        {
            if (m_fadeCoroutine != null)
            {
                StopCoroutine(m_fadeCoroutine);
                m_fadeCoroutine = null;
            }
        }

        /// <summary>
        /// The frame follows the royal club result both ways, so it is hidden when the check
        /// returns false.
        /// </summary>
        private void SwitchAvatarFrame()
        {
            bool switchFrame = Singleton<ApplicationContainer>.Instance.RoyalClubController.IsOfferPurchasedOrSubscribed();
            m_royalAvatarFrame.SetActive(switchFrame);
        }
    }
}
