/*
 * Base level controller that ties a loaded level to the profile and to global events. Initialize
 * stores the level model and boosts, loads the erase count, raises level-start and counter events,
 * sets the play-area bounds and subscribes handlers; UnloadData unsubscribes them. Win commands
 * lead to OnComplete, which turns the saved score into stars and records rewards, score and
 * chapter progress. OnLoseComplete counts losses. The boost and hint methods read and change the
 * profile's consumable counts, with a free Hint on the tutorial level before any level is
 * completed.
 */
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Singleton<Assets.Scripts.System.Application.ApplicationContainer>;

namespace Assets.Scripts.Core.Level
{
    public class LevelBase : MonoBehaviour
    {
        public Vector2 MinPoint { get; private set; }
        public Vector2 MaxPoint { get; private set; }

        [Header("Level Base")]
        [SerializeField]
        protected GameObject m_levelItemObj;

        [SerializeField]
        protected SpriteRenderer m_backroundObject;

        [SerializeField]
        protected Sprite[] m_bgImages;

        /// <summary>
        /// Erase uses left in this level, copied from the profile. AddHint raises only this copy,
        /// and OnRestart reloads it from the profile.
        /// </summary>
        protected int m_cristalCount;
        protected int m_eraseCount;
        /// <summary>
        /// Bonus score accumulated by score-carrying win commands.
        /// </summary>
        protected float m_score;
        protected LevelModel m_currentLevelModel;
        /// <summary>
        /// Results of the current run: OnComplete reads its star count and crystals and writes its
        /// score and chapter fields.
        /// </summary>
        protected LevelData m_levelData = new LevelData();
        protected EventLevelResult levelResultEvent;

        int m_hardLevelCrystalReward => Instance.GlobalConst.HARD_LEVEL_CRYSTAL_REWARD;
        int m_veryHardCrystalReward => Instance.GlobalConst.VERY_HARD_LEVEL_CRYSTAL_REWARD;

        int m_loseLevelCounter = 0;

        protected enum GameState
        {
            Lose = -1,
            InProgress,
            Win
        }

        protected GameState m_currentState = GameState.InProgress;
        protected List<NonConsumableLevelBoostType> m_nonConsumableLevelBoosts;

        internal virtual void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost)
        {
            // A null boost list becomes an empty one, so the field is never null after Initialize.
            if (boost != null)
            {
                m_nonConsumableLevelBoosts = boost;
            }
            else
            {
                m_nonConsumableLevelBoosts = new List<NonConsumableLevelBoostType>();
            }

            m_eraseCount = Instance.DataBaseHolder.Profiles.CurrentProfile.EraseCount;
            m_currentLevelModel = levelModel;
            Instance.EventHolder.OnLevelStart(levelModel);
            Instance.EventHolder.OnInventoryCounterChanged();
            Instance.EventHolder.OnChangeEraseCount(m_eraseCount);
            InitEvents();

            // Silhouette, word and painting levels lift the bottom of the play area by 2 units;
            // all other levels use the full screen bounds.
            if (m_currentLevelModel.Siluet > 0 || m_currentLevelModel.Word > 0 || levelModel.Type == "painting" || levelModel.Type == "paintingTripples")
            {
                MinPoint = Instance.ScrenMinPoint + new Vector2(0, 2);
            }
            else
            {
                MinPoint = Instance.ScrenMinPoint;
            }
            MaxPoint = Instance.ScrenMaxPoint;
            Instance.DataBaseHolder.LevelDataController.IncreasePlaysCount();

            // Clears the energy-popup flag at every level start.
            Instance.DataBaseHolder.GameState.RemoveState(Instance.GlobalConst.ENERGY_POPUP_TRIGGERED);
        }

        protected virtual void InitEvents()
        {
            Instance.EventHolder.OnWinLevelCommandEvent += OnComplete;
            Instance.EventHolder.OnWinLevelWithScoreCommandEvent += OnCompleteWithScore;
            Instance.EventHolder.OnAddHintEvent += AddHint;
            Instance.EventHolder.OnHelpButtonClickEvent += OnHelp;
            Instance.EventHolder.OnRestoreHintByADSEvent += RestoreHintByADS;
        }

        protected virtual void UninitEvents()
        {
            if (Instance == null)
            {
                return;
            }

            Instance.EventHolder.OnWinLevelCommandEvent -= OnComplete;
            Instance.EventHolder.OnWinLevelWithScoreCommandEvent -= OnCompleteWithScore;
            Instance.EventHolder.OnAddHintEvent -= AddHint;
            Instance.EventHolder.OnHelpButtonClickEvent -= OnHelp;
            Instance.EventHolder.OnRestoreHintByADSEvent -= RestoreHintByADS;
        }

        void OnCompleteWithScore(int score)
        {
            m_score += score;
            OnComplete();
        }

