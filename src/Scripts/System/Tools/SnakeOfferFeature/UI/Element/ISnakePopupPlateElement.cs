/*
 * Contract for one indexed plate: it exposes its RectTransform and index, and raises ad and claim
 * click events with an int argument. It draws itself from arrow and content payloads and runs
 * chain, move and reward animations. Only the reward-collect animation returns a UniTask that
 * callers can await.
 */
using System;
using Cysharp.Threading.Tasks;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Data;
using UnityEngine;

namespace Scripts.System.Tools.SnakeOfferFeature.UI.Element
{
    public interface ISnakePopupPlateElement
    {
        RectTransform PlateRect { get; }
        int PlateIndex { get; }

        event Action<int> RequestedAdButtonClick;
        event Action<int> RequestedClaimButtonClick;

        void Construct();

        void Initialize();

        void InitializeView(ArrowElementPayload payload);
        void SetUpContent(SnakeOfferElementContentPayload contentPayload);
        void UpdateView(ArrowElementPayload payload);
        void TriggerOpenChainAnimation();
        UniTask TriggerRewardCollectAnimation();

        void TriggerPlateMove();

        void UpdateElementArrow();
        void UpdateInteractableState(bool value);
        void HideTip();

        void Dispose();
    }
}
