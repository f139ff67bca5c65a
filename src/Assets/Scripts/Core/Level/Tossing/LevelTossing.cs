/*
 * Sets up and runs one tossing level. StartLevel asks a TossingBuilder for a stack of sprite pairs
 * per silhouette and a list of trash sprites, places the trash, then tosses the top pair of each
 * stack. OnItemActive checks each activation against the pairs on the field. A pair whose items
 * are all active flies to its silhouette, and the animation's callback counts the hit, scores,
 * tosses that stack's next pair and checks for completion. m_keyPair numbers every pair tossed
 * since StartLevel, and the same number links an item to its silhouette and sets its depth.
 */
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

namespace Assets.Scripts.Core.Level.Tossing
{
    /// <summary>
    /// Tossing level: each silhouette of the panel holds a stack of pairs. The top pair of every
    /// stack is tossed onto the field among the trash; matching it flies it to its silhouette and
    /// tosses the next pair of that stack. The level is won once PairCount pairs are matched.
    /// </summary>
    internal class LevelTossing : LevelHOBase
    {
        [SerializeField]
        private Transform m_toolParent;

        /// <summary>
        /// One atlas per tool group; the level model's first group picks the atlas, clamped to the
        /// list's range.
        /// </summary>
        [SerializeField]
        private List<SpriteAtlas> m_toolsAtlas;

        [SerializeField]
        private SpriteAtlas m_halvesAtlas;

        [SerializeField]
        private SpriteAtlas m_colorAtlas;

        /// <summary>
        /// Created again by every StartLevel; it also creates each pair tossed later in the level.
        /// </summary>
        private TossingBuilder m_builder;

        /// <summary>
        /// One stack per silhouette, each entry holding the sprites of one pair; TossNextPair pops
        /// them, and the first sprite is the one the panel shows.
        /// </summary>
        private Stack<Sprite[]>[] m_objectives;

        /// <summary>
        /// The pair of each silhouette that is on the field now; null once its stack is empty.
        /// </summary>
        private HO_Element[][] m_currentPairs;

        /// <summary>
        /// Trash items get KeyPair -1, which never equals a tossed pair's key because keys start at
        /// 0.
        /// </summary>
        private List<HO_Element> m_trashItems;

        /// <summary>
        /// The key the next tossed pair gets, reset to 0 on each start; it also offsets the depth
        /// of new pairs.
        /// </summary>
        private int m_keyPair;

        internal override void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost, List<LevelController.AreaRect> areas)
        {
            base.Initialize(levelModel, boost, areas);
            AudioController audioController = Singleton<ApplicationContainer>.Instance.AudioController;
            List<string> trackSet = new List<string>
            {
                MusicTrackList.ho_play_1.ToString(),
                MusicTrackList.ho_play_2.ToString(),
                MusicTrackList.ho_play_3.ToString()
            };
            audioController.PlaySelectedRandomLevelMusic(trackSet);
            m_currentState = GameState.InProgress;
            StartLevel();
        }

