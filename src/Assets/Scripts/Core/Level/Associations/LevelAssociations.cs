/*
 * Runs an association level: the player merges pairs of on-board elements into the element their
 * recipe makes, and a merged element that matches a visible target flies into its silhouette slot.
 * Initialize loads sprites onto the recipe models, then StartLevel has AssociationsBuilder build
 * the board, which fills m_instants with board elements, m_objectives with the target queue and
 * m_selectedModels with the recipes in play. The first Siluet targets become the visible slots in
 * m_currentObjectives, and each filled slot is refilled from the queue or set to null once the
 * queue is empty. Clicks reach OnItemActive, which either runs a wildcard match or tries to
 * combine the two active items. Hints walk the same recipe trees to find and highlight the parts a
 * target needs, and push nearby leaves away.
 */
using Assets.Scripts.Core.Level.Builders;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

namespace Assets.Scripts.Core.Level.Associations
{
    public class LevelAssociations : LevelHOBase
    {
        /// <summary>
        /// Every recipe the level may use; LoadSprites gives each one its sprite, and the list goes
        /// to the builder, which writes the recipes in play to m_selectedModels.
        /// </summary>
        [SerializeField]
        private List<AssociationsElementModel> m_modelList;
        /// <summary>
        /// LoadSprites scans these atlases and m_atlasColor together for sprites that match model
        /// keys.
        /// </summary>
        [SerializeField]
        private List<SpriteAtlas> m_atlasCommonGroup;
        [SerializeField]
        private List<SpriteAtlas> m_atlasColor;
        [SerializeField]
        private SpriteAtlas m_atlasSorting;
        /// <summary>
        /// GetCristalSprite picks one of these at random each time the builder asks for a crystal
        /// sprite.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_spriteCristal;
        [SerializeField]
        private Sprite m_dinamitSprite;
        [SerializeField]
        private GameObject m_commonPrefab;
        [SerializeField]
        private GameObject m_leavesPrefab;
        /// <summary>
        /// Spawned at every merge, scaled by 1.6 and destroyed after 2 seconds.
        /// </summary>
        [SerializeField]
        private GameObject m_dustAnimation;

        /// <summary>
        /// Elements on the board, looked up by Key; merged parts are removed, so a key that is
        /// missing here is read as the key of a nested recipe.
        /// </summary>
        private List<Associations_Element> m_instants;
        /// <summary>
        /// Queue of targets not yet shown; after BuildLevel reverses it, the front entry refills
        /// the next slot that gets filled.
        /// </summary>
        private List<string> m_objectives;
        /// <summary>
        /// One entry per silhouette panel, so an index here is also the panel index; a slot becomes
        /// null once it is filled and the queue is empty.
        /// </summary>
        private List<string> m_currentObjectives;
        /// <summary>
        /// Each model's Components names keys that are either board elements or other models here,
        /// so recipes can nest.
        /// </summary>
        private List<AssociationsElementModel> m_selectedModels;
        protected AssociationsBuilder m_builder;
        private int m_playerScore = 0;
        private int m_aimScoreForBot = 0;

        /// <summary>
        /// One highlight colour per part group found by a hint, indexed by the group's position in
        /// the found list.
        /// </summary>
        private readonly Color32[] higliteColor = new Color32[]
        {new Color32(255, 153, 153, 255),
         new Color32(153, 255, 153, 255),
         new Color32(153, 153, 255, 255)};
        private bool m_isSiluetCalculationBlocked = false;
        private bool m_levelComplete = false;

        /// <summary>
        /// BuildLevel sets m_hasSiluet to true on every build.
        /// </summary>
        public bool IsSiluet => m_hasSiluet;
        public List<AssociationsElementModel> ModelList => m_modelList;

        /// <summary>
        /// Grows by one for each part group a hint highlights, so the next hint starts from a
        /// different slot.
        /// </summary>
        private int m_siluetShift = 0;

        /// <summary>
        /// Sprites are loaded before StartLevel because BuildLevel reads each target model's Sprite
        /// to fill the silhouette panels.
        /// </summary>
        internal override void Initialize(LevelModel model, List<NonConsumableLevelBoostType> boost, List<LevelController.AreaRect> areas)
        {
            base.Initialize(model, boost, areas);

            LoadSprites();

            ApplicationContainer.Instance.AudioController.PlaySelectedRandomLevelMusic(new List<string>
            {
                MusicTrackList.ho_play_1.ToString(),
                MusicTrackList.ho_play_2.ToString(),
                MusicTrackList.ho_play_3.ToString()
            });

            StartLevel();
        }