        public virtual void OnComplete()
        {
            // Score is the value saved by earlier completions of this level; zero or less means
            // this is the first win.
            float Score = Instance.DataBaseHolder.LevelDataController.GetScore(m_currentLevelModel.LevelNumber);
            int m_levelScore = Instance.DataBaseHolder.LevelDataController.GetStarCount();
            if (Score > 0)
            {
                var cur_lvl_total_score = m_currentLevelModel.TotalScore;
                // For bonus levels the saved score carries the sub-level index in its tenths
                // digit, written near the end of this method, so that sub-level's total is used.
                // E.g. 150.3 gives 0.3·10 = 3, which selects the sub-level with index 3;
                // RoundToInt absorbs float error such as 2.9999.
                if (m_currentLevelModel.IndexBonuseLevel > 0)
                {
                    var subLevels = Instance.DataBaseHolder.LevelDataController.GetLevelModel(m_currentLevelModel.LevelNumber).GetSubLevels();
                    // FloorToInt drops the fraction, so the remainder keeps the tenths digit.
                    var tempIndex = Score - Mathf.FloorToInt(Score);
                    tempIndex *= 10;
                    cur_lvl_total_score = subLevels.Find(el => el.IndexBonuseLevel == Mathf.RoundToInt(tempIndex)).TotalScore;
                }

                // Stars the earlier score earned: above the three-star fraction of the total gives
                // 3, above the two-star fraction gives 2, otherwise 1.
                var currentStar = cur_lvl_total_score * Instance.GlobalConst.NEEDE_SCORE_FOR_THREE_STAR < Score ? 3
                    : cur_lvl_total_score * Instance.GlobalConst.NEEDE_SCORE_FOR_TWO_STAR < Score ? 2 : 1;

                // Only the improvement is added to the global star total, so a replay never lowers
                // it or counts stars twice; e.g. 1 earlier star and 3 now adds 2.
                if (m_levelData.StarCount > currentStar)
                {
                    currentStar = m_levelData.StarCount - currentStar;
                    Instance.DataBaseHolder.LevelDataController.SetStarCount(m_levelScore + currentStar);
                }
            }
            else
                Instance.DataBaseHolder.LevelDataController.SetStarCount(m_levelScore + m_levelData.StarCount);

            // The profile receives crystals plus the difficulty bonus, and the score before the
            // sub-level index is folded in.
            int rewardValue = ApplyDifficultyReward(m_currentLevelModel);

            Instance.EventHolder.OnSaveProfileLevelResult(m_levelData.CristalFound + rewardValue, m_eraseCount, m_levelData.Score);
            // Encodes the bonus sub-level index as tenths, e.g. index 3 adds 0.3; this is what the
            // decoding above reads back on the next completion.
            m_levelData.Score += (m_currentLevelModel.IndexBonuseLevel / 10f);
            Instance.DataBaseHolder.LevelDataController.SetScore(m_currentLevelModel.LevelNumber, (float)m_levelData.Score);

            // A win resets the level's lose counter.
            Instance.DataBaseHolder.LevelDataController.SetLoseCount(m_currentLevelModel.LevelNumber, 0);

            // Chapter-ending levels set a one-time flag keyed by their position in the list.
            if (Instance.GlobalConst.LEVEL_CHAPTER_NUMBERS_FOR_HISTORY_SCREEN.Contains(m_currentLevelModel.LevelNumber))
            {
                int index = Instance.GlobalConst.LEVEL_CHAPTER_NUMBERS_FOR_HISTORY_SCREEN.FindIndex(it => it == m_currentLevelModel.LevelNumber);
                if (!Instance.DataBaseHolder.GameState.HasKey(Instance.GlobalConst.CHAPTER_END + index.ToString()))
                {
                    Instance.DataBaseHolder.GameState.SetState(Instance.GlobalConst.CHAPTER_END + index.ToString(), 1);
                }
            }

            if (Instance.GlobalConst.LEVEL_CHAPTER_NUMBERS_FOR_HISTORY_SCREEN.Contains(m_currentLevelModel.LevelNumber))
            {
                m_levelData.isFinalChapter = true;

                SeasonProgressState state = Instance.DataBaseHolder.GameState.CurrentSeason();
                int currChapter = (int)state.CurrentChapter;
                // Integer division maps the level to a chapter, e.g. with 20 levels per chapter
                // level 40 gives 2. The season advances only when that matches its current
                // chapter, so replaying an older chapter end does not advance it.
                int equalChapter = m_currentLevelModel.LevelNumber / Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER;

                if (currChapter == equalChapter)
                {
                    state.CurrentChapter.Set(currChapter+1);
                }

                // The same list position used in the flag key above.
                m_levelData.ChapterNumber = Instance.GlobalConst.LEVEL_CHAPTER_NUMBERS_FOR_HISTORY_SCREEN.FindIndex(it => it == m_currentLevelModel.LevelNumber);
            }
            else
            {
                m_levelData.isFinalChapter = false;
            }
        }

