/*
 * Runs the booster-acquire window's content. Initialize subscribes to the double-score fade event,
 * spawns one flying booster per model at the slot set for that booster count, and shows or hides
 * the double-score text. Show optionally turns on the in-game fade panel and starts every booster
 * at once. Close unsubscribes, turns the fade panel off and drops the element list. Each model is
 * completed here with its atlas sprite and end position before its element is initialized.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.LevelBoostersAcquireWindow.Element;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI.Window.LevelBoostersAcquireWindow
{
    public class LevelBoostersAcquireController
    {
        private readonly LevelBoostersAcquireViewModel m_viewModel;
        private readonly EventHolder m_eventHolder;

        /// <summary>
        /// Filled by CreateBoosterElements; its count also selects the double-score text layout.
        /// </summary>
        private readonly List<FlyingBoosterElement> m_currentBoosterElements = new();
        
        public LevelBoostersAcquireController(LevelBoostersAcquireViewModel viewModel, EventHolder eventHolder)
        {
            m_viewModel = viewModel;
            m_eventHolder = eventHolder;
        }

        public void Initialize()
        {
            // CreateBoosterElements must run before EnableDoubleScoreTextIfNeeded, because the
            // text offset and height are chosen from the number of elements already created.
            InitEvents();
            CreateBoosterElements();
            EnableDoubleScoreTextIfNeeded();
        }

        public void Show(bool needShowFadePanel)
        {
            if (needShowFadePanel)
                m_eventHolder.OnSwitchInGameFadePanel(true);
            
            StartBoosterAnimation();
        }

        public void Close()
        {
            DisposeEvents();

            // The panel is switched off even when Show was called without it.
            m_eventHolder.OnSwitchInGameFadePanel(false);
            
            // Only the references are dropped; the element GameObjects are not destroyed here.
            m_currentBoosterElements.Clear();
        }

        private void InitEvents()
        {
            m_eventHolder.OnActivateDoubleScoreTextFadeEvent += ActivateDoubleScoreTextFade;
        }

        private void DisposeEvents()
        {
            // Returns early when there is no event holder, so Close can still run.
            if (m_eventHolder == null)
                return;
            
            m_eventHolder.OnActivateDoubleScoreTextFadeEvent -= ActivateDoubleScoreTextFade;
        }

        private void CreateBoosterElements()
        {
            var boostersCount = m_viewModel.CurrentBoosters.Count;
            // Slot i of the chosen list is used for booster i, so that list must hold at least as
            // many transforms as there are boosters; counts outside one to four get no list.
            var spawnPositions = GetSpawnPositions(boostersCount);
            
            for (var i = 0; i < m_viewModel.CurrentBoosters.Count; i++)
            {
                var currentBooster = m_viewModel.CurrentBoosters[i];
                var currentSpawnPosition = spawnPositions[i];

                CreateNewBooster(currentBooster, currentSpawnPosition);
            }
        }

        private void StartBoosterAnimation()
        {
            if (m_currentBoosterElements.Count <= 0) 
                return;
            
            for (var i = 0; i < m_currentBoosterElements.Count; i++)
            {
                m_currentBoosterElements[i].Show();
            }
        }

        private void CreateNewBooster(AnimatedAcquireBoosterModel boosterModel, Transform spawnPosition)
        {
            // Fills in the model's end position and sprite before the element reads them in
            // Initialize; for a magnet the end position is asked of the event holder rather than
            // taken from a serialized transform.
            var endPosition = GetBoosterEndPosition(boosterModel.BoosterType);
            var boosterGraphicPath = GetBoosterSpritePath(boosterModel.BoosterType);
            var boosterSprite = Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(boosterGraphicPath);

            boosterModel.EndPosition = endPosition;
            boosterModel.BoosterImage = boosterSprite;

            // The prefab copy is parented under BoosterElementsParent and then moved to the slot's
            // world position.
            var newBooster = Object.Instantiate(m_viewModel.FlyingBoosterPrefab, m_viewModel.BoosterElementsParent);
            newBooster.transform.position = spawnPosition.transform.position;
            
            newBooster.Construct();
            newBooster.Initialize(boosterModel, m_viewModel.CurrentBoosters.Count);
            
            m_currentBoosterElements.Add(newBooster);
        }

        private List<Transform> GetSpawnPositions(int boostersCount)
        {
            // Maps the booster count to its slot list; e.g. three boosters use
            // TripleBoosterSpawnPositions, while zero or five return null.
            switch (boostersCount)
            {
                case 1:
                    return m_viewModel.SingleBoosterSpawnPositions;
                case 2:
                    return m_viewModel.DoubleBoosterSpawnPositions;
                case 3:
                    return m_viewModel.TripleBoosterSpawnPositions;
                case 4:
                    return m_viewModel.FourBoosterSpawnPositions;
                default:
                    return null;
            }
        }

        private string GetBoosterSpritePath(NonConsumableLevelBoostType boostType)
        {
            // Returns the atlas sprite name for each of the four known types, or an empty string
            // for any other.
            switch (boostType)
            {
                case NonConsumableLevelBoostType.AddTime:
                    return Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME;
                
                case NonConsumableLevelBoostType.TrippleWildcard:
                    return Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME;
                
                case NonConsumableLevelBoostType.DoubleScore:
                    return Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME;
                
                case NonConsumableLevelBoostType.Magnet:
                    return Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME;
                
                default:
                    return string.Empty;
            }
        }

        private Vector3 GetBoosterEndPosition(NonConsumableLevelBoostType boostType)
        {
            switch (boostType)
            {
                case NonConsumableLevelBoostType.AddTime:
                    return m_viewModel.AddTimeEndPos.position;
                
                case NonConsumableLevelBoostType.TrippleWildcard:
                    return m_viewModel.WildCardEndPos.position;
                
                // DoubleScore fades in place instead of flying, so its end position is never used.
                case NonConsumableLevelBoostType.DoubleScore:
                    return Vector3.zero;
                
                case NonConsumableLevelBoostType.Magnet:
                    return m_eventHolder.OnGetMagnetEndPosition();
                
                default:
                    return Vector3.zero;
            }
        }

        
        private void EnableDoubleScoreTextIfNeeded()
        {
            // Only the presence of a DoubleScore booster matters; if there are several, the first
            // one is found and the text is shown once.
            var doubleScoreBooster = m_viewModel.CurrentBoosters.Find(it => it.BoosterType == NonConsumableLevelBoostType.DoubleScore);
            var hasDoubleScoreBooster = doubleScoreBooster != null;

            if (hasDoubleScoreBooster)
            {
                var doubleScorePositionOffset = CalculateDoubleScoreTextOffset();
                var doubleScoreHeightSize = CalculateDoubleScoreTextHeight();
                
                m_viewModel.DoubleScoreTextObject.anchoredPosition = new Vector2(m_viewModel.DoubleScoreTextObject.anchoredPosition.x, doubleScorePositionOffset);
                m_viewModel.DoubleScoreTextObject.sizeDelta = new Vector2(m_viewModel.DoubleScoreTextObject.sizeDelta.x, doubleScoreHeightSize);
                m_viewModel.DoubleScoreTextObject.gameObject.SetActive(true);
            }
            else
            {
                m_viewModel.DoubleScoreTextObject.gameObject.SetActive(false);
            }
        }


        private float CalculateDoubleScoreTextOffset()
        {
            // More than two boosters selects the FIRST offset and otherwise the SECOND; e.g. three
            // boosters give -78 and two give -156.
            var isFirstText = m_currentBoosterElements.Count > 2;
            var pos = isFirstText
                ? m_viewModel.FIRST_DOUBLE_SCORE_POS_OFFSET
                : m_viewModel.SECOND_DOUBLE_SCORE_POS_OFFSET;

            return pos;
        }

        private float CalculateDoubleScoreTextHeight()
        {
            // Same rule for height: three or four boosters give 48, one or two give 62.
            var isFirstText = m_currentBoosterElements.Count > 2;
            var size = isFirstText
                ? m_viewModel.FIRST_DOUBLE_SCORE_HEIGHT_SIZE
                : m_viewModel.SECOND_DOUBLE_SCORE_HEIGHT_SIZE;

            return size;
        }
        
        /// <summary>
        /// Called through the event that the double-score booster raises when its own fade begins;
        /// fades the text to transparent over the duration it passes.
        /// </summary>
        private void ActivateDoubleScoreTextFade(float fadeDuration)
        {
            m_viewModel.DoubleScoreCanvasGroup.DOFade(0, fadeDuration).SetRecyclable();
        }
    }
}
