/*
 * Routes each popup operation by PopupType to the popup item object registered for that type. It
 * also keeps shown flags for game events in the persistent game state. The constructor fills the
 * map from its injected items, and Initialize then hands each item its own type key, so it belongs
 * before the items are queried. Each per-type method is one dictionary lookup followed by one call
 * on the item. The GameEventType overloads bypass the items and read or write a prefixed state key
 * instead.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using UnityEngine;

namespace Assets.Scripts.System.Tools.Popup
{
    public class PopupShowController : IPopupShowController
    {
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;

        /// <summary>
        /// One item per PopupType; a type with no entry makes the indexer in any per-type method
        /// throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<PopupType, IPopupItem> m_popupItems = new Dictionary<PopupType, IPopupItem>();

        public PopupShowController(
            DataBaseHolder dataBaseHolder,
            BeginnerOfferPopupItem beginnerOfferPopupItem,
            CrystalPopupItem crystalPopupItem,
            CupsEndPopupItem cupsEndPopupItem,
            CupsFinalizeCountdownPopupItem cupsFinalizeCountdownPopupItem,
            DailyRewardOfferPopupItem dailyRewardOfferPopupItem,
            EnergyPopupItem energyPopupItem,
            FirstPurchaseOfferPopupItem firstPurchaseOfferPopupItem,
            NewYearPopupItem newYearPopupItem,
            PersonalOfferPopupItem personalOfferPopupItem,
            RateUsPopupItem rateUsPopupItem,
            RoyalClubPopupItem royalClubPopupItem,
            SafePopupItem safePopupItem,
            WaterfallPopupItem waterfallPopupItem,
            WOFPopupItem wofPopupItem,
            CupsPopupItem cupsPopupItem,
            StarterPackPopupItem starterPackPopupItem,
            SnakeOfferPopupItem snakePopupItem,
            SubscriptionOfferPopupItem subscriptionOfferPopupItem)
        {
            m_dataBaseHolder = dataBaseHolder;
            // Read once from the application container singleton at construction; it supplies the
            // key prefix for event shown flags.
            m_globalConst = Singleton<ApplicationContainer>.Instance.GlobalConst;
            
            // Indexer assignments overwrite, so a type set twice would keep the last item; here
            // each of the 18 types is set once.
            m_popupItems[PopupType.BeginnerOffer] = beginnerOfferPopupItem;
            m_popupItems[PopupType.Crystal] = crystalPopupItem;
            m_popupItems[PopupType.CupsEnd] = cupsEndPopupItem;
            m_popupItems[PopupType.CupsFinalizeCountDown] = cupsFinalizeCountdownPopupItem;
            m_popupItems[PopupType.DailyRewardsOffer] = dailyRewardOfferPopupItem;
            m_popupItems[PopupType.Energy] = energyPopupItem;
            m_popupItems[PopupType.FirstPurchaseOffer] = firstPurchaseOfferPopupItem;
            m_popupItems[PopupType.NewYearOffer] = newYearPopupItem;
            m_popupItems[PopupType.PersonalOffer] = personalOfferPopupItem;
            m_popupItems[PopupType.RateUs] = rateUsPopupItem;
            m_popupItems[PopupType.RoyalClub] = royalClubPopupItem;
            m_popupItems[PopupType.Strongbox] = safePopupItem;
            m_popupItems[PopupType.WaterfallOffer] = waterfallPopupItem;
            m_popupItems[PopupType.WOF] = wofPopupItem;
            m_popupItems[PopupType.Cups] = cupsPopupItem;
            m_popupItems[PopupType.StarterPackOffer] = starterPackPopupItem;
            m_popupItems[PopupType.SnakeOffer] = snakePopupItem;
            m_popupItems[PopupType.SubscriptionOffer] = subscriptionOfferPopupItem;
        }

        public void Initialize()
        {
            foreach (KeyValuePair<PopupType,IPopupItem> item in m_popupItems)
            {
                // Passes the dictionary key so each item receives the type it is registered under.
                item.Value.Initialize(item.Key);
            }
        }
        
        public void SetPopupRespawn(PopupType type, float respawn)
        {
            m_popupItems[type].SetRespawn(respawn);
        }
        
        public void SetPopupShown(PopupType type)
        {
            m_popupItems[type].SetPopupShown();
        }

        public void SetPopupShown(GameEventType type)
        {
            // Stores 1 under the prefix joined with the enum name; IsPopupShown(GameEventType)
            // only checks that the key exists, so the stored value is never read back.
            m_dataBaseHolder.GameState.SetState(m_globalConst.POPUP_SHOWN_PREFIX + type, 1);
        }

        public void RemovePopupShown(PopupType type)
        {
            m_popupItems[type].RemovePopupShown();
        }

        public void RemovePopupShown(GameEventType type)
        {
            // Deleting the key is what clears the flag seen by IsPopupShown(GameEventType).
            m_dataBaseHolder.GameState.RemoveState(m_globalConst.POPUP_SHOWN_PREFIX + type);
        }

        public bool IsPopupShown(PopupType type)
        {
            return m_popupItems[type].IsPopupShown();
        }

        public bool IsPopupShownOnce(PopupType type)
        {
            return m_popupItems[type].IsPopupShownOnce();
        }

        public bool IsPopupShown(GameEventType type)
        {
            return m_dataBaseHolder.GameState.HasKey(m_globalConst.POPUP_SHOWN_PREFIX + type);
        }

        public bool IsPopupAvailable(PopupType type)
        {
            // The item decides availability; the result is logged on every call, including each
            // check made by the old queue handler's filter.
            bool result = m_popupItems[type].IsAvailable();
            Debug.Log(string.Format("[PopupShowController] Is available: {0} = {1}", type, result));
            
            return result;
        }

        public bool IsPopupIconVisible(PopupType type)
        {
            return m_popupItems[type].IsIconVisible();
        }

        public bool IsPopupAdAvailable(PopupType type)
        {
            return m_popupItems[type].IsAdChargesAvailable();
        }

        public void ShowPopup(PopupType type, Action onClose = null)
        {
            // onClose is optional and handed straight to the item, which decides when to invoke
            // it.
            m_popupItems[type].ShowPopup(onClose);
        }

        public void ForcePopupToShow(PopupType type)
        {
            m_popupItems[type].ForceToShow();
        }

        public void ForcePopupTriggerState(PopupType type, bool state)
        {
            m_popupItems[type].ForceTriggerState(state);
        }
    }
}
