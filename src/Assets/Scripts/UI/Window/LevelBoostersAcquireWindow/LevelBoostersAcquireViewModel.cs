/*
 * Holds the serialized scene references and tuning values for the booster-acquire window, plus the
 * runtime list of boosters to show. The controller reads all of it; only CurrentBoosters is
 * written after load.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Window.LevelBoostersAcquireWindow
{
    [global::System.Serializable]
    public class LevelBoostersAcquireViewModel
    {
        [Header("Window Components")]
        [SerializeField] private RectTransform m_doubleScoreTextObject;
        [SerializeField] private CanvasGroup m_doubleScoreCanvasGroup;
        [SerializeField] private Transform m_boosterElementsParent;
        
        
        [Header("Spawn Positions")]
        [SerializeField] private List<Transform> m_singleBoosterSpawnPositions = new();
        [SerializeField] private List<Transform> m_doubleBoosterSpawnPositions = new();
        [SerializeField] private List<Transform> m_tripleBoosterSpawnPositions = new();
        [SerializeField] private List<Transform> m_fourBoosterSpawnPositions = new();
        
        [Header("End Positions")] 
        [SerializeField] private Transform m_addTimeEndPos;
        [SerializeField] private Transform m_wildCardEndPos;
        [SerializeField] private Transform m_magnetEndPos;

        [Header("Animated Element")]
        [SerializeField] private Element.FlyingBoosterElement m_flyingBoosterPrefab;
        
        /// <summary>
        /// Set by the window's Initialize; its order decides which spawn slot each booster gets.
        /// </summary>
        public List<AnimatedAcquireBoosterModel> CurrentBoosters { get; set; } = new();

        #region Public fields

        public RectTransform DoubleScoreTextObject => m_doubleScoreTextObject;
        public CanvasGroup DoubleScoreCanvasGroup => m_doubleScoreCanvasGroup;
        
        public Transform BoosterElementsParent => m_boosterElementsParent;

        public List<Transform> SingleBoosterSpawnPositions => m_singleBoosterSpawnPositions;
        public List<Transform> DoubleBoosterSpawnPositions => m_doubleBoosterSpawnPositions;
        public List<Transform> TripleBoosterSpawnPositions => m_tripleBoosterSpawnPositions;
        public List<Transform> FourBoosterSpawnPositions => m_fourBoosterSpawnPositions;
        
        public Transform AddTimeEndPos => m_addTimeEndPos;
        public Transform WildCardEndPos => m_wildCardEndPos;
        public Transform MagnetEndPos => m_magnetEndPos;
        
        public Element.FlyingBoosterElement FlyingBoosterPrefab => m_flyingBoosterPrefab;

        // Definite offset constants for first and second bonus point text
        public readonly float FIRST_DOUBLE_SCORE_POS_OFFSET = -78f;
        /// <summary>
        /// The offsets are y values for the text's anchored position; the controller uses FIRST
        /// with more than two boosters and SECOND otherwise.
        /// </summary>
        public readonly float SECOND_DOUBLE_SCORE_POS_OFFSET = -156f;
        
        // Definite height constants
        public readonly float FIRST_DOUBLE_SCORE_HEIGHT_SIZE = 48f;
        public readonly float SECOND_DOUBLE_SCORE_HEIGHT_SIZE = 62f;
        
        #endregion
    }
}
