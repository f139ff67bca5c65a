/*
 * Purchase contract: after Initialize, callers buy a ProductID with a completion callback. They
 * can also read per-product price and currency, a threshold price, and the subscription service.
 */
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using Assets.Scripts.System.Tools.Purchasing;
using UnityEngine;
using System;

namespace Assets.Scripts.System.Tools.Purchases.PurchaseService
{
    public interface IPurchaseService
    {
        ISubscriptionService SubscriptionService { get; }
        void Initialize();
        /// <summary>
        /// onFinish takes the same types as the model, sprites, counts and onPurchase arguments, so
        /// those values can be passed to it.
        /// </summary>
        void BuyProductID(ProductID productId, Action<OfferModel, List<Sprite>, List<int>, Action> onFinish, OfferModel model, List<Sprite> rewardSprites, List<int> rewardCountList, Action onPurchase);

        /// <summary>
        /// isTestMode defaults to false when omitted.
        /// </summary>
        void BuyProductID(ProductID productId, Action onFinish, bool isTestMode = false);
        float GetPrice(ProductID productID);
        string GetCurrency(ProductID productID);
        float GetThresholdPrice();
        
    }
}
