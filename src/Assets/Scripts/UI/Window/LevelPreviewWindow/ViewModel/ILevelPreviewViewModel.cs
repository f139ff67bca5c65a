/*
 * Exposes the scene references and tuning values the level preview window uses: level number and
 * stars, mode and sub-mode images with their buttons, play and close buttons, boosters, an energy
 * and crystal panel, event progress models, difficulty decor and labels, and unlimited-booster
 * views. Every member is a getter only, so callers read these references but cannot replace them
 * through this interface.
 */
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using Assets.Scripts.UI.Spine_Elements.Events.CommonEventsProgress.Model;
using Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersIdle.Model;
using UI.Spine_Elements.Events.Bags_Event.BagsUpgrade.Model;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.ViewModel
{
    public interface ILevelPreviewViewModel : IViewModel
    {
        TextMeshProUGUI NumberText { get;}
        /// <summary>
        /// Mode images and their buttons are held as separate lists, and so are sub-mode images and
        /// buttons.
        /// </summary>
        List<Image> MainModeImages { get;}
        List<Button> MainModeButtons { get;}
        List<Image> SubMods { get;}
        List<Button> SubModButtons { get;}
        GameObject BackSubMods { get;}
        List<Sprite> ListImage { get;}
        Button PlayButtonCentral { get;}
        Button CloseButton { get;}
        /// <summary>
        /// Two text materials, grey and green, are exposed side by side.
        /// </summary>
        Material GreyTextColorMaterial { get;}
        Material GreenTextColorMaterial { get;}
        GameObject BoostContainer { get;}
        /// <summary>
        /// Booster visuals come as five separate lists (buttons, counters, images, highlight images
        /// and counter texts) rather than one list of records.
        /// </summary>
        List<Button> BoostButtons { get;}
        List<Image> BoosterCounters { get;}
        List<Image> BoostImages { get;}
        List<Image> BoostHighliteImage { get; }
        List<TextMeshProUGUI> BoostCounterText { get;}
        GameObject StarImagesHolder { get; }
        List<Image> Stars { get; }
        /// <summary>
        /// EnergyAndCrystalPanel is a DOTweenAnimation component, whose tween is set up on the
        /// component in the editor.
        /// </summary>
        DOTweenAnimation EnergyAndCrystalPanel { get; }
        GameObject CommonEventImageHolder { get; }
        RectTransform EventFirstItemHolder { get; }
        float EventLabelPunchDuration { get; }
        float EvenLabelShowDuration { get; }
        EventProgressBarModel EventProgressBarModel { get; }
        BagUpgradeModel BagEventModel { get; }
        FlowerIdleModel FlowersEventModel { get; }
        /// <summary>
        /// Energy is shown through a count text, a fill image, a right-side image, the bar's
        /// RectTransform, an infinity sign and an icon, with two buttons.
        /// </summary>
        TextMeshProUGUI EnergyCount { get; }
        Image EnergyFill { get; }
        Image RightEnergySide { get; }
        RectTransform EnergyBarRect { get; }
        Image InfinityEnergySign { get; }
        Image EnergyIcon { get; }
        Button EnergyButton { get; }
        Button EnergyShopButton { get; }
        TextMeshProUGUI CrystalCount { get; }
        Button CrystalsButton { get; }
        Sprite HardLableSprite { get; }
        Sprite VeryHardLableSprite { get; }
        Image WindowFrameImage { get; }
        Image HeaderFrameImage { get; }
        Image OkButtonFrameImage { get; }
        Image AdBoostButtonFrameImage { get; }
        LevelDifficultyDecorContainer DecorContainer { get; }
        Image DiffucultyLableImage { get; }
        TextMeshProUGUI CurrentDifficultyCrystalText { get; }
        LevelPreviewBoosterElement LevelPreviewBoosters { get; }
        List<UnlimitedBoosterViewModel> UnlimitedBoosterViewModels { get; }
        Button EventFirstInfoButton { get; }
        TextMeshProUGUI EventFirstTimerHolder { get; }
        /// <summary>
        /// EventFirstLabelPunchForce is a Vector3, the shape DOTween punch tweens take for per-axis
        /// strength.
        /// </summary>
        Vector3 EventFirstLabelPunchForce { get; }
    }
}
