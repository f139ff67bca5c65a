/*
 * Drives a window that shows two offers side by side, taken from the first two entries of the
 * runtime offer list. Each offer gets its own purchase action, made from PurchaseItemsHandler plus
 * the runtime close callback, and its own plate in the left or right holder. A countdown bar and a
 * timer text close every plate when time runs out. Its colour changes at two minute thresholds,
 * with a milestone field stopping repeated sprite swaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PersonalOfferWindow.RuntimeData;
using Assets.Scripts.UI.Window.PersonalOfferWindow.ViewModel;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.PersonalOfferWindow.Mediator
{
    public class SpecialEventOfferMediator : ISpecialEventOfferMediator
    {
        private const float MAX_PROGRESS_VALUE = 634;

        /// <summary>
        /// OfferModels must hold at least two entries, or DisplayWindowContent fails on the index.
        /// </summary>
        private const int FIRST_OFFER_INDEX = 0;
        private const int SECOND_OFFER_INDEX = 1;

        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly SpecialEventOfferRuntimeData m_runtimeData;

        private ISpecialEventOfferViewModel m_viewModel;

        private List<PersonalOfferElement> m_currentOffersElementsList;
        
        private OfferModel m_firstOfferData;
        private OfferModel m_secondOfferData;
        private Action m_onPurchaseFirstItem;
        private Action m_onPurchaseSecondItem;
        private PurchaseItemsHandler m_purchaseItemsHandler = new PurchaseItemsHandler();

        private int m_currentOfferMilestone;

        public SpecialEventOfferMediator(
            EventHolder eventHolder,
            GlobalConst globalConst,
            DataBaseHolder dataBaseHolder,
            SpecialEventOfferRuntimeData runtimeData)
        {
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
            m_dataBaseHolder = dataBaseHolder;
            m_runtimeData = runtimeData;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as ISpecialEventOfferViewModel;
        }

        public void DisplayWindowContent()
        {
            m_firstOfferData = m_runtimeData.OfferModels[FIRST_OFFER_INDEX];
            m_secondOfferData = m_runtimeData.OfferModels[SECOND_OFFER_INDEX];

            InitializeItemsPurchase();
            InitializeCurrentOfferElements();
        }

        private void InitializeItemsPurchase()
        {
            // Both actions are rebuilt from scratch so that redisplaying does not stack handlers
            // from an earlier offer. Each lambda uses a local copy of its offer.
            m_onPurchaseFirstItem = null;
            m_onPurchaseSecondItem = null;

            var firstOfferData = m_firstOfferData;
            var secondOfferData = m_secondOfferData;

            m_onPurchaseFirstItem = () =>
            {
                var initData = m_purchaseItemsHandler.SetPurchaseData(firstOfferData);
                initData?.Invoke();
            };

            m_onPurchaseSecondItem = () =>
            {
                var initData = m_purchaseItemsHandler.SetPurchaseData(secondOfferData);
                initData?.Invoke();
            };
        }

        private void InitializeCurrentOfferElements()
        {
            m_currentOffersElementsList = new List<PersonalOfferElement>();
            // The close callback is added here, after InitializeItemsPurchase has reset the
            // actions. That order keeps each action to exactly one copy of it.
            m_onPurchaseFirstItem += m_runtimeData.OnWindowCloseAction;
            m_onPurchaseSecondItem += m_runtimeData.OnWindowCloseAction;
            
            var firstOfferElement = UnityEngine.Object.Instantiate(m_viewModel.OfferPlatePrefab, m_viewModel.LeftOfferHolder);
            // The first argument is true only for the plate in the left holder.
            firstOfferElement.Initialize(true, m_firstOfferData, m_onPurchaseFirstItem);
            m_currentOffersElementsList.Add(firstOfferElement);

            var secondOfferElement =
                UnityEngine.Object.Instantiate(m_viewModel.OfferPlatePrefab, m_viewModel.RightOfferHolder);
            secondOfferElement.Initialize(false, m_secondOfferData, m_onPurchaseSecondItem);
            m_currentOffersElementsList.Add(secondOfferElement);
        }
        
        /// <summary>
        /// Plates are closed before the window is reported closed, and the runtime close callback
        /// runs last. OnClose follows the same steps without that callback.
        /// </summary>
        public void OnCloseButtonClick()
        {
            CloseAllOffers();
            
            m_eventHolder.OnMapActive();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            
            m_runtimeData.OnWindowCloseAction?.Invoke();
        }

        public void OnClose()
        {
            CloseAllOffers();
            
            m_eventHolder.OnMapActive();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }

        public void OnButtonClickSound()
        {
            Singleton<ApplicationContainer>.Instance.AudioController.OnButtonClickSound();
        }

        private void CloseAllOffers()
        {
            if (m_currentOffersElementsList == null) return;

            // Unity's overloaded equality also filters out plates that were destroyed.
            var availableOffers = m_currentOffersElementsList.Where(offerElement => offerElement != null);

            foreach (var offer in availableOffers)
            {
                offer.CloseOffer();
            }
        }

        public void SetTimeLine(TimeSpan timeSpan)
        {
            // Below 0.1 s the window closes, but the text and colour for that last tick are still
            // updated.
            if (timeSpan.TotalSeconds < 0.1f)
            {
                OnCloseButtonClick();
            }

            m_viewModel.TimeCountText.text = ((int)timeSpan.TotalSeconds).FmtInterval();
            UpdateProgressColour(timeSpan);
        }

        public void SetOfferProgressBarAnimation()
        {
            // Same calculation as the single-offer window. For example, 30 minutes with 900 s
            // passed gives a ratio of 0.5, a width of 317 and a 900 s shrink to width 1, after
            // which every offer closes.
            var fullCoolDown =
                TimeSpan.FromMinutes(m_dataBaseHolder.GameState.GetStateIntValue(
                    m_globalConst.PERSONAL_OFFER_LAST_COOLDOWN_ACTION, 0));

            var alreadyPassed =
                TimeSpan.FromSeconds(m_dataBaseHolder.GameState.GetStateFloatValue(
                    m_globalConst.PERSONAL_OFFER_SUM_ACTION_TIME, 0));

            var remainingTime = fullCoolDown - alreadyPassed;

            var progressRatio = (float)remainingTime.TotalSeconds / (float)fullCoolDown.TotalSeconds;
            
            m_viewModel.ProgressRect.sizeDelta = new Vector2(
                MAX_PROGRESS_VALUE * progressRatio,
                m_viewModel.ProgressRect.sizeDelta.y);

            m_viewModel.TimeFinishLineSpecial.enabled = true;

            var targetProgress =
                new Vector2(1, m_viewModel.ProgressRect.sizeDelta.y);

            m_viewModel.ProgressRect.DOSizeDelta(targetProgress, (float)remainingTime.TotalSeconds)
                .SetRecyclable()
                .OnComplete(() => OnCloseButtonClick());

            UpdateProgressColour(remainingTime);
            SetTimeLine(remainingTime);
        }

        private void UpdateProgressColour(TimeSpan timeSpan)
        {
            // With s1 = 10 and s2 = 5, times between 5 and 10 minutes turn the bar orange and
            // times under 5 turn it red. Each switch happens only once per milestone.
            var s1 = Singleton<ApplicationContainer>.Instance.IsDebugMode
                ? m_globalConst.OFFERS_REPEAT_TIME_1_DEBUG
                : m_globalConst.OFFERS_REPEAT_TIME_1;

            var s2 = Singleton<ApplicationContainer>.Instance.IsDebugMode
                ? m_globalConst.OFFERS_REPEAT_TIME_2_DEBUG
                : m_globalConst.OFFERS_REPEAT_TIME_2;

            if (timeSpan.TotalMinutes < s1 && timeSpan.TotalMinutes > s2 && m_currentOfferMilestone != s1)
            {
                m_viewModel.TimeLineSpecial.sprite = m_viewModel.TimeOrangeLineSpecial;
                m_viewModel.TimeFinishLineSpecial.sprite = m_viewModel.TimeOrangeFinishLineSpecial;
                m_viewModel.TimeStartLineSpecial.sprite = m_viewModel.TimeOrangeStartLineSpecial;
                m_currentOfferMilestone = s1;
                
                return;
            }

            if (timeSpan.TotalMinutes < s2 && s2 != m_currentOfferMilestone)
            {
                m_viewModel.TimeLineSpecial.sprite = m_viewModel.TimeRedLineSpecial;
                m_viewModel.TimeFinishLineSpecial.sprite = m_viewModel.TimeRedFinishLineSpecial;
                m_viewModel.TimeStartLineSpecial.sprite = m_viewModel.TimeRedStartLineSpecial;
                m_currentOfferMilestone = s2;
            }
        }
    }
}