        /// <summary>
        /// Gathers all sprites from both atlas lists, then gives each model the first one whose
        /// name contains its key plus "(Clone)", the suffix Unity puts on sprites copied out of an
        /// atlas. Matching uses Contains, so key "Cat" also matches "WildCat(Clone)" if that sprite
        /// comes first. A model with no matching sprite gets null.
        /// </summary>
        private void LoadSprites()
        {
            List<Sprite> sprites = new List<Sprite>();
            foreach (SpriteAtlas atlas in m_atlasCommonGroup)
            {
                Sprite[] atlasSprites = new Sprite[atlas.spriteCount];
                atlas.GetSprites(atlasSprites);
                sprites.AddRange(atlasSprites);
            }

            foreach (SpriteAtlas atlas in m_atlasColor)
            {
                Sprite[] atlasSprites = new Sprite[atlas.spriteCount];
                atlas.GetSprites(atlasSprites);
                sprites.AddRange(atlasSprites);
            }

            foreach (AssociationsElementModel item in m_modelList)
            {
                item.SetSprite(sprites.Find(x => x.name.Contains(item.Key + "(Clone)")));
            }
        }

        /// <summary>
        /// Crystal finds, finished bombs, card-level completion, closed constraints and tutorial
        /// switches are routed to this level's handlers.
        /// </summary>
        protected override void InitEvents()
        {
            base.InitEvents();
            ApplicationContainer.Instance.EventHolder.OnCristalFaundEvent += OnCristalFound;
            ApplicationContainer.Instance.EventHolder.OnBombDoneEvent += RestartRandomMove;
            ApplicationContainer.Instance.EventHolder.OnCardLevelCompleteEvent += OnComplete;
            ApplicationContainer.Instance.EventHolder.OnConstraintCloseEvent += CheckComplete;
            ApplicationContainer.Instance.EventHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
        }

        protected override void UninitEvents()
        {
            // When the container is gone, nothing is unsubscribed, not even in the base class.
            if (ApplicationContainer.Instance == null)
            {
                return;
            }

            base.UninitEvents();

            ApplicationContainer.Instance.EventHolder.OnCristalFaundEvent -= OnCristalFound;
            ApplicationContainer.Instance.EventHolder.OnBombDoneEvent -= RestartRandomMove;
            ApplicationContainer.Instance.EventHolder.OnCardLevelCompleteEvent -= OnComplete;
            ApplicationContainer.Instance.EventHolder.OnConstraintCloseEvent -= CheckComplete;
            ApplicationContainer.Instance.EventHolder.OnSwitchObjectsForTutorialEvent -= SwitchTutorialObjects;
        }

        /// <summary>
        /// BuildLevel runs before InitTimers and RestartRandomMove because random moves pick from
        /// m_instants and ask m_builder for positions. The pair counter is reset and the in-game
        /// panel is shown the new value of zero.
        /// </summary>
        protected override void StartLevel()
        {
            base.StartLevel();

            m_levelComplete = false;
            m_loseLevelLocked = false;
            BuildLevel();

            m_hitCount = 0;
            InitTimers();
            RestartRandomMove();
            m_comboScoreFactor = 1;

            ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);
        }

