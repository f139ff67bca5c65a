using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.Elements.OneShot.ViewModel
{
    /// <summary>
    /// Extra bindings used only by the one-shot level preview.
    /// The one-shot mediator uses the preview view only through these members.
    /// </summary>
    public interface IOneShotLevelPreviewViewModel
    {
        List<Image> BoosterUnlimBackImages { get; }
        Image WindowDifficultyLabelImage { get; }
        Image WindowDifficultySubLabelImage { get; }
        GameObject FlaskDecor { get; }
        
        TextMeshProUGUI CrystalCountRewardText { get; } 
        
        /// <summary>
        /// Sprite put into every image in BoosterUnlimBackImages.
        /// Sprites swapped in for a single-try level; the mediator never restores the earlier ones.
        /// </summary>
        Sprite WindowUnlimBackSprite { get;  }
        Sprite WindowDifficultySprite { get; }
        Sprite SubLabelDifficultySprite { get; }
    }
}
