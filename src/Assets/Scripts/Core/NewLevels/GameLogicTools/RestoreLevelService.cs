/*
 * Brings a level back into play after extra time is granted. Initialize subscribes RestoreLevel to
 * OnLevelTimeRestoredEvent, and Dispose unsubscribes it while the ApplicationContainer singleton
 * still exists. RestoreLevel first deactivates and clears the player, bot and bot-target item
 * lists, then updates time, wildcard, hint and freeze state. On bot levels it also puts pairs back
 * before raising the resume events. Putting pairs back moves whole ID groups from
 * LevelItemsDisable into LevelItems at their initial spawn position, then animates every item to a
 * new random grid position.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.LevelBoostersAcquireWindow;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class RestoreLevelService : IDisposable, IInitializable
    {
        private LevelDataModel m_levelDataModel;
        private LevelBoostService m_levelBoostService;
        private RandomPosForItemService m_randomPosForItemService;
        private ActiveItemDataModel m_activeItemDataModel;
        private WordSiluetLevelService m_wordSiluetsService;
        private BotDataModel m_botDataModel;
        /// <summary>
        /// Duration of each of the two tween legs in ReshuffleItemsOnScreen, so an item moves for
        /// 0.6 seconds in total.
        /// </summary>
        private float m_animationResetTime = .3f;

        public RestoreLevelService(LevelDataModel levelDataModel,
            LevelBoostService levelBoostService, RandomPosForItemService randomPosForItemService,
            ActiveItemDataModel activeItemDataModel, BotDataModel botDataModel, WordSiluetLevelService wordSiluetLevelService)
        {
            m_levelDataModel = levelDataModel;
            m_levelBoostService = levelBoostService;
            m_randomPosForItemService = randomPosForItemService;
            m_activeItemDataModel = activeItemDataModel;
            m_botDataModel = botDataModel;
            m_wordSiluetsService = wordSiluetLevelService;
        }

        public void Dispose()
        {
            if (Singleton<ApplicationContainer>.Instance != null)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelTimeRestoredEvent -= RestoreLevel;
            }
        }

        public void Initialize()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelTimeRestoredEvent += RestoreLevel;
        }

        private void RestoreLevel(float time, bool bonusWild, bool bonusHint, bool bonusFreeze, bool restorePairs)
        {
            RestoreAllData();
            m_levelDataModel.AditionalTimeCount++;
            m_levelDataModel.IsPause = false;
            // Time is replaced only once it has run out. Any time still left is kept, and the time
            // argument is not added to it.
            if (m_levelDataModel.CurrentTime <= 0f)
            {
                m_levelDataModel.CurrentTime = time;
            }
            if (bonusWild)
            {
                if(m_levelDataModel.NonConsumableLevelBoostType == null)
                {
                    m_levelDataModel.NonConsumableLevelBoostType = new List<NonConsumableLevelBoostType>();
                }
                // Keeps a single TrippleWildcard entry when the bonus is granted more than once,
                // while MaxWildcardActivations below still grows each time.
                if (!m_levelDataModel.NonConsumableLevelBoostType.Contains(NonConsumableLevelBoostType.TrippleWildcard))
                {
                    m_levelDataModel.NonConsumableLevelBoostType.Add(NonConsumableLevelBoostType.TrippleWildcard);
                }
                Singleton<ApplicationContainer>.Instance.EventHolder.PlayWildcardDefaultAnimation(null);
                    
                    var animatedBoosters = new List<AnimatedAcquireBoosterModel>
                    {
                    new AnimatedAcquireBoosterModel
                        {
                            BoosterType = NonConsumableLevelBoostType.TrippleWildcard
                        }
                    };
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowLevelBoosterAcquireWindow(animatedBoosters, needShowFadePanel: false);

                int wildCardCount = 0;
                // Charges come from the feature config when its booster experiment is on, and
                // otherwise from REGULAR_WILD_CARD_CHARGES_COUNT.
                if (Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config
                    .IsBoosterSettingsExperimentActive)
                {
                    wildCardCount = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.StartWildCardCount;
                }
                else
                {
                    wildCardCount = Singleton<ApplicationContainer>.Instance.GlobalConst.REGULAR_WILD_CARD_CHARGES_COUNT;
                }
                m_levelDataModel.MaxWildcardActivations += wildCardCount;
            }

            if (m_levelDataModel.IsBot)
            {
                // restorePairs has an effect only on bot levels, and OnResumeBotAfterLose is
                // raised for every bot level whether or not pairs come back.
                if (restorePairs)
                {
                    if (!m_levelDataModel.IsCardspot)
                    {
                        RestoreLevelItems();
                    }
                    else if (m_levelDataModel.IsCardspot)
                    {
                        // Card-spot levels only raise the pair count and the bot target, and no
                        // items are moved back.
                        RestoreCardSpotVsBot();
                    }
                }
                Singleton<ApplicationContainer>.Instance.EventHolder.OnResumeBotAfterLose();
            }
            if (bonusHint)
            {
                m_levelBoostService.ForceLineHint();
            }
            if (bonusFreeze)
            {
                m_levelBoostService.ForceFreezTime();
            }
            // Raised last on every path, after all the state above is updated.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnRsumeLevel();
        }

        private void RestoreLevelItems()
        {
            List<LevelItem> restoredLevelItems = new List<LevelItem>();
            List<int> itemsId = new List<int>();
            // Collects each distinct ID among the disabled items, since all items sharing an ID
            // are restored together as one group.
            foreach (var item1 in m_levelDataModel.LevelItemsDisable)
            {
                if (!itemsId.Contains(item1.ID))
                {
                    itemsId.Add(item1.ID);
                }
            }
            // Big-small levels count one group per restored pair, and other levels count two.
            int countOfItemsMul = m_levelDataModel.IsBigSmall ? 1 : 2;

            // Take RESTORE_LEVEL_PAIRS of 3 on a normal level with 10 distinct IDs: this gives
            // min(6, 10) = 6. Because 6 ≠ 10, up to five more are added, min(5, 4) = 4, so 10
            // groups come back while PairCount grows by only 6.
            int restoreLevelItemCount = Mathf.Min(Singleton<ApplicationContainer>.Instance.GlobalConst.RESTORE_LEVEL_PAIRS * countOfItemsMul, itemsId.Count);

            int restoreLevelItemCountInDis = restoreLevelItemCount;

            if (restoreLevelItemCount != itemsId.Count)
            {
                restoreLevelItemCountInDis += Math.Min(5,
                    itemsId.Count - restoreLevelItemCount);
            }

            // Each pass takes the first disabled item and removes its whole ID group, so each pass
            // restores one distinct ID. The total never exceeds itemsId.Count, so index 0 still
            // holds an item while passes remain.
            for(int i=0;i< restoreLevelItemCountInDis; i++)
            {
                LevelItem item = m_levelDataModel.LevelItemsDisable[0];
                List<LevelItem> resotedItem = m_levelDataModel.LevelItemsDisable.FindAll(it => it.ID == item.ID);
                restoredLevelItems.AddRange(resotedItem);
                foreach (var rezItem1 in resotedItem)
                {
                    // Clears both the bot lock and the hint lock on each restored item.
                    rezItem1.LockByBot(false);
                    rezItem1.LockByHint = false;
                    m_levelDataModel.LevelItemsDisable.Remove(rezItem1);
                }
            }
            // PairCount and the turn targets use the base restore count, not the extra groups
            // added above.
            m_levelDataModel.PairCount += restoreLevelItemCount;
            m_levelDataModel.PlayerTurnCountNeed += Singleton<ApplicationContainer>.Instance.GlobalConst.RESTORE_LEVEL_PAIRS;
            m_levelDataModel.BotTurnCountNeed += Singleton<ApplicationContainer>.Instance.GlobalConst.RESTORE_LEVEL_PAIRS;
            foreach (LevelItem levelItem in restoredLevelItems)
            {
                if (m_levelDataModel.IsBigSmall)
                {
                    // On big-small levels, even Type values get the big scale and odd values the
                    // small scale.
                    if (levelItem.Type % 2 == 0)
                    {
                        levelItem.SetScale(Vector3.one * Singleton<ApplicationContainer>.Instance.GlobalConst.BIG_ITEM_SCALE_COEFF);
                        

                    }
                    else
                    {
                        levelItem.SetScale(Vector3.one * Singleton<ApplicationContainer>.Instance.GlobalConst.SMALL_ITEM_SCALE_COEFF);
                    }
                }
                // Each restored item is reset to its first spawn position, draw order 0, active,
                // clickable, collider on and not moving, before the reshuffle picks its final
                // place.
                levelItem.SetPosition(levelItem.InitialSpawnPos);
                levelItem.SetOrder(0);
                levelItem.gameObject.SetActive(true);
                levelItem.IsClickable = true;
                levelItem.ActiveColider(true);
                levelItem.IsMove = false;
            }
            // Added to LevelItems before the reshuffle so the restored items move along with the
            // rest.
            m_levelDataModel.LevelItems.AddRange(restoredLevelItems);

            Singleton<ApplicationContainer>.Instance.EventHolder.SetBotUI(m_levelDataModel.TurnCount, m_levelDataModel.BotTurnCount, m_levelDataModel.BotTurnCountNeed);

            if(m_levelDataModel.IsWord)
            {
                m_wordSiluetsService.RestoreWords();
            }
            if(m_levelDataModel.IsSiluets)
            {
                m_wordSiluetsService.RestoreSiluets();
            }
            ReshuffleItemsOnScreen();
        }

        private void RestoreCardSpotVsBot()
        {
            RestoreAllData();

            int countMultiplyer = 2;
            // Adds RESTORE_LEVEL_PAIRS × 2 to PairCount and shows a bot target of BotTurnCount +
            // RESTORE_LEVEL_PAIRS.
            int pairCount = Singleton<ApplicationContainer>.Instance.GlobalConst.RESTORE_LEVEL_PAIRS * countMultiplyer;

            m_levelDataModel.PairCount += pairCount;

            Singleton<ApplicationContainer>.Instance.EventHolder.SetBotUI(m_levelDataModel.TurnCount, m_levelDataModel.BotTurnCount,
                m_levelDataModel.BotTurnCount + pairCount / countMultiplyer);
        }

        private void ReshuffleItemsOnScreen()
        {
            // Makes one RandomPairItemPos call, and so one grid service request, for each item in
            // LevelItems.
            foreach (LevelItem item in m_levelDataModel.LevelItems)
            {
                // Both tween targets reuse the original z, so only x and y change.
                float itemZ = item.transform.localPosition.z;

                // The collider stays off for the whole 0.6 s animation and comes back on only in
                // the completion callback.
                item.ActiveColider(false);

                Vector2 newPos = m_randomPosForItemService.RandomPairItemPos(item);
                Vector2 oldPos = Vector2.zero;

                DG.Tweening.Sequence secuence = DOTween.Sequence();
                // The first leg pulls the item to the local origin, and the second sends it to its
                // new position.
                secuence.Append(item.transform.DOLocalMove(new Vector3(oldPos.x, oldPos.y, itemZ), m_animationResetTime));
                secuence.Append(item.transform.DOLocalMove(new Vector3(newPos.x, newPos.y, itemZ), m_animationResetTime));
                // Sets the final position explicitly once the tweens end. On silhouette or word
                // levels, the line hint is restored once for each item that lands.
                secuence.AppendCallback(() => {
                    item.SetPosition(new Vector3(newPos.x, newPos.y, itemZ));
                    item.ActiveColider(true);
                    if (m_levelDataModel.IsSiluets || 
                        m_levelDataModel.IsWord)
                    {
                        m_levelBoostService.RestoreLineHint();
                    }
                });
                secuence.Play();
            }
        }

        private void RestoreAllData()
        {
            // Empties the player's active items, the bot's active items and the bot's target
            // items.
            RestorData(m_activeItemDataModel.ActiveItems);
            RestorData(m_activeItemDataModel.ActiveItemBot);
            RestorData(m_botDataModel.TargetBotItem);
        }

        private void RestorData(List<LevelItem> levelItems)
        {
            // Calls InActiveItem on every item before clearing, so the list ends empty and the
            // items themselves are deactivated.
            for (int i = 0; i < levelItems.Count; i++)
            {
                levelItems[i].InActiveItem();
            }
            levelItems.Clear();
        }
    }
}
