/*
 * Declares the shop window mediator contract on top of IMediator: counter animation and fly
 * effects positioned in world space, tab and button handlers, show, close and refresh calls, and a
 * first-purchase offer timer fed a TimeSpan.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Window.ShopWindow.Mediator
{
    public interface IShopMediator : IMediator
    {
        Transform GetEnergyCounterTransform();
        void PlayShopEnergyCounterAnimation(float startValue, float finishValue);
        /// <summary>
        /// FlyingCristals takes an end position and FlyingEnergy a start position, so the other end
        /// of each flight is left to the implementation.
        /// </summary>
        void FlyingCristals(Vector3 endPosition);
        void FlyingEnergy(Vector3 startPosition);
        void UnloadTab();
        void UpdateCounters();
        void DisplayWindowContent();
        void CloseWindow();
        void OnEnergyTabClick();
        void OnCrystalTabClick();
        void OnBoostTabClick();
        void OnCloseButtonClick();
        void OnOfferPurchasedAction();
        void OnCollapseTabButtonClick();

        void SwitchShopCloseButtonStatus(bool isInteractable);
        void OnFirstPurchaseOfferTimerTick(TimeSpan span);
        void OnFirstPurchaseButtonClick();
        void UpdateShopElementsForFirstCoupons();
    }
}
