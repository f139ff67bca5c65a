using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Elements.RewardCollect;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UI.Window.Cups_Event.Cups_LeaderboardElement;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Models
{
    /// <summary>
    /// View interface for the Cups leaderboard window.
    /// </summary>
    public interface ICupsLeaderboardWindowViewModel : IViewModel
    {
        /// <summary>
        /// Returns the window raycast blocker object reference.
        /// </summary>
        GameObject WindowRaycastBlocker { get; }
        
        /// <summary>
        /// Returns the close button object reference.
        /// </summary>
        Button CloseWindowButton { get; }
        
        /// <summary>
        /// Returns the play button object reference.
        /// </summary>
        Button PlayButton { get; }
        
        /// <summary>
        /// Returns the help button object reference.
        /// </summary>
        Button HelpButton { get; }

        /// <summary>
        /// Returns the timer text object reference.
        /// </summary>
        TextMeshProUGUI TimerText { get; }
        
        /// <summary>
        /// Returns the play button text object reference.
        /// </summary>
        TextMeshProUGUI PlayButtonText { get; }

        /// <summary>
        /// Returns the scroll rect's RectTransform reference.
        /// </summary>
        RectTransform ScrollRectRect { get; }
        
        /// <summary>
        /// Returns the content holder transform reference.
        /// </summary>
        Transform ContentHolder { get; }

        /// <summary>
        /// Returns the leaderboard element object reference.
        /// </summary>
        CupsLeaderboardElement LeaderboardElement { get; }

        /// <summary>
        /// Returns the reward collect element object reference.
        /// </summary>
        CupsRewardCollectElement RewardCollectElement { get; }

        /// <summary>
        /// Returns the scroll rect visible area object reference.
        /// </summary>
        RectTransform ScrollRect { get; }
        
        /// <summary>
        /// Returns the total visible elements on the screen count.
        /// </summary>
        int TotalVisibleElementsCount { get; }
        
        /// <summary>
        /// Returns the single leaderboard element's height.
        /// </summary>
        float ElementHeight { get; }
        
        
        /// <summary>
        /// Returns the custom ease animation curve.
        /// </summary>
        AnimationCurve CustomEaseCurve { get; }
        
        /// <summary>
        /// Returns the custom ease animation duration in seconds.
        /// </summary>
        float AnimationDuration { get; }
    }
}
