/*
 * Runs an odd-one-out card level. Initialize loads the tool sprites, starts the music, scales the
 * panels to the screen and calls StartLevel, where Outsider_Builder fills the outsider slots and
 * card stacks. Once loading finishes, a card moves from stack 0 to stack 1, and each tap goes
 * through OnItemActive. A pick is correct when the element shares neither sprite nor color with
 * the card on stack 1. m_animationInProgress locks input across the animation callbacks, and a
 * one-time tutorial (step 138) arranges the slots and guides the first pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Outsider
{
    internal class LevelOutsider : LevelHOBase
    {
        [SerializeField] private UnityEngine.U2D.SpriteAtlas m_toolsAtlas;
        [SerializeField] private List<Transform>             m_outsiderSlots;
        [SerializeField] private GameObject                  m_cardPrefab;
        [SerializeField] private Transform                   m_outsidersPanel;
        [SerializeField] private Transform                   m_backFrame;
        [SerializeField] private AdvansedCardController      m_cardsController;

        /// <summary>
        /// Sized to the atlas's spriteCount and filled in Initialize, then handed to the builder in
        /// every StartLevel.
        /// </summary>
        private Sprite[]               m_toolArr;
        /// <summary>
        /// The elements the player picks from, filled by the builder through ref.
        /// PrepareForTutorial and TutorialStep read entries 0 to 2, so the tutorial needs at least
        /// three.
        /// </summary>
        private List<Outsider_Element> m_outsiderItems;
        /// <summary>
        /// Set only in OnComplete. Once it is true, OnItemActive ignores every tap.
        /// </summary>
        private bool                   m_levelComplete;
        /// <summary>
        /// The input lock. It is set before each card shift or pick animation and cleared in their
        /// finish callbacks, and OnItemActive does nothing while it is true.
        /// </summary>
        private bool m_animationInProgress;
        /// <summary>
        /// True from PrepareForTutorial until the first correct pick. Meanwhile wrong picks count
        /// no mistake and neither shuffle the slots nor move the card.
        /// </summary>
        private bool m_tutorialActive;
        private Outsider_Builder m_builder = new Outsider_Builder();
        /// <summary>
        /// Recomputed in StartLevel and false only for "outsiderHard" levels, where a hit element
        /// keeps its avatar.
        /// </summary>
        private bool m_useAvatarReplacement = true;

        internal override void Initialize(LevelModel                        levelModel,
                                          List<NonConsumableLevelBoostType> boost,
                                          List<LevelController.AreaRect>    areas)
        {
            base.Initialize(levelModel, boost, areas);
            m_toolArr = new Sprite[m_toolsAtlas.spriteCount];
            m_toolsAtlas.GetSprites(m_toolArr);
            var aContr = ApplicationContainer.Instance.AudioController;
            var cntList = new List<string>();
            cntList.Add(MusicTrackList.ho_play_1.ToString());
            cntList.Add(MusicTrackList.ho_play_2.ToString());
            cntList.Add(MusicTrackList.ho_play_3.ToString());
            aContr.PlaySelectedRandomLevelMusic(cntList);
            // Divides the current screen aspect (width over height) by the base aspect, written as
            // BASE_SCREEN_HEIGHT * width over BASE_SCREEN_WIDTH * height.
            var screenRatio = ApplicationContainer.Instance.GlobalConst.BASE_SCREEN_HEIGHT *
                              Screen.width /
                              (ApplicationContainer.Instance.GlobalConst.BASE_SCREEN_WIDTH *
                               Screen.height);
            // The panel keeps a base scale of 0.65 that follows the aspect ratio on every axis,
            // while the back frame is stretched only horizontally.
            m_outsidersPanel.localScale = Vector3.one * 0.65f * screenRatio;
            m_backFrame.localScale = new Vector3(screenRatio, 1f, 1f);
            StartLevel();
        }
        
        protected override void InitEvents()
        {
            base.InitEvents();
        }

        protected override void UninitEvents()
        {
            // When the application container is already gone, the base unsubscription is skipped
            // rather than run without it.
            if (ApplicationContainer.Instance == null)
            {
                return;
            }
            
            base.UninitEvents();
        }

        protected override void StartLevel()
        {
            base.StartLevel();
            m_levelComplete = false;
            m_useAvatarReplacement = m_currentLevelModel.Type != "outsiderHard";
            m_mistakeCount = 0;
            // Must run before BuildLevelComplete, which may call PrepareForTutorial, and that
            // reads m_outsiderItems and the card stacks the builder sets up.
            m_builder.Build(m_currentLevelModel, m_outsiderSlots, m_toolArr, m_levelItemObj, ref m_outsiderItems, m_cardPrefab, m_cardsController);
            BuildLevelComplete();
            m_hitCount = 0;
            InitTimers();
        }

        private void StopTimers()
        {
            m_timer.Pause();
            m_timerCombo.Pause();
        }
        
        /// <summary>
        /// Tears the level down before rebuilding: timers pause, the outsider objects and all card
        /// stacks are destroyed, then the loading screen gets StartLevel so the builder starts from
        /// an empty set. Clearing the lock lets the rebuilt level accept taps.
        /// </summary>
        public override void OnRestart()
        {
            base.OnRestart();
            m_animationInProgress = false;

            StopTimers();
            DestroyOutsiders();
            m_cardsController.DestroyAllStacks();
            
            ApplicationContainer.Instance.EventHolder.OnDestroyItem();
            ApplicationContainer.Instance.EventHolder.OnLevelStart(m_currentLevelModel);
            ApplicationContainer.Instance.EventHolder.ShowLoadingScreen(StartLevel);

        }

        /// <summary>
        /// Only the level timer resumes. The combo timer stays paused until CalculateScore restarts
        /// it.
        /// </summary>
        protected override void OnResum()
        {
            m_timer.Resume();
        }

        private void DestroyOutsiders()
        {
            // Destroys the element objects but keeps the list, which is passed to the builder by
            // ref again on the next StartLevel.
            foreach (var o in m_outsiderItems)
                Destroy(o.gameObject);
        }

        public override void UnloadData()
        {
            // Hints are switched back on here because OnItemActive turns them off while a pick
            // animates.
            ApplicationContainer.Instance.EventHolder.SetHintActive(true);
            UninitEvents();
            base.UnloadData();
        }

        protected override void BuildLevelComplete()
        {
            base.BuildLevelComplete();
            ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);

            // The tutorial runs only while the game state lacks the key TUTORIAL_STEP_NUMBER +
            // 138. OnItemActive writes that key on the first correct tutorial pick, so it shows
            // once.
            if(!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 138))
            {
                PrepareForTutorial();
            }
        }

        protected override void OnLevelLoadingComplete()
        {
            // Input stays locked while the first card shifts from stack 0 to stack 1.
            // TutorialStep, run when that shift ends, releases the lock.
            m_animationInProgress = true;
            m_timer.Resume();

            m_cardsController.ShiftTopTop(0, 1, TutorialStep);
        }

        private void PrepareForTutorial()
        {
            // Runs before any card is dealt, so answers are checked against the top of stack 0,
            // the stack OnLevelLoadingComplete shifts from. If the first answer is not at the
            // largest local x, it swaps slot positions with the element that is; for example, an
            // answer at x -2 and the maximum at x 3 trade places. The exact float comparison works
            // because max is one of the compared values.
            m_tutorialActive = true;
            
            var firstAnsver = FindAnsvers(m_cardsController.GetTop(0))[0];
            float max = m_outsiderItems.Max(x => x.transform.parent.localPosition.x);
            if (firstAnsver.transform.parent.localPosition.x != max)
            {
                var fromMaxItem = m_outsiderItems.Find(x => x.transform.parent.localPosition.x == max);
                var tempPos = firstAnsver.transform.parent.localPosition;
                firstAnsver.transform.parent.localPosition = fromMaxItem.transform.parent.localPosition;
                fromMaxItem.transform.parent.localPosition = tempPos;
            }
        }

        private void TutorialStep()
        {
            // Always releases the input lock; the tutorial overlay is shown only on the tutorial
            // run.
            m_animationInProgress = false;
            if(m_tutorialActive)
            {
                var firstAnsver = FindAnsvers()[0];
                var data = new TutorialData();
                // Points the tutorial at the first three outsider elements and the first element
                // of the card on stack 1. The level timer stays paused until the correct pick
                // resumes it.
                data.objects = new GameObject[] {
                m_outsiderItems[0].transform.parent.gameObject,
                m_outsiderItems[1].transform.parent.gameObject,
                m_outsiderItems[2].transform.parent.gameObject,
                m_cardsController.GetTop(1).CardItems[0].gameObject};
                data.IsArrow    = false;
                data.Step       = 138;
                data.Z          = 220;
                data.NeedOkBtn  = false;
                data.Text = LocalizationManager.GetTranslation($"Tutorial/Tutorial_step_{138}");
                ApplicationContainer.Instance.EventHolder.OnShowTutorial(data);
                m_timer.Pause();
            }
        }

        protected override void OnItemActive(LevelItem item)
        {
            if (!m_levelComplete && !m_animationInProgress)
            {
                m_animationInProgress = true;
                ApplicationContainer.Instance.EventHolder.SetHintActive(false);
                // A pick is correct only when HaveUnickProperties holds against the card on top of
                // stack 1.
                if (!HaveUnickProperties(item, m_cardsController.GetTop(1)))
                {
                    if (m_tutorialActive)
                    {
                        // During the tutorial, a wrong pick only flashes the clashing elements and
                        // unlocks input; the card stays put.
                        HighliteMatch(item, 
                            () =>
                            {
                                m_animationInProgress = false;
                                ApplicationContainer.Instance.EventHolder.SetHintActive(true);
                            });
                    }
                    else
                    {
                        m_mistakeCount++;
                        // After DEFAULT_MISTAKE_COUNT consecutive wrong picks, help opens, the
                        // counter resets and the combo is dropped.
                        if (m_mistakeCount >=
                            ApplicationContainer.Instance.GlobalConst.DEFAULT_MISTAKE_COUNT)
                        {
                            ApplicationContainer.Instance.EventHolder.OnHelpButtonClick();
                            m_mistakeCount = 0;
                            DropCombo();
                        }

                        HighliteMatch(item, () =>
                        {
                            // While stack 0 still has cards, the slots are shuffled and
                            // ShiftTopBottom(1, 0) runs, with NextCard as its finish callback to
                            // deal from stack 0 and release the lock. With stack 0 empty, only the
                            // lock and hints are released.
                            if (m_cardsController.GetCount(0) > 0)
                            {
                                ShuffleOutsiders();
                                m_cardsController.ShiftTopBottom(1, 0, NextCard, -1);
                            }
                            else
                            {
                                m_animationInProgress = false;
                                ApplicationContainer.Instance.EventHolder.SetHintActive(true);
                            }
                        });
                    }
                }
                else
                {
                    m_mistakeCount = 0;
                    if(m_tutorialActive)
                    {
                        ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 138, 1);
                        ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                        m_tutorialActive = false;
                        // After the tutorial pick the counter starts at 2 instead of 0, so fewer
                        // further wrong picks bring up help.
                        m_mistakeCount = 2;
                        m_timer.Resume();
                    }
                    // HitItem only starts animations and counts the hit when the flying copy
                    // lands, while NextCard and CalculateScore run at once.
                    ApplicationContainer.Instance.AudioController.PlaySound("ho/pair_find_1");
                    HitItem(item);
                    NextCard();
                    CalculateScore();
                }
            }
        }

        private void NextCard()
        {
            // The lock is released only in the shift callback. When stack 0 is empty nothing
            // shifts, m_animationInProgress stays true, and taps after the last card are ignored.
            if (m_cardsController.GetCount(0) > 0)
            {
                m_cardsController.ShiftTopTop(0, 1, ()=> { m_animationInProgress = false;
                    ApplicationContainer.Instance.EventHolder.SetHintActive(true);
                });
            }
        }

        private void HitItem(LevelItem item)
        {
            // The parent is squashed to y scale 0 and moved to y 0 over 20% of
            // ITEM_HIGHLITE_DURATION, then restored over the other 80%. The avatar is swapped at
            // the flat point between the two phases.
            var returnScale    = item.transform.parent.localScale;
            var returnPosition = item.transform.parent.localPosition;
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(item.transform.parent, returnPosition,
                new Vector3(returnPosition.x, 0, returnPosition.z),
                ApplicationContainer.Instance.GlobalConst.ITEM_HIGHLITE_DURATION * 0.2f));
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusScale(item.transform.parent, returnScale,
                new Vector3(returnScale.x, 0, returnScale.z),
                ApplicationContainer.Instance.GlobalConst.ITEM_HIGHLITE_DURATION * 0.2f, () =>
                {
                    StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(item.transform.parent,
                        new Vector3(returnPosition.x, 0, returnPosition.z), returnPosition,
                        ApplicationContainer.Instance.GlobalConst.ITEM_HIGHLITE_DURATION * 0.8f));
                    StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusScale(item.transform.parent,
                        new Vector3(returnScale.x, 0, returnScale.z), returnScale,
                        ApplicationContainer.Instance.GlobalConst.ITEM_HIGHLITE_DURATION * 0.8f));
                    if(m_useAvatarReplacement)
                    {
                        m_builder.ReplaceAvatar(item);
                    }
                }));
            // A clone drawn at sorting order 115 shrinks to 20% of its scale over 1.4 s while it
            // flies to the match counter.
            var magicAnimation = Instantiate(item.gameObject, item.transform.position, Quaternion.identity, transform);
            magicAnimation.transform.localScale = item.transform.localScale;
            magicAnimation.GetComponent<SpriteRenderer>().sortingOrder = 115;
            var finishPosition = new Vector3(
                ApplicationContainer.Instance.UIController.MatchCounterPosition.x,
                ApplicationContainer.Instance.UIController.MatchCounterPosition.y, 100);
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusScale(magicAnimation.transform,
                magicAnimation.transform.localScale, magicAnimation.transform.localScale * 0.2f, 1.4f));
            // The Bezier control point lies 4 units from the clone's x toward the other side, with
            // y and z at 0. A clone at x 2.5 bends through -1.5, one at -3 through 1, and since
            // Mathf.Sign(0) is 1, x 0 bends through -4.
            StartCoroutine(
                ApplicationContainer.Instance.Utility.TransformAnimation.ExponentBezierMove(magicAnimation.transform,
                    magicAnimation.transform.localPosition,
                    new Vector3(magicAnimation.transform.localPosition.x + 4 *
                                -Mathf.Sign(magicAnimation.transform.localPosition.x), 0, 0), finishPosition, 1.4f,
                    () =>
                    {
                        // The hit count grows only on landing, so the level completes when a
                        // flight ends with m_hitCount equal to CardSpot.
                        m_hitCount++;
                        Destroy(magicAnimation);
                        ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);
                        if (m_currentLevelModel.CardSpot == m_hitCount)
                        {
                            OnComplete();
                        }
                    }));
        }

        protected void CalculateScore()
        {
            // OnAddScore gets m_baseScore before this match's points are added; the combo flag is
            // true once the factor exceeds 1.
            ApplicationContainer.Instance.EventHolder.OnAddScore(m_baseScore, m_comboScoreFactor > 1);

            // With the max combo boost, every match earns the full BASE_MATCH_SCORE *
            // (MAX_COMBO_FACTOR - 1) bonus and the factor is left unchanged.
            if (m_maxComboBoostEnabled)
            {
                m_baseScore += ApplicationContainer.Instance.GlobalConst.BASE_MATCH_SCORE;
                m_comboScore += ApplicationContainer.Instance.GlobalConst.BASE_MATCH_SCORE *
                                (ApplicationContainer.Instance.GlobalConst.MAX_COMBO_FACTOR - 1);
            }
            else
            {
                m_baseScore += ApplicationContainer.Instance.GlobalConst.BASE_MATCH_SCORE;
                // Otherwise the bonus grows with the streak. At factor 1 there is no bonus and the
                // factor becomes 2; the next match adds BASE_MATCH_SCORE * 1 and makes it 3, up to
                // MAX_COMBO_FACTOR.
                if (m_comboScoreFactor > 1)
                {
                    m_comboScore += ApplicationContainer.Instance.GlobalConst.BASE_MATCH_SCORE *
                                    (m_comboScoreFactor - 1);
                }

                if (m_comboScoreFactor < ApplicationContainer.Instance.GlobalConst.MAX_COMBO_FACTOR)
                    m_comboScoreFactor++;
            }
            m_timerCombo.Restart(ApplicationContainer.Instance.GlobalConst.DEFAULT_COMBO_DELAY);
           
            // Passes 0.2 per combo step for the current and previous factor, so factor 3 sends 0.4
            // and 0.2.
            ApplicationContainer.Instance.EventHolder.RefreshComboCounter(0.2f * (m_comboScoreFactor - 1),  0.2f * (m_comboScoreFactor- 2), ApplicationContainer.Instance.GlobalConst.DEFAULT_COMBO_DELAY);
        }

        public override void OnComplete()
        {
            // Setting this first stops OnItemActive from accepting taps while base completion
            // runs.
            m_levelComplete = true;
            // Only these three level types record a first-complete flag; any other type writes
            // none.
            if (m_currentLevelModel.Type == "outsiderEasy")
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState("outsiderEasyFirstComplete", 1);
            }
            else if (m_currentLevelModel.Type == "outsider")
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState("outsiderFirstComplete", 1);
            }
            else if (m_currentLevelModel.Type == "outsiderHard")
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState("outsiderHardFirstComplete", 1);
            }
            base.OnComplete();
        }

        protected override void LoseLevel(bool loseByBot)
        {
            // Pausing and unsubscribing ChangeLevelTime keeps the stopped timer from reporting
            // further time changes.
            if (m_timer != null)
            {
                m_timer.Pause();
                m_timer.OnChangeTimEvent -= ChangeLevelTime;
            }
            base.LoseLevel(loseByBot);
        }

        /// <summary>
        /// True only when no card element shares the item's sprite and none shares its color,
        /// compared with Equals. A match on either property makes the pick wrong.
        /// </summary>
        private bool HaveUnickProperties(LevelItem item, Card card)
        {
            bool propOne = card.CardItems.FindAll((x) =>
            {
                return (x as Outsider_Element).Sprite == (item as Outsider_Element).Sprite;
            }).Count == 0;

            bool propTwo = card.CardItems.FindAll((x) =>
            {
                return (x as Outsider_Element).Color.Equals((item as Outsider_Element).Color);
            }).Count == 0;

            return propOne && propTwo;
        }

        private void HighliteMatch(LevelItem ansver, Action onFinish)
        {
            // Pulses the picked element, which carries onFinish, and, with no callback, every card
            // element that clashes with it.
            var matchList = FindPropertyMatch(ansver);
            ItemHiglite(ansver.gameObject.transform, 1f, onFinish);
            foreach (var i in matchList)
                ItemHiglite(i.gameObject.transform, 1f, null);
        }

        List<LevelItem> FindPropertyMatch(LevelItem item)
        {
            // Collects elements sharing the sprite, then those sharing the color, so an element
            // matching both appears twice and is pulsed twice at once.
            var result = m_cardsController.GetTop(1).CardItems.FindAll((x) =>
            {
                return (x as Outsider_Element).Sprite == (item as Outsider_Element).Sprite;
            });
            result.AddRange(m_cardsController.GetTop(1).CardItems.FindAll((x) =>
            {
                return (x as Outsider_Element).Color.Equals((item as Outsider_Element).Color);
            }));
            return result;
        }

        private void ShuffleOutsiders()
        {
            // Starts at a random slot and steps by Random.Range(1, Count - 1), which is 1 to Count
            // - 2. Each visited slot moves to the position of the next visited slot. With 3 slots
            // the step is always 1: starting at 2, slot 2 goes to slot 0's place, 0 to 1's, and 1
            // to 2's.
            var indOne = UnityEngine.Random.Range(0, m_outsiderItems.Count);
            var indTwo = 0;
            var step = UnityEngine.Random.Range(1, m_outsiderItems.Count - 1);
            for (int i = 0; i < m_outsiderItems.Count; i++)
            {
                indTwo = (indOne + step) % m_outsiderItems.Count;
                SinusMoveTo(m_outsiderSlots[indOne].transform,
                    m_outsiderSlots[indTwo].transform.localPosition);
                indOne = indTwo;
            }
        }
        
        private List<Outsider_Element> FindAnsvers(Card card)
        {
            // Every outsider element that shares neither sprite nor color with the card. OnHint
            // returns all of them, and the tutorial uses the first.
            var result = new List<Outsider_Element>();
            for (int i = 0; i < m_outsiderItems.Count; i++)
            {
                if (HaveUnickProperties(m_outsiderItems[i], card))
                {
                    result.Add(m_outsiderItems[i]);
                }
            }

            return result;
        }
        
        private List<Outsider_Element> FindAnsvers()
        {
            // Checks against the card currently on top of stack 1.
            return FindAnsvers(m_cardsController.GetTop(1));
        }

        protected override List<Transform> OnHint()
        {
            var result = new List<Transform>();
            var ansvers = FindAnsvers();
            foreach(var ansver in ansvers)
            {
                result.Add(ansver.transform);
            }

            return result;
        }

        #region Tween

        /// <summary>
        /// Moves from the transform's current local position; the duration defaults to 1 s.
        /// </summary>
        public void SinusMoveTo(Transform transform, Vector3 destination, float duration = 1f, Action onFinish = null)
        {
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(transform,
                transform.localPosition, destination, duration, onFinish));
        }

        /// <summary>
        /// Chains five scale phases, each 20% of duration: normal, 0.6, 1.2, 0.6, 1.2, normal, then
        /// onFinish, so a duration of 1 gives 0.2 s per phase. The normal scale is read at call
        /// time, so the object ends at whatever scale it had then.
        /// </summary>
        public void ItemHiglite(Transform objTransform, float duration, Action onFinish)
        {
            var scaleNormal = objTransform.localScale;
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusScale(objTransform,
                scaleNormal,
                scaleNormal * 0.6f, duration * 0.2f, () =>
                {
                    StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusScale(objTransform,
                        scaleNormal * 0.6f,
                        scaleNormal * 1.2f, duration * 0.2f,
                        () =>
                        {
                            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusScale(
                                objTransform,
                                scaleNormal * 1.2f,
                                scaleNormal * 0.6f, duration * 0.2f, () =>
                                {
                                    StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation
                                        .SinusScale(objTransform,
                                            scaleNormal * 0.6f,
                                            scaleNormal * 1.2f, duration * 0.2f, () =>
                                            {
                                                StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation
                                                    .SinusScale(objTransform,
                                                        scaleNormal * 1.2f,
                                                        scaleNormal, duration * 0.2f, onFinish));
                                            }));
                                }));
                        }));
                }));
        }

        #endregion
    }
}
