/*
 * View model for the offer popup. It supplies spawn parents for the header and plates, close and
 * hide-tips buttons, and DOTween speed, ease and delay settings for plate motion. Two lists of
 * position data, regular and centered, and an off-screen left anchor give the targets that plates
 * move between.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Window;
using DG.Tweening;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Data;
using Scripts.System.Tools.SnakeOfferFeature.UI.Element;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.System.Tools.SnakeOfferFeature.UI.Popup.ViewModel
{
    public interface ISnakeOfferPopupViewModel : IViewModel
    {
        RectTransform HeaderSpawnPosition { get; }
        RectTransform PlateSpawnParent { get; }
        Button CloseButton { get; }
        Button HideAllTipsButton { get; }
        float PlateMoveSpeed { get; }
        Ease PlateMoveEase { get; }
        float DelayForRewardAnimation { get; }
        List<SnakeOfferMovePositionData> RegularPositionsData { get; }
        List<SnakeOfferMovePositionData> CenteredPositionsData { get; }
        RectTransform OutOfScreenLeftPosition { get; }
    }
}