        private void BuildLevel()
        {
            // A new builder on every build, so a restart does not reuse the previous board's
            // positions.
            m_builder = new AssociationsBuilder();
            m_builder.Build(m_currentLevelModel,
                            m_modelList,
                            m_levelItemObj,
                            transform,
                            out m_instants,
                            out m_objectives,
                            out m_selectedModels,
                            GetCristalSprite,
                            m_commonPrefab,
                            m_leavesPrefab,
                            m_dinamitSprite,
                            ref m_leavesList,
                            ref m_leavesGrid,
                            m_areas);

            m_hasSiluet = true;

            // Example: queue [A,B,C,D,E] with Siluet 2 becomes [E,D,C,B,A]; slots take [E,D] and
            // the queue keeps [C,B,A]. GetRange throws if Siluet is larger than the number of
            // objectives.
            m_objectives.Reverse();

            m_currentObjectives = new List<string>();
            m_currentObjectives.AddRange(m_objectives.GetRange(0, m_currentLevelModel.Siluet));
            m_objectives.RemoveRange(0, m_currentLevelModel.Siluet);

            List<Sprite> sprite = new List<Sprite>();
            foreach (string objective in m_currentObjectives)
            {
                AssociationsElementModel tempModel = m_selectedModels.Find(x => x.Key == objective);
                sprite.Add(tempModel.Sprite);
                // Only parts of visible targets are unblocked; parts of queued targets stay
                // blocked until their target reaches a slot.
                UnlockItemComponent(tempModel.Components);
            }

            ApplicationContainer.Instance.EventHolder.FillSiluetPanels(sprite);

            // Comes last because it calls PrepareTutorial, which reads m_currentObjectives and
            // m_instants.
            BuildLevelComplete();
        }

        /// <summary>
        /// Board items are destroyed and the level-start event is raised before the loading screen,
        /// whose callback builds the level again.
        /// </summary>
        public override void OnRestart()
        {
            base.OnRestart();
            ApplicationContainer.Instance.EventHolder.OnDestroyItem();
            ApplicationContainer.Instance.EventHolder.OnLevelStart(m_currentLevelModel);
            ApplicationContainer.Instance.EventHolder.ShowLoadingScreen(delegate ()
            {
                StartLevel();
            });
        }

        /// <summary>
        /// Hints only the first non-null slot, and only when the level has Siluet or Word targets;
        /// otherwise the loop runs through every slot without hinting. The search starts at slot (i
        /// + m_siluetShift) % count and walks down toward slot 0 until a target has all its parts
        /// free for the player. Example: 3 slots, i = 0, shift 4 gives slot 1; if a part of slot 1
        /// is targeted by the bot, slot 0 is tried next.
        /// </summary>
        protected override List<Transform> OnHint()
        {
            List<Transform> output = new List<Transform>();
            int backIndex = 0;
            for (int i = 0; i < m_currentObjectives.Count; i++)
            {
                if (m_currentObjectives[i] == null)
                {
                    continue;
                }

                if (m_currentLevelModel.Siluet > 0 ||
                    m_currentLevelModel.Word > 0)
                {
                    backIndex = (i + m_siluetShift) % m_currentObjectives.Count;

                bool clear;
                List<List<Associations_Element>> findedComponents;
                AssociationsElementModel modelObject;
                int pairNumber;
                do
                {
                     clear = true;
                     findedComponents = new List<List<Associations_Element>>();
                     // The loop stops before backIndex goes below zero, so no target before
                     // index 0 is read.
                     modelObject = m_selectedModels.Find(x => x.Key == m_currentObjectives[backIndex]);
                     pairNumber = 0;
                     // A slot with no matching recipe, such as a null slot, ends the search with
                     // clear still true and no groups, so nothing is highlighted.
                     if (modelObject == null)
                    {
                        break;
                    }

                    FindComponentInstance(modelObject.Components, ref findedComponents, ref pairNumber);

                    for (int j = 0; j < findedComponents.Count; j++)
                    {
                        foreach (var components in findedComponents[j])
                        {
                            if (!components.IsAvailableForPlayer ||
                                 components.IsTargetedByBot ||
                                 components.IsActiveByBot)
                            {
                                clear = false;
                            }
                        }
                    }

                backIndex--;
                } while (!clear && backIndex >= 0);

                    // No target had all its parts free, so the hint returns no parts.
                    if (!clear)
                    {
                        break;
                    }

                    // Each group of parts gets its own colour for 5 seconds and is marked hinted;
                    // the shift grows once per group.
                    for (int j = 0; j < findedComponents.Count; j++) 
                    {
                        m_siluetShift++;
                        foreach (var components in findedComponents[j])
                        {
                            components.IsHinted = true;
                            components.HighliteByColor(higliteColor[j], 5f);
                            output.Add(components.transform);
                        }
                    }

                    break;
                }
            }

            // Leaves within 3.5 units of any hinted part are collected once each, and empty grid
            // cells farther than 3.5 from every hinted part become their destinations. Positions
            // are compared as Vector2, so z is ignored.
            if (m_leavesList != null &&
                m_leavesList.Count > 0)
            {
                List<LeavesHO> leafsForMove = new List<LeavesHO>();

                int j = 0;

                for (int i = 0; i < output.Count; i++)
                {
                    for (j = 0; j < m_leavesList.Count; j++)
                    {
                        if (Vector2.Distance(output[i].localPosition,
                                             new Vector2(m_leavesList[j].gameObject.transform.localPosition.x,
                                                         m_leavesList[j].gameObject.transform.localPosition.y)) < 3.5f &&
                            !leafsForMove.Contains(m_leavesList[j]))
                        {
                            leafsForMove.Add(m_leavesList[j]);
                        }
                    }
                }

                List<CellLeaves> tempGrid = new List<CellLeaves>();

                foreach (var leave in m_leavesGrid)
                {
                    if (leave.IsEmpty)
                    {
                        tempGrid.Add(leave);
                    }
                }

                for (int i = 0; i < output.Count; i++)
                {
                    tempGrid.RemoveAll(x => Vector2.Distance(output[i].localPosition, x.PosCell) < 3.5f);
                }

                j = 0;
                // Each leaf takes a destination cell, which is marked not empty and dropped from
                // the candidates; moving stops when candidates run out, leaving the remaining
                // leaves in place.
                foreach (var leave in leafsForMove)
                {
                    if (j >= tempGrid.Count)
                    {
                        break;
                    }

                    StartDragLeaves(leave.transform.localPosition);

                    tempGrid[j].IsEmpty = false;
                    Vector2 targetPosition = tempGrid[j].PosCell;
                    tempGrid.Remove(tempGrid[j]);

                    ApplicationContainer.Instance
                                        .AudioController
                                        .PlaySound("ho/leaves_move_" + UnityEngine.Random.Range(1, 2));

                    leave.SinusMove(new Vector3(targetPosition.x,
                                                targetPosition.y,
                                                leave.transform.localPosition.z),
                                                ApplicationContainer.Instance.GlobalConst.LEAVES_MOVE_DURATION, delegate ()
                                                {
                                                });

                    j++;
                }
            }

            return output;
        }

