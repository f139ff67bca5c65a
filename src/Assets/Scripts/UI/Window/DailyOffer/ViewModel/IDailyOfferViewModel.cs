/*
 * Read-only view contract for the Daily Offer window: two lists of offer and milestone elements,
 * separate regular, no-internet and progress-bar view roots, progress bar sizing with DOTween fill
 * settings, and tap-to-continue controls.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using Assets.Scripts.UI.Elements.DailyOffer;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.DailyOffer.ViewModel
{
    /// <summary>
    /// View interface for the Daily Offer window.
    /// </summary>
    public interface IDailyOfferViewModel : IViewModel
    {
        List<DailyOfferPopupElement> TaroDailyRewardList { get; }
        
        List<DailyOfferMilestoneElement> DailyCalendarRewardsList { get; }
        
        GameObject RegularViewParent { get; }
        
        Button CoreLoopButton { get; }
        
        /// <summary>
        /// These three members make up the no-internet state: its close and refresh buttons and its
        /// root object.
        /// </summary>
        Button NoInternetCloseButton { get; }
        Button NoInternetRefreshButton { get; }
        GameObject NoInternetViewParent { get; }
        
        GameObject ProgressBarAreaViewParent { get; }
        
        /// <summary>
        /// ProgressBarMaxSize gives the bar rect's full size; fill speed and ease configure its
        /// DOTween fill.
        /// </summary>
        RectTransform ProgressBarRect { get; }
        Vector2 ProgressBarMaxSize { get; }
        
        float ProgressBarFillSpeed { get; }
        Ease ProgressBarFillEase { get; }
        
        TapToContinueAnimatorController TapToController { get; }
        Button TapToButton { get; }
    }
}
