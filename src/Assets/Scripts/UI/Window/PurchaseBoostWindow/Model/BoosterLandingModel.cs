/*
 * Holds the fixed data for one booster offer: its image, name, count, price and the callbacks for
 * buying it or watching an ad for it. All values are set once in the constructor and are read-only
 * after that. Unless given, an offer can be purchased, has no ad callback and is not offered for
 * ads.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Window.PurchaseBoostWindow.Model
{
    public class BoosterLandingModel
    {
        #region Variables
        
        public Sprite BoosterImage { get; }
        public string BoosterName { get; }
        public int BoosterCount { get; }
        public double BoosterPrice { get; }
        public bool AvailableWithAds { get; }
        public bool CanPurchase { get; }
        public Action OnPurchaseAction { get; }
        public Action OnWatchAdAction { get; }
        
        #endregion

        #region Constructor

        public BoosterLandingModel(Sprite image, string name, int count, double price, Action onPurchaseAction, bool canPurchase = true, Action onWatchAdAction = null, bool availableWithAds = false)
        {
            BoosterImage = image;
            BoosterName = name;
            BoosterCount = count;
            BoosterPrice = price;
            CanPurchase = canPurchase;
            OnPurchaseAction = onPurchaseAction;
            OnWatchAdAction = onWatchAdAction;
            AvailableWithAds = availableWithAds;
        }

        #endregion

    }
}
