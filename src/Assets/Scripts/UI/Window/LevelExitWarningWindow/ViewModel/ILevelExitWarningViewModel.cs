/*
 * Lists the UI references the level-exit warning window binds to: progress texts, a level-type
 * image with its sprite list, quit body text, continue and close buttons, frame and decor, and an
 * event-bubble group.
 */
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using TMPro;
using UI.Window.LevelExitWarningWindow;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelExitWarningWindow.ViewModel
{
    public interface ILevelExitWarningViewModel : IViewModel
    {
        TextMeshProUGUI CurrentProgressText { get; }
        TextMeshProUGUI OverallProgressText { get; }
        Image LevelTypeImage { get; }
        List<Sprite> Sprites { get; }
        TextMeshProUGUI QuitBodyText { get; }
        Button ContinueButton { get; }
        Button CloseButton { get; }
        Image WindowFrameImage { get; }
        LevelDifficultyDecorContainer DecorContainer { get; }
        GameObject EventBubbleHolder { get; }
        /// <summary>
        /// EventBubbleImage, EventBubbleImageSecond and EventBubbleImageThird are three separate
        /// properties, not a list, next to a LevelExitBubbleSpriteSelector.
        /// </summary>
        Image EventBubbleImage { get; }
        Image EventBubbleImageSecond { get; }
        Image EventBubbleImageThird { get; }
        LevelExitBubbleSpriteSelector LevelExitBubbleSpriteSelector { get; }
    }
}
