/*
 * View-model contract for the balloon popup, exposing the scene references it uses. These are the
 * balloon image, regular and small question images, the ad button, and the RectTransform to move.
 * It also gives four corner RectTransforms, a list of random spawn data, an integer move count,
 * and an animated royal element.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;
using Assets.Scripts.UI.Window;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.View
{
    public interface IMysteryBalloonPopupViewModel : IViewModel
    {
        List<MysteryBalloonSpawnData> RandomSpawnPositions { get; }
        Image BalloonImage { get; }
        Image RegularQuestionImage { get; }
        Image SmallQuestionImage { get; }
        Button AdButton { get; }
        RectTransform ObjectToMove { get; }
        RectTransform BottomLeft { get; }
        RectTransform BottomRight { get; }
        RectTransform TopLeft { get; }
        RectTransform TopRight { get; }
        int NumberOfMoves { get; }
        AnimatedRoyalElement AnimatedRoyalElement { get; }
    }
}
