/*
 * Exposes the level help window's UI references and its string members. The header, message, mode
 * and sub-mode images, sprite list, continue button and frame images make up the visual side. The
 * remaining strings are mostly members named with a Path suffix, one per help topic, plus a level
 * mode prefix and tip header and text.
 */
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelHelpWindow.ViewModel
{
    public interface ILevelHelpViewModel : IViewModel
    {
        TextMeshProUGUI Header { get;}
        TextMeshProUGUI Message { get; }
        List<Image> MainModesImages { get;}
        List<Image> SubMods { get;}
        List<Sprite> ListImage { get;}
        Button ContinueButton { get;}
        LevelDifficultyDecorContainer DecorContainer { get; }
        Image WindowFrameImage { get; }
        Image WindowHeaderImage { get; }
        
        Image ButtonFrameImage { get; }
        /// <summary>
        /// HelpLocatizationPath and HeaderLocalizationPath are separate members, so body and header
        /// text have their own paths.
        /// </summary>
        string HelpLocatizationPath { get;}
        string HeaderLocalizationPath { get; }

        string HelpCardspotPath { get; }
        string HelpCardspotSkipPath { get; }
        string HelpModelPath { get; }
        string HelpVSBotPath { get; }
        string HelpBombsPath { get; }
        string HelpLeavesPath { get; }
        string HelpWordsPath { get; }
        string HelpSiluetPath { get; }
        string HelpStayPath { get; }
        string HelpMovingPath { get; }
        string HelpBWPath { get; }
        string HelpColorPath { get; }
        string HelpHeapPath { get; }
        string HelpDoubleForHeapPath { get; }
        string HelpFogPath { get; }
        string HelpSortingPath { get; }
        string HelpHalvesPath { get; }
        /// <summary>
        /// HelpHalves, HelpBigSmall, HelpTripples and HelpTransformation have no Path suffix but
        /// sit in the same topic group, and HelpHalves is a separate member from HelpHalvesPath.
        /// </summary>
        string HelpHalves { get; }
        string HelpBigSmall { get; }
        string HelpTripples { get; }
        string HelpTransformation { get; }
        string LevelModePrefix { get; }
        string TipHeader { get; }
        string TipsText { get; }
    }
}
