/*
 * Shows one granted item as a label and a sprite. Three extra copies of the sprite can be sent
 * flying to a target with staggered DOTween moves.
 */
using Assets.Scripts.System.Application;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.GetItemWindow
{
    public class GetItemLayoutItem : MonoBehaviour
    {
        [SerializeField] 
        private Image m_image;
        [SerializeField] 
        private TextMeshProUGUI m_text;

        [SerializeField] 
        private Image m_image1;
        [SerializeField] 
        private Image m_image2;
        [SerializeField] 
        private Image m_image3;

        private GetItemType m_type;

        public void SetText(string text)
        {
            m_text.text = text;
        }

        /// <summary>
        /// The same sprite goes on the main image and on all three copies, so the flying copies
        /// look like the item.
        /// </summary>
        public void SetImage(Sprite image)
        {
            m_image.sprite = image;

            m_image1.sprite = image;
            m_image2.sprite = image;
            m_image3.sprite = image;
        }

        public void AnimateImages(Transform target)
        {
            // The target's position is read once, when the tweens start. Each copy takes 1 s to
            // arrive, with start delays of 0.25, 0.5 and 0.75 s, so the copies land one after
            // another at 1.25, 1.5 and 1.75 s.
            m_image1.gameObject.transform.DOMove(target.transform.position, 1f).SetDelay(0.25f);    
            m_image2.gameObject.transform.DOMove(target.transform.position, 1f).SetDelay(0.5f); 
            m_image3.gameObject.transform.DOMove(target.transform.position, 1f).SetDelay(0.75f); 
        }
    }
}
