/*
 * Holds the settings of one level and derives mode flags from them. Most members are plain get/set
 * storage; the flags IsModeEasy, IsModeHard, IsTripple, IsCardSpot, HasBot, IsHardLevel and
 * CurrentLevelDifficulty are computed on every read from the type string and other properties, so
 * they follow any later change. The same class also describes sub-levels, which sit in m_subLevels
 * and are handed out as a copied list by GetSubLevels. Field initializers read
 * Singleton<ApplicationContainer>.Instance.GlobalConst, so that singleton must be ready before any
 * LevelModel is constructed.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.Level
{
    public class LevelModel
    {
        private string m_type = string.Empty;
        private string m_typeGP = string.Empty;
        /// <summary>
        /// Level class and train speed start at 1 rather than 0 until a loader sets them.
        /// </summary>
        private int m_levelClass = 1;
        private float m_speedTrain = 1f;
        private int m_indexBonuseLevel;

        /// <summary>
        /// Compared with exact, case-sensitive matching in CurrentLevelDifficulty, so "Hard" or
        /// "HARD" do not match.
        /// </summary>
        private const string EASY = "easy";
        private const string HARD = "hard";
        private const string VERY_HARD = "very_hard";

        public int LevelNumber { get; set; }
        public int TotalScore { get; set; }
        public string Difficulty { get; set; }

        public List<int> Groups { get; set; } = new List<int>();
        
        /// <summary>
        /// Any Difficulty that matches none of the three constants, including null or an empty
        /// string, falls to the default branch; for example "hard" gives Hard but "medium" gives
        /// Easy.
        /// </summary>
        public LevelDifficulty CurrentLevelDifficulty
        {
            get
            {
                switch (Difficulty)
                {
                    case EASY:
                        return LevelDifficulty.Easy;
                    case HARD:
                        return LevelDifficulty.Hard;
                    case VERY_HARD:
                        return LevelDifficulty.VeryHard;
                    default:
                        return LevelDifficulty.Easy;
                }
            }
        }

        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
        public string TypeGP
        {
            get { return m_typeGP; }
            set { m_typeGP = value; }
        }
        public int LevelClass
        {
            get { return m_levelClass; }
            set { m_levelClass = value; }
        }
        public int Time { get; set; }
        /// <summary>
        /// Returns the live list, so adding to it changes this model; GetSubLevels gives a separate
        /// list instead.
        /// </summary>
        public List<LevelModel> SubLevels { get { return m_subLevels; } }
        public int IndexBonuseLevel
        {
            get { return m_indexBonuseLevel; }
            set { m_indexBonuseLevel = value; }
        }

        public int PairCount { get; set; }

        public int SecondPairCount { get; set; }

        public int ThirdPairCount { get; set; }

        public int FakeCount { get; set; }

        public int CristalCount { get; set; }

        /// <summary>
        /// Starts as a MatchThreeMarckUpModel built with (0, 0), so reads need no null check unless
        /// a caller assigns null.
        /// </summary>
        private MatchThreeMarckUpModel m_modelForMatchTree = new MatchThreeMarckUpModel(0, 0);

        public MatchThreeMarckUpModel ModelForMatchTree
        {
            get { return m_modelForMatchTree; }
            set { m_modelForMatchTree = value; }
        }

        public bool IsDouble { get; set; }
        public bool IsBlackWhite { get; set; }
        public bool IsMoving { get; set; }
        public bool IsStaying { get; set; }
        public bool IsHeap { get; set; }
        public int CountOfLeaves { get; set; }
        public int CountOfBombs { get; set; }
        public float Speed { get; set; }

        /// <summary>
        /// True only for a positive BotSpeed; zero or a negative speed both mean no bot.
        /// </summary>
        public bool HasBot => BotSpeed > 0f;
        public float BotSpeed { get; set; }
        /// <summary>
        /// The two coefficients default to 1 so they leave the bot values unchanged until set.
        /// </summary>
        public float BotSpeedCoef { get; set; } = 1f;

        public float BotWaitTime { get; set; }
        public float BotWaitCoef { get; set; } = 1f;
        public int BotFighter { get; set; }

        public int Siluet { get; set; }
        public int Word { get; set; }

        public int CardSpot { get; set; }

        public bool IsCardSpot => m_type == "cardspot";

        public int ItemsOnCard { get; set; } = 8;

        public int FalseCard { get; set; }

        public bool IsColor { get; set; }

        public bool IsHalves { get; set; }
        public bool IsRotate { get; set; }

        public bool IsFog { get; set; }

        public int PlatformCount { get; set; } = 6;

        /// <summary>
        /// Easy and hard are not exclusive: "tripples" with IsColor true and Word 0 satisfies both
        /// the "tripples &amp;&amp; Word &lt; 1" test here and "tripples &amp;&amp; IsColor" in
        /// IsModeHard. IsBlackWhite makes this true whatever the type, and a type such as "bonuse"
        /// with no other flags makes both false.
        /// </summary>
        public bool IsModeEasy {
            get {
                return
                    ((m_type == "pairs" && Word < 1) ||
                    (m_type == "tripples" && Word < 1) ||
                    (m_type == "tripplespairs" && !IsColor && Word < 1) ||
                    (m_type == "bigsmall") ||
                    IsBlackWhite ||
                    (m_type == "transformation") ||
                    (m_type == "transformationTripples"));
            }
        }

        /// <summary>
        /// Word at 1 or above turns "pairs", "tripples" and "tripplespairs" into hard mode, as does
        /// any positive Siluet regardless of type.
        /// </summary>
        public bool IsModeHard {
            get {
                return
                    (
                      (m_type == "tripplespairs" && IsColor) ||
                      (m_type == "tripplespairs" && Word >= 1) ||
                      (m_type == "pairs" && Word >= 1) ||
                      (m_type == "tripples" && Word >= 1) ||
                      (m_type == "tripples" && IsColor) ||
                      m_type == "associations" ||
                      m_type == "cardspot" ||
                      Siluet > 0 ||
                      m_type == "halves");
            }
        }

        public bool IsTripple {
            get {
                return m_type == "tripples" || m_type == "tripplespairs" || m_type == "transformationTripples";
            }
        }

        private List<int> m_layers = new List<int>();
        private List<int> m_layerWidth = new List<int>();
        private List<int> m_layerHeight = new List<int>();
        private List<LevelModel> m_subLevels = new List<LevelModel>();
        private List<KeyValuePair<BoxType, int>> m_boxes = new List<KeyValuePair<BoxType, int>>();

        /// <summary>
        /// Rows and columns are seeded from global constants each time an instance is built; their
        /// setters can then override them per level.
        /// </summary>
        private int m_rowsCount = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_ROWS_COUNT;
        private int m_columnsCount = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_COLUMNS_COUNT;


        public List<int> Layers
        {
            get { return m_layers; }
            set { m_layers = value; }
        }

        public List<int> LayerWidth
        {
            get { return m_layerWidth; }
            set { m_layerWidth = value; }
        }

        public List<int> LayerHeight
        {
            get { return m_layerHeight; }
            set { m_layerHeight = value; }
        }


        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        private string[][] m_itemsPepline;

        public string[][] ItemsPepline
        {
            get { return m_itemsPepline; }
            set { m_itemsPepline = value; }
        }

        private MatchThreeElementType m_taskOneType;

        public MatchThreeElementType taskOneType
        {
            get { return m_taskOneType; }
            set { m_taskOneType = value; }
        }

        private MatchThreeElementType m_taskTwoType;

        public MatchThreeElementType taskTwoType
        {
            get { return m_taskTwoType; }
            set { m_taskTwoType = value; }
        }

        private int m_taskOneCount;

        public int taskOneCount
        {
            get { return m_taskOneCount; }
            set { m_taskOneCount = value; }
        }

        private int m_taskTwoCount;

        public int taskTwoCount
        {
            get { return m_taskTwoCount; }
            set { m_taskTwoCount = value; }
        }

        private int m_movesCount;

        public int movesCount
        {
            get { return m_movesCount; }
            set { m_movesCount = value; }
        }

        public int rowsCount
        {
            get { return m_rowsCount; }
            set { m_rowsCount = value; }
        }

        public int columnsCount
        {
            get { return m_columnsCount; }
            set { m_columnsCount = value; }
        }

        private int m_anchorsOnField;

        public int AnchorsOnField
        {
            get { return m_anchorsOnField; }
            set { m_anchorsOnField = value; }
        }

        public List<KeyValuePair<BoxType, int>> Boxes
        {
            get { return m_boxes; }
            set { m_boxes = value; }
        }
       

        /// <summary>
        /// Starts at -1 until a loader assigns a value.
        /// </summary>
        private int m_bgIndex = -1;
        public int BgIndex
        {
            get { return m_bgIndex; }
            set { m_bgIndex = value; }
        }

        /// <summary>
        /// Copies the references into a new list: adding or removing on the result leaves
        /// m_subLevels untouched, but changing a returned LevelModel changes the stored sub-level
        /// too.
        /// </summary>
        public List<LevelModel> GetSubLevels()
        {
            var lm = new List<LevelModel>();
            foreach(var item in m_subLevels)
            {
                lm.Add(item);
            }
            return lm;
        }

        public float TrainSpeed
        {
            get { return m_speedTrain; }
            set { m_speedTrain = value; }
        }

        private int m_id;
        public int ModelID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        private IMatchThreeModel m_modelMatchTree;
        public IMatchThreeModel MarchThreeModel
        {
            get { return m_modelMatchTree; }
            set { m_modelMatchTree = value; }
        }

        /// <summary>
        /// True for every multiple of 5: 5 and 10 give true, 7 gives false, and 0 also gives true
        /// because 0 % 5 == 0.
        /// </summary>
        public bool IsHardLevel => LevelNumber % 5 == 0;

        private int m_currentMatchLevelNumber;
        public int CurrentMatchLevelNumber
        {
            get { return m_currentMatchLevelNumber; }
            set { m_currentMatchLevelNumber = value; }
        }

        public bool WildCardEnabled { get; set; }

        /// <summary>
        /// Starts at -1 until set.
        /// </summary>
        private int m_oneHitLevelIndex = -1;
        public int OneHitLevelIndex
        {
            get { return m_oneHitLevelIndex; }
            set { m_oneHitLevelIndex = value; }
        }

        private bool m_isOnehitLevel;
        public bool IsOneHitLevel
        {
            get { return m_isOnehitLevel; }
            set { m_isOnehitLevel = value; }
        }
        public bool IsCurrentLevelOneShotActive { get; set; }

    }
}
