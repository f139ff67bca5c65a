/*
 * References for the lose-level window: header and message texts, level-type images and sprites,
 * pairs count, the ad, close and shop buttons, ad charges and timer, BwMaterial, frame and decor,
 * and the event-bubble group. It also exposes a lose-level ad placement block, plus regular and
 * experimental ad icons, each with an animated element.
 */
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using System.Collections.Generic;
using TMPro;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine;
using UnityEngine.UI;
using UI.Window.LevelExitWarningWindow;

namespace Assets.Scripts.UI.Window.MessageWindow.ViewModel
{
    public interface ILoseLevelViewModel : IViewModel
    {
        TextMeshProUGUI HeaderText { get; }
        /// <summary>
        /// Message is a list of texts rather than a single text, unlike HeaderText.
        /// </summary>
        List<TextMeshProUGUI> Message { get; }
        TextMeshProUGUI CoinButtonCounter { get; }
        List<GameObject> Variants { get; } 
        List<Image> LeveltypeImages { get; }
        List<Sprite> LeveltypeSprites { get; }
        TextMeshProUGUI CurrentPairsCountText { get; }
        Button ADButton { get; }
        Button CloseButton { get; }
        Button ShopButton { get; }
        TextMeshProUGUI AdsChargesCountText { get; }
        TextMeshProUGUI ADTimeLable { get; }
        Image RegularAdsButtonImage { get; }
        GameObject RegularAdsLabel { get; }
        Image RegularAdsLabelImage { get; }
        Material BwMaterial { get; }
        GameObject ChargesCounterBackground { get; }
        CanvasGroup CanvasGroup { get; }
        Image WindowFrameImage { get; }
        LevelDifficultyDecorContainer DecorContainer { get; }
        /// <summary>
        /// The event-bubble members match those in the level-exit warning view model, down to the
        /// same LevelExitBubbleSpriteSelector type.
        /// </summary>
        GameObject EventBubbleHolder { get; }
        Image EventBubbleImage { get; }
        Image EventBubbleImageSecond { get; }
        Image EventBubbleImageThird { get; }
        LevelExitBubbleSpriteSelector LevelExitBubbleSpriteSelector { get; }
        /// <summary>
        /// The members from here through ExtraMatchRewardHolder describe the lose-level ad
        /// placement block: a time text, two ad buttons, and extra time and extra match reward
        /// holders.
        /// </summary>
        GameObject LoseLevelAdPlacementObject { get; }
        TextMeshProUGUI LoseLevelTimeText { get; }
        Button LoseLevelAdButton { get; }
        Button LoseLevelSecondAdButton { get; }
        GameObject ExtraTimeRewardHolder { get; }
        GameObject ExtraMatchRewardHolder { get; }
        /// <summary>
        /// Regular and experimental ad icons each come with their own AnimatedRoyalElement.
        /// </summary>
        GameObject AdIconRegular { get; }
        AnimatedRoyalElement AnimatedRegularRoyalElement { get; }
        GameObject AdIconExperimental { get; }
        AnimatedRoyalElement AnimatedExperimentalElement { get; }
    }
}
