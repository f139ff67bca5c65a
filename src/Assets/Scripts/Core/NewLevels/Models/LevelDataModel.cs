/*
 * Holds the mutable state of the level being played: counters, timers, mode flags, item and card
 * lists, and scoring values. Other services read and write it directly. Apart from TopZ,
 * TimeSpentOnLevel, IsActiveWildcard and CurrentLevelDifficulty, every member is a plain get/set,
 * so the code keeps no invariants between fields.
 */
using Assets.Scripts.Core.NewLevels.Items;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;


namespace Assets.Scripts.Core.NewLevels.Models
{
    public class LevelDataModel
    {
        private float m_topZ = 0;
        private bool m_isPause = false;
        public int LoseCount { get; set; }
        public int TotalScorInLevel { get; set; }

        /// <summary>
        /// Each read lowers m_topZ by 0.2 and returns the new value: after setting 0, successive
        /// reads give -0.2, then -0.4. Every read, including one for logging, changes the value.
        /// </summary>
        public float TopZ { get => m_topZ+=-0.2f; set => m_topZ = value; }
        public int LevelNumber { get; set; }
        public int AditionalTimeCount { get; set; }
        public int MissClickCount { get; set; }

        public int TurnCount { get; set; }
        public int BotTurnCount { get; set; }
        public int BotTurnCountNeed { get; set; }
        public int PlayerTurnCountNeed { get; set; }
        public int PairCount { get; set; }

        public float TimeInLevel { get; set; }
        public float CurrentTime { get; set; }       
        /// <summary>
        /// Difference of the two fields; for example TimeInLevel 120 and CurrentTime 90 give 30.
        /// </summary>
        public float TimeSpentOnLevel { get { return TimeInLevel - CurrentTime; } }
        /// <summary>
        /// LevelAdsService sets this while an ad plays, and its Tick does nothing while it is true.
        /// </summary>
        public bool IsPause { get { return m_isPause; } set { m_isPause = value; } }
        public bool IsBigSmall { get; set; }
        public bool IsTrain { get; set; }
        public bool IsStaying { get; set; }
        public bool IsTripple { get; set; }
        public bool IsActiveMaxCombo { get; set; }
        public int MaxWildcardActivations { get; set; }
        /// <summary>
        /// Derived; true only while MaxWildcardActivations is above zero.
        /// </summary>
        public bool IsActiveWildcard { get { return MaxWildcardActivations > 0; } }
        public bool IsClickedWildcard { get; set; }
        public bool IsDoubleScore { get; set; }
        public bool IsActiveFreezTime { get; set; }
        public bool IsColculateTimForCombo { get; set; }
        public bool IsMemoriesDemoPlaying { get; set; }
        public bool IsWord { get; set; }
        public bool IsSiluets { get; set; }
        public bool IsAssociation { get; set; }

        public bool IsAssociativeSerie { get; set; }
        public bool IsCardspot { get; set; }
        public int FakeCards { get; set; }
        public bool IsMemories { get; set; }
        public bool IsBot { get; set; }
        public bool IsHeap { get; set; }



        public bool IsDouble { get; set; }
        public bool IsColor { get; set; }
        public bool IsBw { get; set; }
        public bool IsHalves { get; set; }




        public bool IsMoving { get; set; }
        public bool IsTransform { get; set; }

        /// <summary>
        /// This list has no initializer and stays null until it is assigned; the lists below start
        /// empty.
        /// </summary>
        public List<LevelItem> LevelItems { get; set; }

        public List<Card> LevelCards { get; set; } = new List<Card>();
        public List<List<MemoriesCard>> LevelMemoriesCards { get; set; } = new List<List<MemoriesCard>>();
        public List<NonConsumableLevelBoostType> NonConsumableLevelBoostType { get; set; } = new List<NonConsumableLevelBoostType>();
        public List<int> EnableItem { get; set; } = new List<int> ();

        public List<LevelItemLeaf> Leavs { get; set; } = new List<LevelItemLeaf> (); 
        public int BaseScore { get; set; }
        /// <summary>
        /// Starts at 1, unlike the other numeric fields, which start at 0.
        /// </summary>
        public int ScoreFactor { get; set; } = 1;
        public int ComboScore { get; set; }

        public Dictionary<int, Sprite> TexturesForAssociation { get; set; }
        public string TypeLevel { get; set; }
        public bool IsAssociativeSeriesTriple { get; set; }
       
        public List<LevelItem> LevelItemsDisable { get; set; } = new List<LevelItem>();
        /// <summary>
        /// Difficulty strings recognised by CurrentLevelDifficulty.
        /// </summary>
        private const string EASY = "easy";
        private const string HARD = "hard";
        private const string VERY_HARD = "very_hard";

        public string Difficulty { get; set; }

        /// <summary>
        /// Maps the Difficulty string to the enum; null or any unrecognised string gives Easy.
        /// </summary>
        public LevelDifficulty CurrentLevelDifficulty
        {
            get
            {
                switch (Difficulty)
                {
                    case EASY: return LevelDifficulty.Easy;
                    case HARD: return LevelDifficulty.Hard;
                    case VERY_HARD: return LevelDifficulty.VeryHard;
                    default: return LevelDifficulty.Easy;
                }
            }
        }
        
        public bool IsWin { get; set; }
        public bool IsLost { get; set; }
        public LevelData LevelData { get; set; }
        public List<Sprite> TextutesForCardspot { get; set; }
        /// <summary>
        /// Like LevelItems, this list and TextutesForCardspot start null.
        /// </summary>
        public List<LevelItem> ItemsForBot { get; set; }
        public bool IsMagnet { get; set; }
        public bool IsAddExtraTime { get; set; }
        public bool IsMagnetWorck { get; set; }
        public int Cristal { get; set; }
        public LevelModel CurrentModel { get; set; }
        public bool IsCycledLevel { get; set; }
        public bool IsOneHitLevel { get; set; }
    }
}
