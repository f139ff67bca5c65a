using System.Collections.Generic;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using DG.Tweening;
using TMPro;
using UI.Window.Cups_Event.Cups_LeaderboardWindow;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Elements.RewardCollect.ViewModel
{
    /// <summary>
    /// View interface for the elements of Cups_LeaderboardWindow_RewardCollectElement.
    /// </summary>
    public interface IRewardCollectViewModel
    {
        /// <summary>
        /// Returns the main window holder reference.
        /// </summary>
        GameObject WindowContent { get; }

        /// <summary>
        /// Returns the reward holder reference.
        /// </summary>
        GameObject RewardContent { get; }

        /// <summary>
        /// Returns all the objects of the opened window
        /// that will be tweened during the animation.
        /// </summary>
        List<GameObject> WindowObjectsToControl { get; }

        /// <summary>
        /// Returns the object of RewardICP's shine effect.
        /// </summary>
        GameObject ShineObject { get; }

        /// <summary>
        /// Returns Text reference that will display the reward amount count.
        /// </summary>
        TextMeshProUGUI RewardCountText { get; }

        /// <summary>
        /// Returns the object of RewardICP's parent.
        /// </summary>
        GameObject RewardParentObject { get; }

        /// <summary>
        /// Returns the main Cups_LeaderboardWindow window reference.
        /// </summary>
        CupsLeaderboardWindow CupsLeaderboardWindow { get; }

        /// <summary>
        /// Returns the Tap To Continue animator reference of Cups_LeaderboardWindow.
        /// </summary>
        TapToContinueAnimatorController TapToContinueAnimator { get; }

        /// <summary>
        /// Returns the TTC button reference of the Cups_LeaderboardWindow.
        /// </summary>
        Button TapToContinueButton { get; }

        /// <summary>
        /// Returns the CanvasGroup reference for the Cups_LeaderboardWindow's
        /// 'Fade Element' GameObject.
        /// </summary>
        CanvasGroup FadeCanvas { get; }

        /// <summary>
        /// Returns the CanvasGroup reference for the RewardICP's
        /// 'Text Holder' GameObject.
        /// </summary>
        CanvasGroup RewardTextCanvas { get; }

        /// <summary>
        /// Returns the delay value in seconds before the reward moves
        /// to the window's end element.
        /// </summary>
        float RewardMoveDelay { get; }

        /// <summary>
        /// Returns the delay value in seconds before the reward rectTransforms
        /// changes size.
        /// </summary>
        float RewardChangeSizeDelay { get; }

        /// <summary>
        /// Returns the delay value in seconds before the Cups_LeaderboardWindow's
        /// 'Coupa Content' child objects start closin animation.
        /// </summary>
        float WindowCloseDelay { get; }

        /// <summary>
        /// Returns the delay value in seconds before the Cups_LeaderboardWindow's
        /// 'Fade Element' GameObject starts fading.
        /// </summary>
        float WindowFadeDelay { get; }

        /// <summary>
        /// Returns the delay value in seconds before the RewardICP's 'Text Holder'
        /// GameObject starts fading.
        /// </summary>
        float RewardTextFadeDelay { get; }

        /// <summary>
        /// Returns the delay value in seconds before the RewardICP's 'Shine' GameObject
        /// plays.
        /// </summary>
        float RewardShineDelay { get; }

        /// <summary>
        /// Returns the delay value in seconds before the Cups_LeaderboardWindow's TTC button
        /// is enabled for clicks.
        /// </summary>
        float TapToContinueDelay { get; }

        /// <summary>
        /// Returns the hidden scale value of the Cups_LeaderboardWindow's 'Coupa content'
        /// child objects.
        /// </summary>
        Vector3 WindowHiddenSize { get; }

        /// <summary>
        /// Returns the scale closure duration of the Cups_LeaderboardWindow's
        /// 'Coupa content' child objects in seconds.
        /// </summary>
        float WindowCloseDuration { get; }

        /// <summary>
        /// Returns the scale closure animation DOTween style of the Cups_LeaderboardWindow's
        /// 'Coupa content' child objects.
        /// </summary>
        Ease WindowCloseEase { get; }

        /// <summary>
        /// Returns the end alpha value for the Cups_LeaderboardWindow's
        /// 'Fade Element' GameObject.
        /// </summary>
        float WindowFadeEndValue { get; }

        /// <summary>
        /// Returns the alpha value for the Cups_LeaderboardWindow's
        /// Fade Element' GameObject change duration in seconds.
        /// </summary>
        float WindowFadeDuration { get; }

        /// <summary>
        /// Returns the alpha change DOTween ease for the Cups_LeaderboardWindow's
        /// 'Fade Element' GameObject.
        /// </summary>
        Ease WindowFadeEase { get; }

        /// <summary>
        /// Returns the end alpha value for the RewardICP's 'Text Holder' GameObject.
        /// </summary>
        float RewardTextFadeEndValue { get; }

        /// <summary>
        /// Returns the alpha value change duration in seconds for RewardICP's
        /// 'Text Holder' GameObject.
        /// </summary>
        float RewardTextFadeDuration { get; }

        /// <summary>
        /// Returns the alpha value change DOTween ease for RewardICP's
        /// 'Text Holder' GameObject.
        /// </summary>
        Ease RewardTextFadeEase { get; }

        /// <summary>
        /// Returns the position value change duration in sec for RewardICP's
        /// rectTransform to move RewardICP to the window's end element.
        /// </summary>
        float RewardMoveDuration { get; }

        /// <summary>
        /// Returns the position value change DOTween ease for RewardICP's
        /// rectTransform to move RewardICP to the window's end element.
        /// </summary>
        Ease RewardMoveEase { get; }

        /// <summary>
        /// Returns the end size value for the RewardICP's rectTransform
        /// to resize RewardICP.
        /// </summary>
        Vector2 RewardEndSize { get; }

        /// <summary>
        /// Returns the size value change duration in seconds for the RewardICP's rectTransform
        /// to chnage RewardICP's size.
        /// </summary>
        float RewardSizeDuration { get; }

        /// <summary>
        /// Returns the size change DOTween ease for the RewardICP's rectTransform
        /// to chnage RewardICP's size.
        /// </summary>
        Ease RewardSizeEase { get; }

        /// <summary>
        /// Returns the punch force value to punch RewardICP while
        /// ending the animation.
        /// </summary>
        Vector3 RewardPunchForce { get; }

        /// <summary>
        /// Returns the duration value in seconds of the punch effect
        /// at the end of the animation.
        /// </summary>
        float RewardPunchDuration { get; }

        /// <summary>
        /// Returns the DOTween ease of the punch effect
        /// at the end of the animation.
        /// </summary>
        Ease RewardPunchEase { get; }
    }
}
