/*
 * One avatar tile: exposes its button, check mark, shine, lock image and material, and when a
 * locked avatar is clicked it shows a tip for m_tipDuration seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.ChooseAvatarWindow
{
    public class ProfileAvatarModel : MonoBehaviour
    {
        [SerializeField] private Button m_avatarButton = null;
        [SerializeField] private Image m_checkImage = null;
        [SerializeField] private GameObject m_shineObject = null;
        [SerializeField] private GameObject m_lockImageObject = null;
        [SerializeField] private Material m_bwShader = null;
        [SerializeField] private GameObject m_lockedTipHolder = null;
        [SerializeField] private float m_tipDuration = 0.6f;

        public int AvatarID { get; set; }

        public Button AvatarButton => m_avatarButton;
        public Image CheckImage => m_checkImage;
        public GameObject ShineObject => m_shineObject;
        public GameObject LockImageObject => m_lockImageObject;
        public Material BwShader => m_bwShader;

        public void OnLockedAvatarClicked()
        {
            // Returns while the tip is visible, so repeated clicks don't start overlapping
            // coroutines where an earlier one hides the tip before the latest click's full
            // duration.
            if (m_lockedTipHolder.activeSelf)
            {
                return;
            }

            StartCoroutine(ShowLockedTip());
        }

        private IEnumerator ShowLockedTip()
        {
            m_lockedTipHolder.SetActive(true);
            yield return new WaitForSeconds(m_tipDuration);
            m_lockedTipHolder.SetActive(false);
        }

        /// <summary>
        /// Zenject placeholder factory type for creating ProfileAvatarModel instances through the
        /// container.
        /// </summary>
        public class FactoryProfileAvatarModel : PlaceholderFactory<ProfileAvatarModel>
        {

        }
    }
}