        /// <summary>
        /// Splits a recipe tree into groups of board parts. This call's board parts go into the
        /// group at the pairNumber it was given, kept in tempPairNumber because recursion advances
        /// pairNumber. Each key not on the board is read as a nested recipe and opens the next
        /// group. Example: X = [a, Y] and Y = [b, c] with a, b, c on the board gives groups [[a],
        /// [b, c]]. A key that is neither a board element nor a selected model makes tempModel null
        /// and throws.
        /// </summary>
        private void FindComponentInstance(List<string> components, ref List<List<Associations_Element>> output, ref int pairNumber)
        {
            output.Add(new List<Associations_Element>());
            int tempPairNumber = pairNumber;
            foreach (string key in components)
            {
                Associations_Element tempAssociations = m_instants.Find(x => x.Key == key);

                if (tempAssociations != null)
                {
                    output[tempPairNumber].Add(tempAssociations);
                    continue;
                }

                AssociationsElementModel tempModel = m_selectedModels.Find(x => x.Key == key);
                pairNumber++;
                FindComponentInstance(tempModel.Components, ref output, ref pairNumber);
            }
        }

        /// <summary>
        /// Same walk as FindComponentInstance: every board part anywhere in the recipe tree is
        /// unblocked, and nested recipes are followed.
        /// </summary>
        private void UnlockItemComponent(List<string> components)
        {
            foreach (string key in components)
            {
                Associations_Element tempAssociations = m_instants.Find(x => x.Key == key);

                if (tempAssociations != null)
                {
                    tempAssociations.IsBlocked = false;
                    continue;
                }

                AssociationsElementModel tempModel = m_selectedModels.Find(x => x.Key == key);
                UnlockItemComponent(tempModel.Components);
            }
        }

