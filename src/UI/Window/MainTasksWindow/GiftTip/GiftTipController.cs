/*
 * Shows a tip listing a gift's rewards next to the gift that was pressed, then hides it after a
 * delay. OnTipPressed is the entry point. It first hides the tip and every reward slot and stops
 * any pending hide timer. It then moves the tip to the anchor for the gift type, turns on one slot
 * per reward model, shows the tip, and starts a DOTween sequence that calls DisableGifts after
 * GiftDisableDelay. All view objects and the delay come from the shared GiftTipViewModel; the only
 * state kept here is the running hide sequence.
 */
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System.Application;
using DG.Tweening;
using UnityEngine;

namespace UI.Window.MainTasksWindow.GiftTip
{
    public class GiftTipController
    {
        private GiftTipViewModel m_giftTipViewModel;
        
        private Sequence m_disableTipSequence;

        public GiftTipController(GiftTipViewModel giftTipViewModel)
        {
            m_giftTipViewModel = giftTipViewModel;
        }

        public void Initialize()
        {
            
        }
        
        public void OnTipPressed(RewardGiftType giftType, SBRewardBase sbRewardBase)
        {
            // Hiding first also kills the previous hide sequence, so a timer started by an earlier
            // press cannot close this newly shown tip early.
            DisableGifts();
            PositionGiftTip(giftType);
            SetCurrentGifts(sbRewardBase);
            m_giftTipViewModel.GiftTipObject.SetActive(true);

            PlayDisableSequence();
        }

        public void DisableGifts()
        {
            m_disableTipSequence.Kill();
            
            m_giftTipViewModel.GiftTipObject.SetActive(false);
            
            foreach (var giftTip in m_giftTipViewModel.GiftTipRewardsList)
            {
                giftTip.gameObject.SetActive(false);
            }
        }
        
        private void PositionGiftTip(RewardGiftType rewardGiftType)
        {
            Transform tipPosition = null;
                
            // Gift types map to anchors 0, 1 and 2; any other type falls back to anchor 2, the
            // same anchor GiftRegular uses.
            switch (rewardGiftType)
            {
                case RewardGiftType.GiftGreen:
                    tipPosition = m_giftTipViewModel.GiftTipPositionList[0];
                    break;
                case RewardGiftType.GiftBlue:
                    tipPosition = m_giftTipViewModel.GiftTipPositionList[1];
                    break;
                case RewardGiftType.GiftRegular:
                    tipPosition = m_giftTipViewModel.GiftTipPositionList[2];
                    break;
                default:
                    tipPosition = m_giftTipViewModel.GiftTipPositionList[2];
                    break;
            }
                
            m_giftTipViewModel.GiftTipObject.transform.position = tipPosition.position;
            // Parenting after copying the world position keeps the tip on the anchor and makes it
            // move with that anchor afterwards.
            m_giftTipViewModel.GiftTipObject.transform.SetParent(tipPosition);
        }

        private void SetCurrentGifts(SBRewardBase sbRewardBase)
        {
            // Slot i shows reward model i, so the view model needs at least as many slots as the
            // reward has models; slots past the count stay hidden from the earlier DisableGifts
            // call.
            for (int i = 0; i < sbRewardBase.RewardModels.Count; i++)
            {
                AchievementRewardModel rewardModel = sbRewardBase.RewardModels[i];
                m_giftTipViewModel.GiftTipRewardsList[i].gameObject.SetActive(true);
                m_giftTipViewModel.GiftTipRewardsList[i].InitializeReward(rewardModel);
            }
        }

        private void PlayDisableSequence()
        {
            m_disableTipSequence = DOTween.Sequence();
            m_disableTipSequence.AppendInterval(m_giftTipViewModel.GiftDisableDelay);
            // The callback runs DisableGifts, which also kills this same sequence once the delay
            // has passed.
            m_disableTipSequence.AppendCallback(() => DisableGifts());
        }
    }
}
