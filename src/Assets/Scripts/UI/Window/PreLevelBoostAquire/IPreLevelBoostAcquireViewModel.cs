/*
 * Exposes the view of a pre-level boost window: a reward button and a watch-ad button, header and
 * footer texts, two ticket and booster image slots each with a tick object, frame images for two
 * buttons, a BwMaterial and a decor container.
 */
namespace Assets.Scripts.UI.Window.PreLevelBoostAquire
{
    using UnityEngine;
    using TMPro;
    using UnityEngine.UI;
    using Scripts.System.DataBase.Models.LevelDecorDifficulty;

    public interface IPreLevelBoostAcquireViewModel : IViewModel
    {
        Button GetRewardButton { get; }
        Button WatchAdButton { get; }
        TextMeshProUGUI CrystalPriceButtonText { get; }
        TextMeshProUGUI BoostersHeaderText { get; }
        TextMeshProUGUI BoostersFooterText { get; }
        Image FirstTicketImage { get; }
        Image FirstBoosterImage { get; }
        GameObject FirstTickObject { get; }
        Image SecondTicketImage { get; }
        Image SecondBoosterImage { get; }
        GameObject SecondTickObject { get; }
        Material BwMaterial { get; }
        /// <summary>
        /// These five strings are keys: a header and footer pair for one booster, a pair for two
        /// boosters, and a header alone for when both are collected.
        /// </summary>
        string SingleBoosterHeaderKey { get; }
        string SingleBoosterFooterKey { get; }
        string DoubleBoosterHeaderKey { get; }
        string DoubleBoosterFooterKey { get; }
        string BothBoostersCollectedHeaderKey { get; }
        Image OkButtonFrameImage { get; }
        Image ADBoostButtonFrameImage { get; }
        LevelDifficultyDecorContainer DecorContainer { get; }
    }
}