        /// <summary>
        /// Blocked items never start a combine. When a player click does not combine and more than
        /// one item is active, every other player-active item is deactivated, so only the newest
        /// selection stays. Example: A is active, the player clicks B, no recipe holds both, so A
        /// is deactivated.
        /// </summary>
        protected override void OnItemActive(LevelItem item)
        {
            base.OnItemActive(item);

            if (m_wildcardIsActive)
            {
                WildCartMatch(item);
            }
            else
            {
                bool combine = false;

                if (!item.IsBlocked)
                {
                    combine = TryToCombine(item.IsActiveByBot);
                }

                if (!combine && !item.IsActiveByBot)
                {
                    List<Associations_Element> activeItems = m_instants.FindAll(x => x.IsActive);

                    if (activeItems.Count > 1)
                    {
                        foreach (Associations_Element aItem in activeItems)
                        {
                            if (aItem != item && !aItem.IsActiveByBot)
                            {
                                aItem.DeactivateItem();
                            }
                        }
                    }
                }
            }

            CountClick(item);
        }

        /// <summary>
        /// Passes the position check on to the builder that placed the board.
        /// </summary>
        public override Vector2 GetAreaSafePosition(LevelItem element)
        {
            return m_builder.GetCheckedPosition(element);
        }

        /// <summary>
        /// Finds the first recipe that lists the item's key and activates each other listed part
        /// still on the board; the last one found is merged with the item. Without such a recipe
        /// nothing happens and the wildcard stays active. OnWildcardMatch and CountClick run at
        /// once, before the merge animation ends.
        /// </summary>
        private void WildCartMatch(LevelItem item)
        {
            AssociationsElementModel model = m_selectedModels.Find(element => element.Components.Find(el => el == ((Associations_Element)item).Key) != null);

            Associations_Element tempItem = null;

            if (model != null)
            {
                for (int i = 0; i < model.Components.Count; i++)
                {
                    if (model.Components[i] != ((Associations_Element)item).Key)
                    {
                        Associations_Element partner = m_instants.Find(element => element.Key == model.Components[i]);
                        if (partner != null)
                        {
                            tempItem = partner;
                            tempItem.IsActive = true;
                        }
                    }
                }

                m_loseLevelLocked = true;

                m_wildcardIsActive = false;

                ApplicationContainer.Instance.EventHolder.PlayWildcardMatchAnimation(Vector3.zero);

                ((Associations_Element)item).Combine(delegate ()
                {
                    // Only the clicked item's merge callback builds the child; the partner's
                    // Combine gets null, so the child is made once.
                    m_instants.Remove((Associations_Element)item);
                    m_instants.Remove(tempItem);
                    Associations_Element newItem = CreateChild(model);
                    newItem.transform.position = item.transform.position;

                    GameObject dust = Instantiate(m_dustAnimation, newItem.transform.position, Quaternion.identity);
                    dust.transform.localScale = Vector3.one * 1.6f;
                    Destroy(dust, 2);

                    newItem.IsMatchItem = true;

                    // Default target is the match counter at z 100; it is used when the recipe is
                    // not a visible target or the item is blocked.
                    Vector3 targetPosition = new Vector3(ApplicationContainer.Instance.UIController.MatchCounterPosition.x,
                                                         ApplicationContainer.Instance.UIController.MatchCounterPosition.y,
                                                         100);

                    // index is -1 when the matched model is not a visible target; such items and
                    // blocked items fly to the match counter instead of a silhouette.
                    int index = m_currentObjectives.IndexOf(model.Key);
                    if (!item.IsBlocked && index != -1)
                    {
                        targetPosition = ApplicationContainer.Instance.EventHolder.GetSiluetItemPositions(index).position;
                    }

                    newItem.SpriteRenderer.sortingOrder = 111;
                    newItem.ScaleTo(Vector3.one * 0.5f, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION);
                    newItem.MoveTo(new Vector3(targetPosition.x, targetPosition.y, newItem.transform.localPosition.z),
                                   ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION, delegate ()
                                   {
                                       m_hitCount++;

                                       // A visible slot takes the next queued target and its parts
                                       // are unblocked; a merged recipe that was not visible is
                                       // taken out of the queue so it will not appear later. An
                                       // empty queue clears the visible slot to null.
                                       if (m_objectives.Count > 0)
                                       {
                                           if (index != -1)
                                           {
                                               m_currentObjectives[index] = m_objectives[0];
                                               m_objectives.RemoveAt(0);
                                           }
                                           else
                                           {
                                               m_objectives.Remove(model.Key);
                                           }

                                           if (!item.IsBlocked && index != -1)
                                           {
                                               AssociationsElementModel tempModel = m_selectedModels.Find(x => x.Key == m_currentObjectives[index]);

                                               UnlockItemComponent(tempModel.Components);
                                               ApplicationContainer.Instance.EventHolder.ChangeSiluetPanel(tempModel.Sprite, index);
                                           }
                                       }
                                       else if (index != -1)
                                       {
                                           m_currentObjectives[index] = null;
                                           ApplicationContainer.Instance.EventHolder.ChangeSiluetPanel(null, index);
                                       }

                                       m_instants.Remove(newItem);
                                       newItem.DestroySelf();

                                       CalculateScore(false);
                                       CheckComplete();
                                   });
                }, true);
                if (tempItem != null)
                {
                    tempItem.Combine(null, true);
                }

                OnWildcardMatch();
                CountClick(item);
            }
        }