        protected override void StartLevel()
        {
            base.StartLevel();
            // These resets matter because a restart runs StartLevel again on the same component.
            m_loseLevelLocked = false;
            m_hitCount = 0;
            m_keyPair = 0;
            m_builder = new TossingBuilder();

            List<Sprite> trash;
            // The type name is tested first, so a halves level that is also flagged as colour
            // still uses the halves atlas.
            if (m_currentLevelModel.Type == "tossingHalves")
            {
                m_builder.GenerateHalvesObjective(m_currentLevelModel, GetSortedSprites(m_halvesAtlas), m_levelItemObj, m_toolParent, out m_objectives, out trash);
            }
            else if (m_currentLevelModel.IsColor)
            {
                m_builder.GenerateColorObjective(m_currentLevelModel, GetSortedSprites(m_colorAtlas), m_levelItemObj, m_toolParent, out m_objectives, out trash);
            }
            else
            {
                // With three atlases, a first group of 5 gives index 2, and a negative group gives
                // 0.
                int index = Mathf.Clamp(m_currentLevelModel.Groups[0], 0, m_toolsAtlas.Count - 1);
                Sprite[] toolArr = new Sprite[m_toolsAtlas[index].spriteCount];
                m_toolsAtlas[index].GetSprites(toolArr);
                m_builder.GenerateSimpleObjective(m_currentLevelModel, toolArr, m_levelItemObj, m_toolParent, out m_objectives, out trash);
            }

            m_trashItems = new List<HO_Element>();
            // Both limits apply: with 12 trash sprites and FakeCount 8, eight items are made, at
            // depths 0 to 7.
            for (int i = 0; i < trash.Count && i < m_currentLevelModel.FakeCount; i++)
            {
                HO_Element item = m_builder.CreateItem(trash[i], ElementType.Trash, Vector3.one, true, m_currentLevelModel.IsBlackWhite);
                item.KeyPair = -1;
                item.transform.localPosition = GetRandomPosition(i);
                m_trashItems.Add(item);
            }

            // This is allocated before the loop because TossNextPair writes each silhouette's
            // slot.
            m_currentPairs = new HO_Element[m_objectives.Length][];
            for (int i = 0; i < m_objectives.Length; i++)
            {
                TossNextPair(i);
            }

            BuildLevelComplete();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);
            InitTimers();
            m_comboScoreFactor = 1;
        }

        private List<Sprite> GetSortedSprites(SpriteAtlas atlas)
        {
            Sprite[] array = new Sprite[atlas.spriteCount];
            atlas.GetSprites(array);
            List<Sprite> sprites = new List<Sprite>(array);
            // Halves and colour variants are grouped by name, so the builder's groups stay together.
            sprites.Sort(Singleton<ApplicationContainer>.Instance.Utility.SpriteByNameComparer);
            return sprites;
        }

        /// <summary>
        /// Puts the next pair of the silhouette's stack on the field and shows it on the panel; an
        /// empty stack clears that silhouette.
        /// </summary>
        private void TossNextPair(int siluetIndex)
        {
            // An empty stack leaves its slot null and sends a null sprite, which clears that
            // silhouette on the panel.
            if (m_objectives[siluetIndex].Count == 0)
            {
                m_currentPairs[siluetIndex] = null;
                Singleton<ApplicationContainer>.Instance.EventHolder.ChangeSiluetPanel(null, siluetIndex);
                return;
            }

            Sprite[] pairSprites = m_objectives[siluetIndex].Pop();
            HO_Element[] pair = new HO_Element[pairSprites.Length];
            // Pairs get depths above all trash and all earlier pairs of the same size. For
            // example, with 8 trash items and two-sprite pairs, the third pair (key 2) starts at 8
            // + 2·2 = 12, so its items sit at z −2.4 and −2.6.
            int depth = m_trashItems.Count + m_keyPair * pairSprites.Length;
            for (int i = 0; i < pairSprites.Length; i++)
            {
                // On black-and-white levels only the first item of a pair gets the black-and-white
                // flag.
                pair[i] = m_builder.CreateItem(pairSprites[i], ElementType.HoElement, Vector3.one, true,
                    m_currentLevelModel.IsBlackWhite && i == 0);
                pair[i].KeyPair = m_keyPair;
                pair[i].IsBlocked = false;
                pair[i].transform.localPosition = GetRandomPosition(depth + i);
            }

            m_keyPair++;
            m_currentPairs[siluetIndex] = pair;
            Singleton<ApplicationContainer>.Instance.EventHolder.ChangeSiluetPanel(pairSprites[0], siluetIndex);
        }

        private Vector3 GetRandomPosition(int depthIndex)
        {
            Vector2 min = Singleton<ApplicationContainer>.Instance.ScrenMinPoint;
            float width = Singleton<ApplicationContainer>.Instance.Width;
            float height = Singleton<ApplicationContainer>.Instance.Height;
            // Items keep a margin of a tenth of the screen from every edge; each later item lies
            // one step nearer the camera.
            return new Vector3(UnityEngine.Random.Range(min.x + width * 0.1f, min.x + width * 0.9f),
                UnityEngine.Random.Range(min.y + height * 0.1f, min.y + height * 0.9f),
                depthIndex * -0.2f);
        }

        public override void OnRestart()
        {
            base.OnRestart();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelStart(m_currentLevelModel);
            m_currentState = GameState.InProgress;
            // StartLevel runs only after the loading screen, as its callback.
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowLoadingScreen(new Action(StartLevel));
        }

        protected override void OnLevelLoadingComplete()
        {
            m_timer.Resume();
        }

        protected override void OnItemActive(LevelItem item)
        {
            base.OnItemActive(item);
            // Trash items pass this test too, but their key −1 matches no current pair, so they
            // end in CountClick.
            if (!m_isTimeOver && item as HO_Element)
            {
                // This finds the silhouette whose pair on the field has the activated item's key;
                // it returns −1 for trash or for a pair already matched.
                int siluetIndex = Array.FindIndex(m_currentPairs, x => x != null && x[0].KeyPair == (item as HO_Element).KeyPair);
                // Every item of the pair must be active, and all of them by the same side (bot or
                // player) as the item just activated. Otherwise the activation falls through to
                // CountClick.
                if (siluetIndex >= 0 && AllIsActive(m_currentPairs[siluetIndex], item.IsActiveByBot))
                {
                    m_loseLevelLocked = true;
                    HO_Element[] pair = m_currentPairs[siluetIndex];
                    // The slot is cleared before the flight, so another activation of these items
                    // while they fly finds no silhouette.
                    m_currentPairs[siluetIndex] = null;

                    Transform target = Singleton<ApplicationContainer>.Instance.EventHolder.GetSiluetItemPositions(siluetIndex);
                    // With no silhouette transform, the pair flies to the world origin.
                    Vector2 position = target != null ? (Vector2)target.position : Vector2.zero;

                    // The steps run in this order: the hit is counted before scoring, and the next
                    // pair is tossed before CheckComplete. The callback goes only on the first
                    // item, so it runs once per pair.
                    Action callback = null;
                    callback += delegate { m_hitCount++; };
                    callback += delegate { CalculateScore(false); };
                    callback += delegate { TossNextPair(siluetIndex); };
                    callback += delegate { CheckComplete(); };

                    pair[0].MatchItem(position, Vector2.one, callback, true);
                    for (int i = 1; i < pair.Length; i++)
                    {
                        pair[i].MatchItem(position, Vector2.one, null, true);
                    }
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                    return;
                }
            }
            CountClick(item);
        }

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

        protected override List<Transform> OnHint()
        {
            List<Transform> hintElements = new List<Transform>();
            // The hint shows every item of the first silhouette that still has a pair on the
            // field; the list is empty when none does.
            foreach (HO_Element[] pair in m_currentPairs)
            {
                if (pair != null)
                {
                    foreach (HO_Element hOElement in pair)
                    {
                        hintElements.Add(hOElement.transform);
                    }
                    break;
                }
            }
            return hintElements;
        }

        protected override void OnResum()
        {
            m_timer.Resume();
        }

        public override void UnloadData()
        {
            // Items are destroyed and this level's handlers are removed before the base class
            // unloads its own data.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            UninitEvents();
            base.UnloadData();
        }
    }
}
