/*
 * Chooses the next personal offer for a player and keeps the progress between sessions in the
 * game-state store. GenerateNextOffer reloads the saved state through InitData and takes the
 * highest purchase price since the last cooldown date. It builds a MinnowBuyer, DolphinBuyer or
 * WhaleBuyer for the saved class and may move the player one class up or down before asking that
 * buyer for offers. The first returned offer is recorded with a repeat count, the list is sorted
 * by price, matched to preset models and turned into JSON, and SaveData writes it all back.
 * CheckLastPurchase reuses InitData to compare the latest purchase with the last offered price.
 */
using System;
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.System.Tools.PersonalOffer
{
    public class PersonalOfferService
    {
        #region private members
        /// <summary>
        /// Rebuilt on every call from the settings' event time, then filled by InitData; handed by
        /// ref to every buyer constructor.
        /// </summary>
        private BuyerData m_buyerData;
        /// <summary>
        /// Restored by InitData, passed to each buyer, and replaced by the first entry of the new
        /// offer list.
        /// </summary>
        private OfferData m_lastOfferData;
        private IBuyer m_buyer;
        /// <summary>
        /// Restored by InitData; its LastDate starts the purchase window in GetMaxPurchase, and
        /// after generation it is replaced by the buyer's cooldown.
        /// </summary>
        private CoolDownData m_lastCoolDown;
        /// <summary>
        /// JSON of the sorted offer models, stored under PERSONAL_OFFER_LAST_OFFER_JSON.
        /// </summary>
        private string m_jsonOfferObject;
        /// <summary>
        /// Searched by GetOfferByPriceData to attach a preset model to each generated offer.
        /// </summary>
        private OfferModelData m_offerPresets;
        private PurchaseHistoryData m_purchaaseHistory;
        #endregion

        #region public methods
        /// <summary>
        /// Presets and history must be stored before InitData and GetMaxPurchase run, since both
        /// read these fields.
        /// </summary>
        public void GenerateNextOffer(OfferModelData offerPresets, OfferSettingsModel offerSettings, PurchaseHistoryData purchaseHistory, bool allowGoingDown = true, bool isActualOffer = true)
        {
            m_offerPresets = offerPresets;
            m_purchaaseHistory = purchaseHistory;
            m_buyerData = new BuyerData(offerSettings.EventTime);
            InitData();

            // Computed after InitData because the purchase window depends on the cooldown date
            // restored there.
            var maxPurchase = GetMaxPurchase();
            // A fresh player with class None is treated and saved as Minnow.
            switch (m_buyerData.BuyerClass)
            {
                case BuyerClass.None:
                case BuyerClass.Minnow:
                    m_buyerData.BuyerClass = BuyerClass.Minnow;
                    m_buyer = new MinnowBuyer(ref m_buyerData, offerSettings, m_lastOfferData, maxPurchase);
                    break;

                case BuyerClass.Dolphin:
                    m_buyer = new DolphinBuyer(ref m_buyerData, offerSettings, m_lastOfferData, maxPurchase);
                    break;

                case BuyerClass.Whale:
                    m_buyer = new WhaleBuyer(ref m_buyerData, offerSettings, m_lastOfferData, maxPurchase);
                    break;

                default: throw new ArgumentOutOfRangeException();
            }

            // Rising is checked first; falling is considered only when no rise is needed and
            // allowGoingDown is true.
            if (m_buyer.IsNeedGoUp())
            {
                switch (m_buyerData.BuyerClass)
                {
                    case BuyerClass.None:
                    case BuyerClass.Minnow:
                        // A purchase within 0.01 of a border counts as reaching it. The Whale
                        // border is tested before the Dolphin border, so a purchase that reaches
                        // both skips Dolphin; for example, with borders of 10 and 20, a maximum of
                        // 19.995 goes straight to Whale.
                        if (Math.Abs(maxPurchase - Singleton<ApplicationContainer>.Instance.PersonalOfferController.PERSONAL_OFFER_WHALE_PRICE_BORDER) < 0.01f || maxPurchase > Singleton<ApplicationContainer>.Instance.PersonalOfferController.PERSONAL_OFFER_WHALE_PRICE_BORDER)
                        {
                            m_buyerData.BuyerClass = BuyerClass.Whale;
                            m_buyerData.AlgoStep.I = -1;
                            m_buyer = new WhaleBuyer(ref m_buyerData, offerSettings, m_lastOfferData, maxPurchase);
                        }
                        else if (Math.Abs(maxPurchase - Singleton<ApplicationContainer>.Instance.PersonalOfferController.PERSONAL_OFFER_DOLPHIN_PRICE_BORDER) < 0.01f || maxPurchase > Singleton<ApplicationContainer>.Instance.PersonalOfferController.PERSONAL_OFFER_DOLPHIN_PRICE_BORDER)
                        {
                            m_buyerData.BuyerClass = BuyerClass.Dolphin;
                            m_buyerData.AlgoStep.I = -1;
                            m_buyer = new DolphinBuyer(ref m_buyerData, offerSettings, m_lastOfferData, maxPurchase);
                        }
                        else
                        {
                            // Neither border is reached: the class stays Minnow, but both step
                            // indices restart at -1.
                            m_buyerData.BuyerClass = BuyerClass.Minnow;
                            m_buyerData.AlgoStep.I = -1;
                            m_buyerData.AlgoStep.J = -1;
                            m_buyer = new MinnowBuyer(ref m_buyerData, offerSettings, m_lastOfferData, maxPurchase);
                        }
                        break;

                    // From Dolphin the rise always goes to Whale, whatever maxPurchase is.
                    case BuyerClass.Dolphin:
                        m_buyerData.BuyerClass = BuyerClass.Whale;
                        m_buyerData.AlgoStep.I = -1;
                        m_buyer = new WhaleBuyer(ref m_buyerData, offerSettings, m_lastOfferData, maxPurchase);
                        break;

                    // Whale has no higher class; WhaleBuyer.IsNeedGoUp returns false, so that
                    // buyer never reaches this throw.
                    case BuyerClass.Whale:
                        throw new ArgumentOutOfRangeException();
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else if (allowGoingDown && m_buyer.IsNeedGoDown())
            {
                switch (m_buyerData.BuyerClass)
                {
                    case BuyerClass.Whale:
                        m_buyerData.BuyerClass = BuyerClass.Dolphin;
                        m_buyer = new DolphinBuyer(ref m_buyerData, offerSettings, m_lastOfferData, maxPurchase);
                        m_buyerData.AlgoStep.I = m_buyer.GetMaxPriceIndex();
                        m_buyerData.AlgoStep.J = 0;

                        break;
                    case BuyerClass.Dolphin:
                        m_buyerData.BuyerClass = BuyerClass.Minnow;
                        m_buyer = new MinnowBuyer(ref m_buyerData, offerSettings, m_lastOfferData, maxPurchase);
                        // A drop from Dolphin to Minnow restarts both indices at -1.
                        m_buyerData.AlgoStep.I = -1;
                        m_buyerData.AlgoStep.J = -1;
                        break;
                    // Minnow is the lowest class, so it has no drop.
                    case BuyerClass.Minnow:
                        throw new ArgumentOutOfRangeException();
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // The step is raised before the buyer builds its offers, and the new value is what
            // SaveData stores.
            m_buyerData.OfferStep++;
            var offerList = m_buyer.GetNextOffer();

            // First throws on an empty list, so each buyer must return at least one offer. The
            // entry is taken before sorting, so the buyer's first pick is the one tracked.
            OfferData firstOffer = offerList.First();
            // Repeat counting: if the last offer had RepeatedTimes 2 and the same PriceData, the
            // new one gets 3; with different PriceData and a count the buyer left at 0, it gets 1.
            if (m_lastOfferData != null && firstOffer.PriceData == m_lastOfferData.PriceData)
            {
                firstOffer.RepeatedTimes = m_lastOfferData.RepeatedTimes + 1;
            }
            else if (firstOffer.RepeatedTimes <= 0)
            {
                firstOffer.RepeatedTimes = 1;
            }
            m_lastOfferData = firstOffer;

            // sort offers
            if (offerList.Count > 1)
            {
                // Sorting happens after the first offer is recorded, so the tracked offer is not
                // replaced by the cheapest one.
                offerList.Sort((a, b) => a.PriceData.Price.CompareTo(b.PriceData.Price));
            }

            //converting offers to json
            foreach (var data in offerList)
            {
                // First throws when no preset has equal PriceData, so every generated price must
                // exist in the presets.
                data.offerModel = GetOfferByPriceData(data.PriceData);
            }

            m_jsonOfferObject = GetJsonFromOffers(offerList);

        
            // The new cooldown is taken from the buyer after its offers are built; its LastDate
            // starts the next purchase window.
            m_lastCoolDown = m_buyer.GetCoolDown();

            SaveData();
        }

        /// <summary>
        /// With a cooldown, only purchases dated from LastDate up to now count; without one, the
        /// whole history does. An empty set gives 0. Example: 4.99 bought before LastDate and 9.99
        /// after it gives 9.99.
        /// </summary>
        private float GetMaxPurchase()
        {
            var purchases = m_lastCoolDown != null
                           ? m_purchaaseHistory.Purchases
                               .Where(purchase => purchase.DateTime >= m_lastCoolDown.LastDate && purchase.DateTime <= DateTime.Now)
                               .ToList()
                           : m_purchaaseHistory.Purchases;
            if (purchases.Count != 0)
            {
                return purchases.Max(purchase => purchase.Price);
            }
            else
                return 0;
        }

        private OfferModel GetOfferByPriceData(PriceData priceData)
        {
            return m_offerPresets.Offers.First(offer => offer.PriceData == priceData);
        }
        #endregion

        #region private methods
        /// <summary>
        /// The offer-step key, written by SaveData, decides between fresh defaults and restoring
        /// saved state.
        /// </summary>
        private void InitData()
        {
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_OFFER_STEP)) {
                //new data
                m_lastOfferData = null;
                m_buyerData.BuyerClass = BuyerClass.None;
                m_buyerData.AlgoStep = new AlgoStepData(-1, -1);
                m_buyerData.OfferStep = 0;
                return;
            }

            m_lastOfferData = new OfferData
            {
                PriceData = new PriceData
                {
                    Price = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateFloatValue(
                                Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_PRICE, 0f),
                    Discount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(
                                Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_DISCOUNT, 0)
                },
                RepeatedTimes = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(
                                Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_REPEATED_TIMES, 0)
            };
            // The class is stored as an int and read back through its numeric string form, which
            // Enum.Parse accepts.
            m_buyerData.BuyerClass =
                (BuyerClass) Enum.Parse(
                     typeof(BuyerClass),
                     Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_CLASS,
                                                                                                                                        0)
                                             .ToString());
            m_buyerData.AlgoStep =
                new AlgoStepData(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(
                                Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_ALGO_STEP_I, 0),
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(
                                Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_ALGO_STEP_J, 0));
            // Flags are stored as 1 or 0, and only the value 1 reads as true; the two lines below
            // follow the same rule.
            m_buyerData.ForceRepeatJ = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                                                         .GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_ALGO_FORCE_J, 0) ==
                                       1;
            m_buyerData.RepeatedProposal = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                                                           .GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_ALGO_REPEATED_PROPOSAL, 0) ==
                                         1;
            m_buyerData.BoughtPreviousOffer = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                                                            .GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_BOUGHT_PREVIOUS_OFFER, 0) ==
                                          1;
            m_buyerData.OfferStep =
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_OFFER_STEP,
                                                                                                                             0);
            
            // The parse result is ignored; an unparsable or missing date leaves coolDownDate at
            // DateTime.MinValue, so the purchase window then covers every purchase up to now.
            DateTime.TryParse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                                                .GetStateStringValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_DATE), out DateTime coolDownDate);
            m_lastCoolDown = new CoolDownData(
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                                .GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_ACTION, 0),
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                                .GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_IDLE, 0),
                0,
                coolDownDate);
        }

        /// <summary>
        /// Needs m_lastOfferData and m_lastCoolDown set, which GenerateNextOffer does just before
        /// it calls this method. Writing the offer-step key makes later InitData calls restore
        /// state instead of resetting it.
        /// </summary>
        private void SaveData()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_PRICE,
                                          (float) m_lastOfferData.PriceData.Price);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_DISCOUNT,
                                          m_lastOfferData.PriceData.Discount);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_REPEATED_TIMES,
                                          m_lastOfferData.RepeatedTimes);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_OFFER_JSON,
                                          m_jsonOfferObject);

            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_CLASS,
                                          (int) m_buyerData.BuyerClass);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_ALGO_STEP_I,
                                          m_buyerData.AlgoStep.I);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_ALGO_STEP_J,
                                          m_buyerData.AlgoStep.J);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_ALGO_FORCE_J,
                                          Convert.ToInt32(m_buyerData.ForceRepeatJ));
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_ALGO_REPEATED_PROPOSAL,
                                          Convert.ToInt32(m_buyerData.RepeatedProposal));
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_BOUGHT_PREVIOUS_OFFER,
                                          Convert.ToInt32(m_buyerData.BoughtPreviousOffer));
            
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_OFFER_STEP,
                                          m_buyerData.OfferStep);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_EVENT_TYPE,
                                          m_buyerData.CurrentOfferType.ToString());
            
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_ACTION,
                                          m_lastCoolDown.ActionTime);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_IDLE,
                                          m_lastCoolDown.IdleTime);
            // The date is written with the default ToString format and read back by
            // DateTime.TryParse in InitData.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_DATE,
                                          m_lastCoolDown.LastDate.ToString());
        }

        /// <summary>
        /// The models are wrapped in an OfferModelData because JsonUtility serializes an object
        /// with fields, not a bare list.
        /// </summary>
        private string GetJsonFromOffers(List<OfferData> offerDataList)
        {
            var offerModels = offerDataList.Select(offerData => offerData.offerModel).ToList();
            return JsonUtility.ToJson(
                new OfferModelData
                {
                    Offers = offerModels
                }
                                     );
        }

        #endregion



        /// <summary>
        /// Reloads the saved state, then takes the price of the most recent purchase rather than
        /// the largest. It returns true when that price is at least the last offered price; with no
        /// history, or no saved offer, 0 stands in on that side. It also overwrites the buyer data,
        /// last offer and cooldown fields with their stored values.
        /// </summary>
        public bool CheckLastPurchase(PurchaseHistoryData purchaseHistory, OfferSettingsModel offerSettings)
        {
            m_purchaaseHistory = purchaseHistory;
            m_buyerData = new BuyerData(offerSettings.EventTime);
            InitData();
            var maxPurchase = m_purchaaseHistory?.Purchases?.Last().Price ?? 0;
            return maxPurchase >= (m_lastOfferData?.PriceData?.Price ?? 0);
        }


    }
}
