/*
 * Runs the standard level-complete window on top of LevelCompleteWindowBaseMediator. Stars are
 * always shown, and the extra-star and double-crystal ad offers are gated by feature config, start
 * level and user state. After the base leaderboard setup, a show animation brings in the player
 * portraits and the OK button.
 */
using Assets.Scripts.Services.UnlimBoostersService;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using DG.Tweening;
using UI.Window.LevelComplete.RuntimeData;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UI.Window.LevelComplete.Mediator
{
    public class LevelCompleteWindowMediator : LevelCompleteWindowBaseMediator
    {
        public LevelCompleteWindowMediator(EventHolder eventHolder, DataBaseHolder dataBaseHolder, GlobalConst globalConst, LevelCompleteWindowRuntimeData runtimeData, UnlimBoostHub unlimBoostHub) : base(eventHolder, dataBaseHolder, globalConst, runtimeData, unlimBoostHub)
        {
        }

        protected override void SwitchCurrentStarObjects()
        {
            m_viewModel.StarsHolder.SetActive(true);
        }

        protected override bool IsExtraStarOfferAvailable()
        {
            bool isOfferActive = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsEnableStarAds;
            // The offer needs a LevelNumber at or above the configured start level: with a start
            // level of 5, LevelNumber 4 is excluded.
            bool isOfferOnValidLevel = m_currentLevelData.LevelNumber >= Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.StarsADSStartLevel;
            // Only a stored 1 counts as accepted; any other value leaves the offer open.
            bool hasOfferAlreadyBeenAccepted = m_dataBaseHolder.LevelDataController.GetLCData(m_currentLevelData.LevelNumber).GetHasAcceptedFreeStarADS() == 1;
            // True when fewer than three stars were earned, as with 2 stars; with 3 stars the
            // offer is off.
            bool hasThirdStarToWin = m_totalStars < 3;
            return isOfferActive && isOfferOnValidLevel && !hasOfferAlreadyBeenAccepted && hasThirdStarToWin;
        }

        protected override bool IsDoubleCrystalOfferAvailable()
        {
            bool isOfferActive = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsDoubleCrystalAdOfferActive;
            bool isOfferOnValidLevel = m_currentLevelData.LevelNumber >= Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.DoubleCrystalAdOfferStartLevel;
            bool showForAllLevels = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsDoubleCrystalAdOfferAvailableOnAllLevels;
            bool displayForPayingUsers = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsDoubleCrystalAdOfferAvailableForPayingUsers;

            // All four conditions must hold. The offer is hidden from a paying user unless the
            // paying-users flag is set.
            return isOfferActive && isOfferOnValidLevel && showForAllLevels && (displayForPayingUsers || !Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart);
        }
        
        protected override void LeaderBordInit()
        {
            base.LeaderBordInit();
            // The callback is passed to PlayLeaderboardShowAnimation. With a leaderboard, the
            // players object appears at zero scale; after 0.2 s the portraits move, the players
            // scale to full over 0.3 s, a tick sounds, and the OK button scales in over 0.5 s.
            // This sequence has no SetUpdate(true), so it follows Time.timeScale. Without a
            // leaderboard, the OK button is simply enabled.
            PlayLeaderboardShowAnimation(() =>
            {
                if (m_viewModel.LeaderBord != null)
                {
                    m_viewModel.ObjectPlayers.SetActive(true);
                    m_viewModel.ObjectPlayers.transform.localScale = new Vector3(0f, 0f, 1f);
                    Sequence sequence = DOTween.Sequence();
                    sequence.AppendInterval(0.2f);
                    sequence.AppendCallback(PlayerPortraitMove);
                    sequence.Append(m_viewModel.ObjectPlayers.transform.DOScale(Vector3.one, 0.3f));
                    sequence.AppendCallback(() => Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(m_levelTickSound));
                    sequence.Append(m_viewModel.ButtonOk.transform.DOScale(Vector3.one, 0.5f));
                    sequence.SetAutoKill();
                    sequence.Play();
                }
                else
                {
                    SetOkButtonInteract(true);
                }
            });
        }
        
        protected override void SetUpBattlePassRewards()
        {
            // CanDisplayBattlePassData returns false, so the count stays 0.
            m_currentTempBPRewardCount = 0;
            if (!CanDisplayBattlePassData())
            {
                return;
            }
            
            m_currentTempBPRewardCount = CurrentLevelBPExperience();
        }

        private bool CanDisplayBattlePassData()
        {
            return false;
        }
        
        private int CurrentLevelBPExperience()
        {
            return 0;
        }
    }
}
