/*
 * References for the lose-level ad placement window: continue and watch-ad buttons with their hint
 * objects and time text, ticket models, extra time and extra match holders, a locked-tip popup
 * with its display duration, and materials for alternative colouring.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement.Model;
using TMPro;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LoseLevelAdPlacement.ViewModel
{
    public interface ILoseLevelAdPlacementViewModel : IViewModel
    {
        Button ContinueButton { get;}
        Button WatchAdButton { get; }
        GameObject WatchAdButtonObject { get; }
        GameObject WatchAdHintObject { get; }
        GameObject WatchAdLineHintObject { get; }
        TextMeshProUGUI BodyText { get;}
        TextMeshProUGUI WatchAddTimeText { get; }
        /// <summary>
        /// TicketModels is a list of LoseLevelAdPlacementTicketModel, the only window-specific
        /// model type this interface uses.
        /// </summary>
        List<LoseLevelAdPlacementTicketModel> TicketModels { get; }
        GameObject ExtraTimeHolder { get; }
        GameObject ExtraMatchHolder { get; }
        Material BwImageMaterial { get; }
        GameObject RaycastBlocker { get; }
        GameObject LockedTipHolder { get; }
        TextMeshProUGUI TipHeaderText { get; }
        TextMeshProUGUI TipBodyText { get; }
        float TipDisplayDuration { get; }
        GameObject ADImage { get; }
        AnimatedRoyalElement RoyalElement { get; }
        /// <summary>
        /// AlternativeBwMaterial sits next to ImagesForAlternativeBwColor, the images that list
        /// names, and BwImageMaterial is a separate material.
        /// </summary>
        Material AlternativeBwMaterial { get; }
        List<Image> ImagesForAlternativeBwColor { get; }
        
        TextMeshProUGUI ADButtonText { get; }
        /// <summary>
        /// The AD button text has its own pair of materials, regular and Bw.
        /// </summary>
        Material ADButtonRegularMaterial { get; }
        Material ADButtonBwMaterial { get; }
    }
}