        /// <summary>
        /// Only items activated by the same side as the trigger are counted, and exactly two must
        /// be active. The first recipe whose components include both keys is used, so order does
        /// not matter and extra components are allowed: active b and a match [a, b], and also [a,
        /// b, c].
        /// </summary>
        private bool TryToCombine(bool isActiveByBot)
        {
            List<Associations_Element> activeItems;
            if (isActiveByBot)
            {
                activeItems = m_instants.FindAll(x => x.IsActive && x.IsActiveByBot);
            }
            else
            {
                activeItems = m_instants.FindAll(x => x.IsActive && !x.IsActiveByBot);
            }

            if (activeItems.Count < 2)
            {
                return false;
            }
            else if (activeItems.Count > 2)
            {
                return false;
            }

            List<string> components = new List<string>();
            components.Add(activeItems[0].Key);
            components.Add(activeItems[1].Key);

            AssociationsElementModel child = m_selectedModels.Find(x => ContainsSublist(x.Components, components) == true);

            if (child == null)
            {
                return false;
            }

            m_loseLevelLocked = true;

            // The child appears at the first item's position; only this callback builds it, and
            // the second item's Combine gets null.
            activeItems[0].Combine(delegate ()
            {
                m_instants.Remove(activeItems[0]);
                m_instants.Remove(activeItems[1]);
                Associations_Element newItem = CreateChild(child);
                newItem.SpriteRenderer.sortingOrder = 5;
                newItem.transform.position = activeItems[0].transform.position;

                GameObject dust = Instantiate(m_dustAnimation, newItem.transform.position, Quaternion.identity);
                dust.transform.localScale = Vector3.one * 1.6f;
                Destroy(dust, 2);

                newItem.IsMatchItem = true;

                // After half a second, a child that is a visible target flies to its slot (the
                // first slot if its key appears twice); any other child stays in play as an
                // ordinary item and moves to a random board position.
                newItem.WaitForSeconds(0.5f, delegate ()
                {
                    if (m_currentObjectives.Contains(child.Key))
                    {
                        int index = m_currentObjectives.IndexOf(child.Key);

                        Vector3 targetPosition = ApplicationContainer.Instance.EventHolder.GetSiluetItemPositions(index).position;

                        newItem.SpriteRenderer.sortingOrder = 111;
                        newItem.ScaleTo(Vector3.one * 0.5f, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION);
                        newItem.MoveTo(new Vector3(targetPosition.x, targetPosition.y, newItem.transform.localPosition.z),
                                       ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION, delegate ()
                                       {
                                           m_hitCount++;

                                           // Refills the slot from the queue and unblocks the new
                                           // target's parts, or clears the slot once the queue is
                                           // empty, then scores and checks completion.
                                           if (m_objectives.Count > 0)
                                           {
                                               m_currentObjectives[index] = m_objectives[0];
                                               m_objectives.RemoveAt(0);

                                               AssociationsElementModel tempModel = m_selectedModels.Find(x => x.Key == m_currentObjectives[index]);

                                               UnlockItemComponent(tempModel.Components);
                                               ApplicationContainer.Instance.EventHolder.ChangeSiluetPanel(tempModel.Sprite, index);
                                           }
                                           else
                                           {
                                               m_currentObjectives[index] = null;
                                               ApplicationContainer.Instance.EventHolder.ChangeSiluetPanel(null, index);
                                           }

                                           m_instants.Remove(newItem);
                                           newItem.DestroySelf();

                                           CalculateScore(false);
                                           CheckComplete();
                                       });
                    }
                    else
                    {
                        newItem.IsMatchItem = false;

                        Vector3 position = m_builder.GetRandomPosition(newItem.transform.localPosition.z);

                        newItem.MoveTo(position,
                                       ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION, delegate ()
                                       {
                                       });
                    }


                });
            }, true);

            activeItems[1].Combine(null, true);
            return true;
        }

