/*
 * Exposes the Taro offer popup's scene references to its mediator: reward, ad and tutorial buttons
 * with their texts, a card prefab with its parent and configuration, placement targets for single
 * and double board layouts plus a folded deck position, a fly duration, two view rotations, and
 * the tip panel parts.
 */
using Assets.Scripts.System.Tools.DailyRewardOffer.Configurations;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using Assets.Scripts.UI.Elements.TaroOffer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.TaroOffer.ViewModel
{
    public interface ITaroOfferPopupViewModel : IViewModel
    {
        GameObject ButtonsHolder { get; }
        CanvasGroup ButtonsFade { get; }
        Button GetRewardButton { get; }
        TextMeshProUGUI GetRewardText { get; }
        TapToContinueAnimatorController ChooseACardAnimator { get; }
        Button WatchAdButton { get; }
        Button TutorialWatchButton { get; }
        TextMeshProUGUI CrystalPriceText { get; }
        RectTransform ParticleEndFlyPosition { get; }

        RectTransform CardPreviewPosition { get; }
        TarotCardConfiguration CardConfiguration { get; }

        TaroCardElement TaroCardPrefab { get; }

        RectTransform TaroParent { get; }

        /// <summary>
        /// The double layout uses a top board and a bottom board, each with its own
        /// HorizontalLayoutGroup, while SingleBoard has one group.
        /// </summary>
        RectTransform DoubleTopBoard { get; }
        HorizontalLayoutGroup DoubleTopBoardGroup { get; }
        RectTransform DoubleBottomBoard { get; }
        HorizontalLayoutGroup DoubleBottomBoardGroup { get; }
        RectTransform SingleBoard { get; }
        HorizontalLayoutGroup SingleBoardGroup { get; }
        RectTransform DeckFoldedPosition { get; }

        /// <summary>
        /// FlySpeedDuration and TipOpenDuration are float durations. ButtonsFade is a CanvasGroup,
        /// and its alpha applies to all child buttons at once.
        /// </summary>
        float FlySpeedDuration { get; }

        Vector3 RegularViewRotation { get; }
        Vector3 FoldedViewRotation { get; }

        Button TipButton { get; }
        GameObject TipObject { get; }
        TaroTipElement TipElementPrefab { get; }
        RectTransform TipElementParent { get; }
        float TipOpenDuration { get; }
    }
}