        int ApplyDifficultyReward(LevelModel currentModel)
        {
            // Easy, and any difficulty not listed, gives no bonus.
            int value = 0;
            switch (currentModel.CurrentLevelDifficulty)
            {
                case Assets.Scripts.System.Application.LevelDifficulty.Easy:
                    value = 0;
                    break;
                case Assets.Scripts.System.Application.LevelDifficulty.Hard:
                    value = m_hardLevelCrystalReward;
                    break;
                case Assets.Scripts.System.Application.LevelDifficulty.VeryHard:
                    value = m_veryHardCrystalReward;
                    break;
            }

            return value;
        }

        public virtual void OnLoseComplete()
        {
            // Analytics fire only when a result event was set.
            if (levelResultEvent != null)
                GameAnalytics.Fire(levelResultEvent);

            int LoseCounter = Instance.DataBaseHolder.LevelDataController.GetLoseCount(m_currentLevelModel.LevelNumber);
            // The pre-increment stores the raised count.
            Instance.DataBaseHolder.LevelDataController.SetLoseCount(m_currentLevelModel.LevelNumber, ++LoseCounter);
        }

        public bool HaveBoost(ConsumableLevelBoostType type)
        {
            // The tutorial-level lookup runs only for Hint, because && stops at the first false
            // operand.
            var hint = type == ConsumableLevelBoostType.Hint;
            var isTrging = hint && m_currentLevelModel.LevelNumber == Instance.GlobalConst.TUTOR_CBOOST_LEVEL[type];
            var isFirstssion = isTrging && Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() < 1;


            // On the tutorial level, before any level is completed, a Hint is available without
            // stock.
            if (hint && isTrging && isFirstssion)
            {
                return true;
            }

            return Instance.DataBaseHolder.Profiles.GetBoostCount(type) >= 1;
        }

        public bool DebitBoost(ConsumableLevelBoostType type)
        {
            var hint = type == ConsumableLevelBoostType.Hint;
            var isTrging = hint && m_currentLevelModel.LevelNumber == Instance.GlobalConst.TUTOR_CBOOST_LEVEL[type];
            var isFirstssion = isTrging && Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() < 1;
            // The tutorial Hint is granted without touching the stored count.
            if (hint && isTrging && isFirstssion)
            {
                return true;
            }

            // The count is read again for the write, then the inventory UI is notified; false
            // means nothing was spent.
            if (Instance.DataBaseHolder.Profiles.GetBoostCount(type) >= 1)
            {
                Instance.DataBaseHolder.Profiles.SetBoostCount(type, Instance.DataBaseHolder.Profiles.GetBoostCount(type) - 1);
                Instance.EventHolder.OnInventoryCounterChanged();
                return true;
            }
            return false;
        }

        public bool CanUseErase()
        {
            // Only exactly zero blocks erasing.
            if (m_eraseCount == 0)
                return false;
            return true;
        }

        public virtual void OnScip()
        {

        }

        public virtual void OnRestart()
        {
            // Reloading from the profile discards erase uses added during the run.
            m_eraseCount = Instance.DataBaseHolder.Profiles.CurrentProfile.EraseCount;
            Instance.EventHolder.OnInventoryCounterChanged();
            Instance.EventHolder.OnChangeEraseCount(m_eraseCount);
        }

        public void OnHelp()
        {
            Instance.EventHolder.ShowLevelWindowHelp(m_currentLevelModel);
        }

        protected virtual List<Transform> OnHint()
        {
            return new List<Transform>();
        }

        protected Timer AddTimer()
        {
            return gameObject.AddComponent<Timer>();
        }

        protected void OnExitToMap()
        {
            // Exit, map load for the current map index, and level unload are raised in that order.
            Instance.EventHolder.OnExitToMap(false, -1, true);
            Instance.EventHolder.OnLoadMap(Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex(), false);
            Instance.EventHolder.OnUnloadLevel();
        }

        public virtual void UnloadData()
        {
            UninitEvents();
        }

        void RestoreHintByADS()
        {
            AddHint(Instance.GlobalConst.RESTORE_BY_ADS_HINTCOUNT);
        }

        /// <summary>
        /// Adds value to the stored LineHint, Hint and FreezeTime counts; the erase bonus goes only
        /// to this level's m_eraseCount.
        /// </summary>
        void AddHint(int value)
        {
            Instance.DataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.LineHint, Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.LineHint) + value);
            Instance.DataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.Hint, Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.Hint) + value);
            Instance.DataBaseHolder.Profiles.SetBoostCount(ConsumableLevelBoostType.FreezeTime, Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.FreezeTime) + value);

            m_eraseCount += value;
            Instance.EventHolder.OnInventoryCounterChanged();
            Instance.EventHolder.OnChangeEraseCount(m_eraseCount);
        }

        public virtual void InitializeBackground()
        {
            // Match-three levels return at once; the base method does nothing else.
            if (m_currentLevelModel.Type == "matchthree") return;
        }
    }
}