        /// <summary>
        /// Builds the merged element from its recipe model through the builder, with unit scale.
        /// </summary>
        private Associations_Element CreateChild(AssociationsElementModel child)
        {
            Associations_Element newItem = m_builder.CreateItem(child, null, Vector3.one, false, false);
            return newItem;
        }

        /// <summary>
        /// The timer callback picks a random board element by a Unity integer Range, whose upper
        /// bound is exclusive, so the index is always valid. Active elements are not moved, so a
        /// selection stays where it was clicked; the timer is paused and armed again right away.
        /// Otherwise the element glides to a random position over 1 second, and the cycle repeats
        /// when it arrives.
        /// </summary>
        private void RandomMoveItem()
        {
            if (m_instants.Count == 0)
            {
                return;
            }

            m_timeRundomMove.Initialize(1f, delegate ()
            {
                // Checked again because elements can be merged away between arming the timer and
                // its callback.
                if (m_instants.Count == 0)
                {
                    return;
                }

                LevelItem item = null;
                int index = UnityEngine.Random.Range(0, m_instants.Count);
                item = m_instants[index];
                Vector3 position = m_builder.GetRandomPosition(item.transform.localPosition.z);

                if (item.IsActive)
                {
                    m_timeRundomMove.Pause();
                    RandomMoveItem();
                    return;
                }

                item.SinusMoveTo(position, 1f, delegate ()
                {
                    m_timeRundomMove.Pause();
                    RandomMoveItem();
                });
            });
        }

        /// <summary>
        /// Board items are destroyed and events unsubscribed before the base class unloads.
        /// </summary>
        public override void UnloadData()
        {
            ApplicationContainer.Instance.EventHolder.OnDestroyItem();
            UninitEvents();

            base.UnloadData();
        }

        /// <summary>
        /// The level timer resumes and the tutorial may start before the base handling runs.
        /// </summary>
        protected override void OnLevelLoadingComplete()
        {
            m_timer.Resume();

            TutorialStep();
            base.OnLevelLoadingComplete();
        }

        /// <summary>
        /// Applies the wildcard at once to the first active item; if none is active, OnItemActive
        /// takes the wildcard path on a later click while m_wildcardIsActive is set.
        /// </summary>
        protected override void OnActiveWildcard()
        {
            Associations_Element item = m_instants.Find(element => element.IsActive == true);
            if (item != null)
            {
                WildCartMatch(item);
            }
        }

