/*
 * Serializable container for the one-shot preview's scene references and sprites, assigned in the
 * Inspector and exposed through the interface that the mediator uses. The Header attributes only
 * group the fields in the Inspector. The three sprites at the end are the replacements the
 * mediator swaps into the label and booster images when a level is an active one-shot level.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.Elements.OneShot.ViewModel
{
    [global::System.Serializable]
    public class OneShotLevelPreviewViewModel : IOneShotLevelPreviewViewModel
    {
        [Header("Window View Components")]
        [SerializeField] private List<Image> m_boosterUnlimBackImages;
        [SerializeField] private Image m_windowDifficultyLabelImage; 
        [SerializeField] private Image m_windowDifficultySubLabelImage;
        /// <summary>
        /// Turned on by EnableOneShotView and off by DisableOneShotView, so it is the one object
        /// whose state follows both outcomes.
        /// </summary>
        [SerializeField] private GameObject m_flaskDecor;
        
        [Header("Label")]
        [SerializeField] private GameObject m_labelObject;
        /// <summary>
        /// Exposed as CrystalCountRewardText, whose text the mediator sets when the one-shot view
        /// is enabled.
        /// </summary>
        [SerializeField] private TextMeshProUGUI m_crystalRewardText;
        
        
        [Header("Window View Sprites")]
        [SerializeField] private Sprite m_windowUnlimBackSprite;
        [SerializeField] private Sprite m_windowDifficultySprite; 
        [SerializeField] private Sprite m_subLabelDifficultySprite;

        public List<Image> BoosterUnlimBackImages => m_boosterUnlimBackImages; 
        public Image WindowDifficultyLabelImage => m_windowDifficultyLabelImage;
        public Image WindowDifficultySubLabelImage => m_windowDifficultySubLabelImage;
        public GameObject FlaskDecor => m_flaskDecor; 
        
        public TextMeshProUGUI CrystalCountRewardText => m_crystalRewardText;
        
        public Sprite WindowUnlimBackSprite => m_windowUnlimBackSprite;
        public Sprite WindowDifficultySprite => m_windowDifficultySprite;
        public Sprite SubLabelDifficultySprite => m_subLabelDifficultySprite;
    }
}
