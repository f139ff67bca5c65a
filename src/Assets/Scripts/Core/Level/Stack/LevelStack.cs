/*
 * Runs a stack-style hidden-object level. Initialize loads sprite sets from atlases and StartLevel
 * has a StackBuilder lay out item stacks plus a list of objective groups. When the active items of
 * a group fully match, OnItemActive flies them off, slides the rest of their stack down and queues
 * hit, score and completion updates through a callback. Fog levels add a dark overlay with a light
 * that follows the cursor; its radius grows with the combo and resets on a mismatch, and activated
 * items get a shine that is removed again on deactivation.
 */
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using System;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Core.Level.Stack
{
    internal class LevelStack : LevelHOBase
    {
        /// <summary>
        /// Parent transform the builder places spawned items under.
        /// </summary>
        [SerializeField]
        private Transform m_toolParent;

        /// <summary>
        /// One atlas per item group; the first entry of the level's Groups picks which one supplies
        /// the simple-mode sprites.
        /// </summary>
        [SerializeField]
        private List<SpriteAtlas> m_toolsAtlas;

        [SerializeField]
        private SpriteAtlas m_halvesAtlas;

        [SerializeField]
        private SpriteAtlas m_colorAtlas;

        [SerializeField]
        private SpriteRenderer m_darkLayer;

        [SerializeField]
        private SpriteRenderer m_darkCircle;

        /// <summary>
        /// Light spot that CursorFollow moves toward the cursor while the dark is on and that
        /// ScaleDarkLight resizes.
        /// </summary>
        [SerializeField]
        private Transform m_darkLighter;

        /// <summary>
        /// Lerp factor applied once per frame; with the default of 1 the light lands right on the
        /// cursor each frame.
        /// </summary>
        [SerializeField]
        private float m_darkLighterFollowSpeed = 1f;

        [SerializeField]
        private GameObject m_shinePrefab;

        [SerializeField]
        private ConveyorBeltAnimator m_beltAnimator;

        private Sprite[] m_toolArr;

        private List<Sprite> m_toolHalvesList;

        private List<Sprite> m_toolColorList;

        /// <summary>
        /// Groups the builder reports as the initial objectives; after being copied into
        /// m_currentObjectives it is cleared.
        /// </summary>
        private List<HO_Element[]> m_instants;

        /// <summary>
        /// Groups of elements that must all be active together to match; a matched group is removed
        /// from this list at the moment it matches.
        /// </summary>
        private List<HO_Element[]> m_currentObjectives;

        /// <summary>
        /// One list per stack, ordered so that removing an element lets the ones after it slide
        /// down; the index also selects the belt to animate.
        /// </summary>
        private List<HO_Element>[] m_stacks;

        private StackBuilder m_builder;

        /// <summary>
        /// Alpha the dark layer and circle fade to and from.
        /// </summary>
        private readonly float m_darkDensity = 0.9375f;

        /// <summary>
        /// Fog light growth step, kept between 0 and 5 by CalculateScore and reset to 0 by
        /// StartLevel and ComboMissmatch.
        /// </summary>
        protected int m_darkFactor;

        private int m_playerScore;

        private bool m_levelComplete;

        private bool m_darkEnabled;

        /// <summary>
        /// Shine objects added to activated items in fog levels, keyed by the item's instance ID;
        /// the dictionary is created fresh by EnableDark.
        /// </summary>
        private Dictionary<int, GameObject> m_itemShineDictionary;

        internal override void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost, List<LevelController.AreaRect> areas)
        {
            base.Initialize(levelModel, boost, areas);
            // Clamps the group so an out-of-range value still picks an atlas, e.g. Groups[0] = 7
            // with 3 atlases gives index 2.
            int index = Mathf.Clamp(levelModel.Groups[0], 0, m_toolsAtlas.Count - 1);
            m_toolArr = new Sprite[m_toolsAtlas[index].spriteCount];
            m_toolsAtlas[index].GetSprites(m_toolArr);
            Sprite[] array = new Sprite[m_halvesAtlas.spriteCount];
            m_halvesAtlas.GetSprites(array);
            m_toolHalvesList = new List<Sprite>(array);
            // Name sorting gives the builder the halves sprites in a fixed order, since an atlas's
            // own order is not relied on.
            m_toolHalvesList.Sort(Singleton<ApplicationContainer>.Instance.Utility.SpriteByNameComparer);
            array = new Sprite[m_colorAtlas.spriteCount];
            m_colorAtlas.GetSprites(array);
            m_toolColorList = new List<Sprite>(array);
            m_toolColorList.Sort(Singleton<ApplicationContainer>.Instance.Utility.SpriteByNameComparer);
            AudioController audioController = Singleton<ApplicationContainer>.Instance.AudioController;
            List<string> trackSet = new List<string>
           {
               MusicTrackList.ho_play_1.ToString(),
               MusicTrackList.ho_play_2.ToString(),
               MusicTrackList.ho_play_3.ToString()
           };
            audioController.PlaySelectedRandomLevelMusic(trackSet);
            // State is set before StartLevel so the level is in progress as soon as items are
            // built.
            m_currentState = GameState.InProgress;
            StartLevel();
        }

        protected override void InitEvents()
        {
            base.InitEvents();
            // Deactivation is watched so fog levels can undo the depth offset and shine added in
            // OnItemActive.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemDeactivateEvent += new Action<LevelItem>(OnItemDeactivate);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent += new Action(OnComplete);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent += new Action(CheckComplete);
        }

        protected override void UninitEvents()
        {
            // Nothing to detach when the container no longer exists, and base.UninitEvents is then
            // skipped too.
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }
            base.UninitEvents();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemDeactivateEvent -= new Action<LevelItem>(OnItemDeactivate);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent -= new Action(OnComplete);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent -= new Action(CheckComplete);
        }

        protected override void StartLevel()
        {
            base.StartLevel();
            m_levelComplete = false;
            m_loseLevelLocked = false;
            m_hitCount = 0;
            m_builder = new StackBuilder();
            // A "stackHalves" type wins over IsColor; any other level uses the simple sprite set.
            if (m_currentLevelModel.Type == "stackHalves")
            {
                BuildHalvesItems();
            }
            else if (m_currentLevelModel.IsColor)
            {
                BuildColorItems();
            }
            else
            {
                BuildSimpleItems();
            }
            BuildLevelComplete();
            // Reports the reset hit count of 0 to the in-game panel.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);
            InitTimers();
            m_comboScoreFactor = 1;
            m_darkFactor = 0;
            if (m_currentLevelModel.IsFog)
            {
                // With the factor just reset to 0 this scales the light back to 1.
                ScaleDarkLight(m_darkFactor);
            }
        }

        private void BuildSimpleItems()
        {
            m_currentObjectives = new List<HO_Element[]>();
            // The builder fills both the initial objectives and the per-stack lists through the
            // out parameters.
            m_builder.BuildSimpleItems(m_currentLevelModel, m_toolArr, m_levelItemObj, m_toolParent, out m_instants, out m_stacks);
            m_currentObjectives.AddRange(m_instants);
            foreach (HO_Element[] hOElements in m_currentObjectives)
            {
                foreach (HO_Element element in hOElements)
                {
                    // Every element of a starting objective is unblocked so it can be clicked
                    // right away.
                    element.IsBlocked = false;
                }
            }
            m_instants.Clear();
        }

        private void BuildColorItems()
        {
            m_currentObjectives = new List<HO_Element[]>();
            // Same flow as BuildSimpleItems, only with the name-sorted color sprites.
            m_builder.BuildColorItems(m_currentLevelModel, m_toolColorList, m_levelItemObj, m_toolParent, out m_instants, out m_stacks);
            m_currentObjectives.AddRange(m_instants);
            foreach (HO_Element[] hOElements in m_currentObjectives)
            {
                foreach (HO_Element element in hOElements)
                {
                    element.IsBlocked = false;
                }
            }
            m_instants.Clear();
        }

        private void BuildHalvesItems()
        {
            m_currentObjectives = new List<HO_Element[]>();
            // Same flow as BuildSimpleItems, only with the name-sorted halves sprites.
            m_builder.BuildHalvesItems(m_currentLevelModel, m_toolHalvesList, m_levelItemObj, m_toolParent, out m_instants, out m_stacks);
            m_currentObjectives.AddRange(m_instants);
            foreach (HO_Element[] hOElements in m_currentObjectives)
            {
                foreach (HO_Element element in hOElements)
                {
                    element.IsBlocked = false;
                }
            }
            m_instants.Clear();
        }

        public override void OnRestart()
        {
            base.OnRestart();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelStart(m_currentLevelModel);
            if (m_currentLevelModel.IsFog)
            {
                // Dark is faded out here and turned back on by OnLevelLoadingComplete once the
                // rebuilt level has loaded.
                DisableDark();
            }
            m_currentState = GameState.InProgress;
            // StartLevel runs again behind the loading screen and rebuilds items, counters and the
            // fog light.
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowLoadingScreen(new Action(StartLevel));
        }

        protected override void OnLevelLoadingComplete()
        {
            if (m_currentLevelModel.IsFog)
            {
                EnableDark();
            }
            m_timer.Resume();
            // Hint help appears only on the first entry into a level of this type.
            ShowHintHelp(m_currentLevelModel.Type);
        }

        protected override void OnItemActive(LevelItem item)
        {
            base.OnItemActive(item);
            // Ignored once time has run out and for items that are not HO_Element; CountClick
            // still runs for them.
            if (!m_isTimeOver && item as HO_Element)
            {
                // Groups are matched by the KeyPair of their first element, and only the first
                // such group counts.
                HO_Element[] hOElements = m_currentObjectives.Find((HO_Element[] x) => x != null && x[0].KeyPair == (item as HO_Element).KeyPair);
                if (hOElements != null)
                {
                    int index = m_currentObjectives.IndexOf(hOElements);
                    // A match needs every element active with the same bot flag as the item just
                    // clicked, so player and bot picks never complete a group together.
                    if (AllIsActive(hOElements, item.IsActiveByBot))
                    {
                        // Locks losing while the matched items are still flying.
                        m_loseLevelLocked = true;
                        GetItemFlyParams(index, out Vector3 position, out Vector3 scale);
                        // Called before MatchItem because it removes the group from
                        // m_currentObjectives right now; the returned callback runs later.
                        Action recalculateCallback = AfterMatchRecalculate(index, item.IsActiveByBot);
                        // Only the first element carries the callback, so hit count, score and
                        // completion update once per group.
                        hOElements[0].MatchItem(position, scale, recalculateCallback, true);
                        ShiftStack(hOElements[0]);
                        for (int index2 = 1; index2 < hOElements.Length; index2++)
                        {
                            hOElements[index2].MatchItem(position, scale, null, true);
                            ShiftStack(hOElements[index2]);
                        }
                        Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                        // A finished match skips the fog shine and CountClick.
                        return;
                    }
                }
                if (m_currentLevelModel.IsFog)
                {
                    // Fog levels only: the item is moved 150 units toward the camera and gets a
                    // shine, both undone by OnItemDeactivate.
                    item.transform.localPosition += Vector3.back * 150f;
                    GameObject shine = Instantiate(m_shinePrefab, item.gameObject.transform);
                    // Add throws on a repeated ID, so each activation has to be followed by a
                    // deactivation before the same item is activated again.
                    m_itemShineDictionary.Add(item.GetInstanceID(), shine);
                }
            }
            CountClick(item);
        }

        /// <summary>
        /// Looks only in the first stack holding the item; if no stack holds it nothing moves.
        /// </summary>
        private void ShiftStack(HO_Element item)
        {
            for (int index = 0; index < m_stacks.Length; index++)
            {
                if (m_stacks[index].Contains(item))
                {
                    int itemIndex = m_stacks[index].IndexOf(item);
                    m_stacks[index].Remove(item);
                    for (int index2 = itemIndex; index2 < m_stacks[index].Count; index2++)
                    {
                        // Every element after the removed one slides 2 units down over 0.3 s,
                        // closing the gap.
                        StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusMove(m_stacks[index][index2].transform, m_stacks[index][index2].transform.localPosition, m_stacks[index][index2].transform.localPosition + Vector3.down * 2f, 0.3f));
                    }
                    // The belt moves for the same 0.3 s as the items.
                    m_beltAnimator.MoveBelt(index, 0.3f);
                    break;
                }
            }
        }

        private void OnItemDeactivate(LevelItem item)
        {
            // Only items that got a shine in OnItemActive are restored.
            if (!m_isTimeOver && item as HO_Element && m_currentLevelModel.IsFog && m_itemShineDictionary.ContainsKey(item.GetInstanceID()))
            {
                item.transform.localPosition += Vector3.forward * 150f;
                Destroy(m_itemShineDictionary[item.GetInstanceID()]);
                m_itemShineDictionary.Remove(item.GetInstanceID());
            }
        }

        /// <summary>
        /// True only if every element is active and its bot flag equals activeByBot; an empty group
        /// yields true.
        /// </summary>
        private bool AllIsActive(HO_Element[] pair, bool activeByBot)
        {
            foreach (HO_Element hOElement in pair)
            {
                if (!hOElement.IsActive || hOElement.IsActiveByBot != activeByBot)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when every element is enabled in the hierarchy and not yet active.
        /// </summary>
        private bool AllIsAvailableForBot(HO_Element[] pair)
        {
            foreach (HO_Element hOElement in pair)
            {
                if (!hOElement.isActiveAndEnabled || hOElement.IsActive)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when every element is enabled, not taken by the bot and marked as available to the
        /// player.
        /// </summary>
        private bool AllIsAvailableForPlayer(HO_Element[] pair)
        {
            foreach (HO_Element hOElement in pair)
            {
                if (!hOElement.isActiveAndEnabled || hOElement.IsActiveByBot || !hOElement.IsAvailableForPlayer)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only if every element sits at local y of 3 or below, e.g. an element at y = 4 keeps
        /// its group from being hinted.
        /// </summary>
        private bool PairOnField(HO_Element[] pair)
        {
            foreach (HO_Element hOElement in pair)
            {
                if (hOElement.transform.localPosition.y > 3f)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True as soon as any element is active with the given bot flag.
        /// </summary>
        private bool OneOfIsActive(HO_Element[] pair, bool activeByBot)
        {
            foreach (HO_Element hOElement in pair)
            {
                if (hOElement.IsActive && hOElement.IsActiveByBot == activeByBot)
                {
                    return true;
                }
            }
            return false;
        }

        private void EnableDark()
        {
            // A new dictionary each time, so shines from an earlier run are not looked up.
            m_itemShineDictionary = new Dictionary<int, GameObject>();
            m_darkEnabled = true;
            m_darkLayer.transform.parent.gameObject.SetActive(true);
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkLayer, Vector4.zero, new Vector4(0f, 0f, 0f, m_darkDensity), 0.4f));
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkCircle, Vector4.zero, new Vector4(0f, 0f, 0f, m_darkDensity), 0.4f));
            // The follow loop runs until DisableDark clears m_darkEnabled.
            StartCoroutine(CursorFollow());
        }

        private void DisableDark()
        {
            m_darkEnabled = false;
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkLayer, new Vector4(0f, 0f, 0f, m_darkDensity), Vector4.zero, 0.4f));
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkCircle, new Vector4(0f, 0f, 0f, m_darkDensity), Vector4.zero, 0.4f, delegate
            {
                // The overlay's parent is hidden only after the 0.4 s fade-out ends.
                m_darkLayer.transform.parent.gameObject.SetActive(false);
            }));
            StopCoroutine(CursorFollow());
        }

        private void ScaleDarkLight(float factor)
        {
            // Factor 0 gives scale 1 and the maximum factor 5 gives scale 2, eased over 0.2 s.
            Vector3 endScale = Vector3.one * (1f + factor / 5f);
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusScale(m_darkLighter, m_darkLighter.transform.localScale, endScale, 0.2f));
        }

        private void GetItemFlyParams(int index, out Vector3 position, out Vector3 scale)
        {
            // Matched items fly to x 0, 3 units below the bottom of the screen; the Vector2
            // becomes a Vector3 with z 0.
            position = new Vector2(0f, Singleton<ApplicationContainer>.Instance.ScrenMinPoint.y - 3f);
            scale = Vector3.one;
        }

        private Action AfterMatchRecalculate(int index, bool isBot)
        {
            // Removing the group at once keeps it out of later matches and hints while its items
            // are still flying.
            m_currentObjectives.RemoveAt(index);
            Action callback = null;
            callback += delegate
            {
                HitcountIncreace();
            };
            callback += delegate
            {
                CalculateScore();
            };
            callback += delegate
            {
                CheckComplete();
            };
            return callback;
        }

        /// <summary>
        /// Returns the transforms of the first group that the player can take and that lies fully
        /// on the field, or an empty list if there is none.
        /// </summary>
        protected override List<Transform> OnHint()
        {
            List<Transform> hintElements = new List<Transform>();
            for (int index = 0; index < m_currentObjectives.Count; index++)
            {
                if (m_currentObjectives[index] != null && AllIsAvailableForPlayer(m_currentObjectives[index]) && PairOnField(m_currentObjectives[index]))
                {
                    HO_Element[] pair = m_currentObjectives[index];
                    foreach (LevelItem hOElement in pair)
                    {
                        hintElements.Add(hOElement.transform);
                    }
                    // Only one group is hinted.
                    break;
                }
            }
            return hintElements;
        }

        private void ShowHintHelp(string type)
        {
            string viewModeModifier = string.Empty;
            string cornerModifier = string.Empty;
            string levelPartModifier = string.Empty;
            // The key is FIRST_LEVEL_ENTER plus the type; the three modifiers are empty, so the
            // help shows once per level type.
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + viewModeModifier + cornerModifier + levelPartModifier))
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + viewModeModifier + cornerModifier + levelPartModifier, 1);
                ShowHintCircleWithoutAnim();
            }
        }

        public override void OnComplete()
        {
            if (m_currentLevelModel.IsFog)
            {
                DisableDark();
            }
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            base.OnComplete();
        }

        private void LoseLevelBot()
        {
            // The level is lost with the bot as the cause.
            LoseLevel(loseByBot: true);
        }

        protected override void OnResum()
        {
            // Only the timer is resumed.
            m_timer.Resume();
        }

        private void HitcountIncreace()
        {
            m_hitCount++;
        }

        protected void CalculateScore()
        {
            // Passes false to the base scoring, then grows the fog light by one step for each
            // match up to 5.
            base.CalculateScore(false);
            if (m_currentLevelModel.IsFog && m_darkFactor < 5)
            {
                m_darkFactor++;
                ScaleDarkLight(m_darkFactor);
            }
        }

        protected override void ComboMissmatch()
        {
            base.ComboMissmatch();
            // A mismatch resets the fog light to its smallest size, scale 1.
            m_darkFactor = 0;
            if (m_currentLevelModel.IsFog)
            {
                ScaleDarkLight(m_darkFactor);
            }
        }

        public override void UnloadData()
        {
            // Items are destroyed and the cursor restored before the handlers are detached and the
            // base unloads.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            UninitEvents();
            base.UnloadData();
        }

        private IEnumerator CursorFollow()
        {
            do
            {
                // Follows the cursor in x and y; z is held at 200.
                m_darkLighter.position = Vector3.Lerp(m_darkLighter.position, new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 200f), m_darkLighterFollowSpeed);
                yield return null;
            } while (m_darkEnabled);
        }
    }
}