        /// <summary>
        /// True as soon as one element is active and its bot flag equals activeByBot.
        /// </summary>
        private bool OneOfIsActive(HO_Element[] pair, bool activeByBot)
        {
            foreach (var item in pair)
            {
                if (item.IsActive &&
                    item.IsActiveByBot == activeByBot)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// False if any element is disabled, active by the bot or not available to the player.
        /// </summary>
        private bool AllIsAvailableForPlayer(HO_Element[] pair)
        {
            foreach (var item in pair)
            {
                if (!item.isActiveAndEnabled || item.IsActiveByBot || !item.IsAvailableForPlayer)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The level timer is paused, when present, before the base class handles the loss.
        /// </summary>
        protected override void LoseLevel(bool loseByBot)
        {
            if (m_timer != null)
            {
                m_timer.Pause();
            }
            base.LoseLevel(loseByBot);
        }

        private void LoseLevelBot()
        {
            LoseLevel(true);
        }

        /// <summary>
        /// After the base completes the build, the first tutorial target's parts are placed.
        /// </summary>
        protected override void BuildLevelComplete()
        {
            base.BuildLevelComplete();

            PrepareTutorial();
        }

        private void TutorialStep()
        {
            // A missing tutorial state reads as 0, so the start trigger fires until the state is
            // stored as something else.
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ASSOCIATION, 0) == 0)
            {
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ASSOCIATION, 0);
            }
        }

        /// <summary>
        /// Both timers pause while a tutorial object is shown and resume when it closes. Step 1
        /// points at the first part of the first slot's recipe and step 2 at the second; both parts
        /// must be board elements. Closing a step offers the hint help on every level except level
        /// 0.
        /// </summary>
        private void SwitchTutorialObjects(string name, int index, bool isActive)
        {
            if (m_timer != null)
            {
                if (isActive)
                {
                    m_timer.Pause();
                    m_timerCombo.Pause();
                }
                else
                {
                    m_timer.Resume();
                    m_timerCombo.Resume();
                }
            }

            if (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ASSOCIATION)
            {
                if (isActive)
                {
                    if (index == 1)
                    {
                        AssociationsElementModel tempModel = m_selectedModels.Find(it => it.Key == m_currentObjectives[0]);
                        Associations_Element fElement = m_instants.Find(it => it.Key == tempModel.Components[0]);
                        ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { fElement.gameObject });
                        ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { fElement.gameObject });
                    }
                    else if (index == 2)
                    {
                        AssociationsElementModel tempModel = m_selectedModels.Find(it => it.Key == m_currentObjectives[0]);
                        Associations_Element sElement = m_instants.Find(it => it.Key == tempModel.Components[1]);
                        ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { sElement.gameObject });
                        ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { sElement.gameObject });
                    }
                }
            }

            if (isActive == false)
            {
                if (m_currentLevelModel.LevelNumber != 0)
                {
                    ShowHintHelp(m_currentLevelModel.Type);
                }
            }
        }

        /// <summary>
        /// On the first run of this tutorial, the first target's two parts are set 3 units right
        /// and left of the centre, keeping their depth, so the steps can point at them.
        /// </summary>
        private void PrepareTutorial()
        {
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ASSOCIATION, 0) == 0)
            {
                AssociationsElementModel tempModel = m_selectedModels.Find(it => it.Key == m_currentObjectives[0]);
                Associations_Element fElement = m_instants.Find(it => it.Key == tempModel.Components[0]);
                Associations_Element sElement = m_instants.Find(it => it.Key == tempModel.Components[1]);
                fElement.transform.localPosition = new Vector3(3, 0, fElement.transform.localPosition.z);
                sElement.transform.localPosition = new Vector3(-3, 0, sElement.transform.localPosition.z);
            }
        }

        /// <summary>
        /// Resumes only the level timer; the combo timer is left as it is.
        /// </summary>
        protected override void OnResum()
        {
            m_timer.Resume();
        }

        private void NeedShowAutoHint()
        {
            ShowHintHelp(m_currentLevelModel.Type);
        }

        /// <summary>
        /// The state key is built from the level type with a "_siluet" suffix when m_hasSiluet is
        /// set; once stored, the hint circle is not shown again for that key.
        /// </summary>
        private void ShowHintHelp(string type)
        {
            string tempStateHint = string.Empty;
            string siluet = string.Empty;
            string eye = string.Empty;

            if (m_hasSiluet)
            {
                siluet = "_siluet";
            }

            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + tempStateHint + siluet + eye) == false)
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + tempStateHint + siluet + eye, 1);
                ShowHintCircleWithoutAnim();
            }
        }

        /// <summary>
        /// The timer is created only for moving levels, on the first call; later calls, such as
        /// after a bomb, pause it and arm it again. A level that does not move and has no timer
        /// gets no random motion.
        /// </summary>
        private void RestartRandomMove()
        {
            if (m_timeRundomMove == null && m_currentLevelModel.IsMoving)
            {
                m_timeRundomMove = AddTimer();
                RandomMoveItem();
            }
            else if (m_timeRundomMove != null)
            {
                m_timeRundomMove.Pause();
                RandomMoveItem();
            }
        }

        /// <summary>
        /// True when every item of second occurs in first; duplicates are not counted, so [a, a]
        /// matches [a, b], and an empty second always matches.
        /// </summary>
        private bool ContainsSublist<T>(List<T> first, List<T> second)
        {
            foreach (var item in second)
            {
                if (!first.Contains(item))
                {
                    return false;
                }                
            }
            
            return true;
        }

        private Sprite GetCristalSprite()
        {
            return m_spriteCristal[UnityEngine.Random.Range(0, m_spriteCristal.Count)];
        }
    }
}
