using Assets.Scripts.System.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.IngameMenu.ViewModel
{
    /// <summary>
    /// View interface for the ingame menu
    /// </summary>
    public interface IIngameMenuViewModel : IViewModel
    {
        /// <summary>
        /// Background image reference
        /// </summary>
        Image Black {  get; }

        /// <summary>
        /// Button reference for when the sounds are on
        /// </summary>
        Button SoundOn { get; }

        /// <summary>
        /// Button reference for when the sounds are off
        /// </summary>
        Button SoundOff { get; }

        /// <summary>
        /// Button reference for when the music is on
        /// </summary>
        Button MusicOn { get; }

        /// <summary>
        /// Button reference for when the music is off
        /// </summary>
        Button MusicOff { get; }

        /// <summary>
        /// First Button reference for when we are going to resume the game
        /// </summary>
        Button ContinueButtonOne { get; }

        /// <summary>
        /// Second Button reference for when we are going to resume the game
        /// </summary>
        Button ContinueButtonTwo { get; }

        /// <summary>
        /// Button reference for showing the map
        /// </summary>
        Button MapButton { get; }

        /// <summary>
        /// The canvas group objet of the view
        /// </summary>
        CanvasGroup CanvasGroup { get; }

        /// <summary>
        /// Serialized data of the sounds useds for clicks an errors
        /// </summary>
        SoundPatterns Sounds { get; }

        /// <summary>
        /// The number text of the current level
        /// </summary>
        TextMeshProUGUI LevelNumberText { get; }
    }
}
