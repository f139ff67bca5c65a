using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.Elements.OneShot.ViewModel
{
    /// <summary>
    /// Extra bindings used only by the one-shot level preview.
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
        /// </summary>
        Sprite WindowUnlimBackSprite { get; }
        Sprite WindowDifficultySprite { get; }
        Sprite SubLabelDifficultySprite { get; }
    }
}
