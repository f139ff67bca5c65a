/*
 * Runs a layered memory card round as a state machine. LevelMemoriesCards holds the layers, and
 * index 0 is the front layer that every step reads. Construction enters Demo, but Tick stays idle
 * until SetActiveLayer supplies an index other than -1. The demo then shows the front layer, hides
 * it again and enters Wait, where the player flips cards and any two or more active cards are
 * turned back after a short delay. When the front layer has no card left with IsFake false, it is
 * removed and LayerUnlock fades in the next layer, after which Demo starts again.
 */
namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    using global::System.Collections.Generic;
    using Assets.Scripts.Core.NewLevels.Items;
    using Assets.Scripts.Core.NewLevels.Models;
    using Assets.Scripts.System.Application;
    using DG.Tweening;
    using UnityEngine;

    public class LevelMemoriesService : global::System.IDisposable
    {
        #region CONSTANTS
        #endregion

        #region FIELDS

        private State m_currentState;
        private LevelDataModel m_levelDataModel;
        private ActiveCardDataModel m_activeCardDataModel;
        private ClickCardService m_clickCardService;
        private int m_layersCount;
        private bool m_isLayerUnlockAnimPlaying;
        /// <summary>
        /// Set while the demo sequence runs, so PlayDemo builds it only once; it is cleared on
        /// entry to Wait.
        /// </summary>
        private bool m_demoIsPlaying;

        private float m_currentAutoflipTime;
        /// <summary>
        /// Seconds that two or more active cards stay up before CheckAutoflip turns them back.
        /// </summary>
        private float m_maxAutoflipTime = .5f;
        /// <summary>
        /// Seconds per flip tween in the demo.
        /// </summary>
        private float m_flipTime = .75f;
        #endregion

        #region PROPS

        public bool IsInputEnabled
        {
            get => (bool)m_clickCardService?.IsInputEnabled;
            set
            {
                // Setting is ignored when there is no click service.
                if (m_clickCardService == null)
                {
                    return;
                }

                m_clickCardService.IsInputEnabled = value;
            }
        }

        /// <summary>
        /// -1 means no layer has been set yet; Tick does nothing until SetActiveLayer changes it.
        /// </summary>
        private int m_activeLayerIdx = -1;

        #endregion

        #region CLASS_LIFE_CYCLE

        public LevelMemoriesService(LevelDataModel levelDataModel, ActiveCardDataModel activeCardDataModel, ClickCardService clickCardService)
        {
            m_levelDataModel = levelDataModel;
            m_activeCardDataModel = activeCardDataModel;
            m_clickCardService = clickCardService;

            // m_currentState starts at Idle, its default value, so this switch runs Demo's entry
            // step.
            SwichState(State.Demo);
        }

        public void Tick()
        {
            if (m_levelDataModel.IsPause)
            {
                return;
            }

            if (m_activeLayerIdx == -1)
            {
                return;
            }

            switch (m_currentState)
            {
                case State.Demo:
                    PlayDemo();
                    break;
                case State.LayerUnlock:
                    LayerUnlock();
                    break;
                case State.Wait:
                    Wait();
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region METHODS

        private void SwichState(State state)
        {
            if (m_currentState == state)
            {
                return;
            }

            // Leaving LayerUnlock clears the animation flag, so a later LayerUnlock can start its
            // fade again.
            if (m_currentState == State.LayerUnlock)
            {
                m_isLayerUnlockAnimPlaying = false;
            }

            // Demo and LayerUnlock both raise IsMemoriesDemoPlaying, which stops
            // LevelTimerService's countdown.
            if (state == State.Demo)
            {
                IsInputEnabled = false;
                m_levelDataModel.IsMemoriesDemoPlaying = true;
            }
            else if(state == State.LayerUnlock)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnStopComboProgresBar(true);
                m_levelDataModel.IsMemoriesDemoPlaying = true;
            }
            else
            {
                // Any other state (Wait or Idle) releases the combo bar, clears the demo flag,
                // enables input and lowers IsMemoriesDemoPlaying.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnStopComboProgresBar(false);
                m_demoIsPlaying = false;

                IsInputEnabled = true;
                m_levelDataModel.IsMemoriesDemoPlaying = false;
            }

            // The state is stored last because the checks above compare against the previous
            // state.
            m_currentState = state;
        }

        private void LayerUnlock()
        {
            // PlayLayerUnlockAnim disables input, so this check also keeps a running fade from
            // being started again.
            if (!IsInputEnabled)
            {
                return;
            }

            // No layers are left to reveal, so the round falls back to Wait.
            if (m_layersCount <= 0)
            {
                SwichState(State.Wait);
                return;
            }

            if (!m_isLayerUnlockAnimPlaying)
            {
                // The active index comes from the remaining layer count; for example, 3 layers
                // left gives index 2.
                SetActiveLayer(m_layersCount - 1);
                PlayLayerUnlockAnim();
            }
        }

        private void PlayLayerUnlockAnim()
        {
            if (m_levelDataModel == null)
            {
                return;
            }

            if (m_levelDataModel.LevelMemoriesCards == null || m_levelDataModel.LevelMemoriesCards.Count == 0)
            {
                return;
            }

            List<MemoriesCard> layer = m_levelDataModel.LevelMemoriesCards[0];
            if (layer.Count == 0)
            {
                return;
            }
            IsInputEnabled = false;
            m_isLayerUnlockAnimPlaying = true;
            foreach (MemoriesCard memoriesCard in layer)
            {
                memoriesCard.SetActive(true);
                memoriesCard.IsFaceUp = false;
                // Every card gets the same callback; the first to finish switches to Demo, and the
                // rest find Demo already set and only clear the flag.
                memoriesCard.FadeToColor(Color.white, () =>
                {
                    m_isLayerUnlockAnimPlaying = false;
                    SwichState(State.Demo);
                });
            }
        }

        private void Wait()
        {
            // When the front layer is spent, autoflip is skipped for this tick.
            if (CheckLayerUnlock())
            {
                return;
            }

            CheckAutoflip();
        }

        private bool CheckLayerUnlock()
        {
            if (m_levelDataModel == null)
            {
                return false;
            }

            if (m_levelDataModel.LevelMemoriesCards == null || m_levelDataModel.LevelMemoriesCards.Count == 0)
            {
                return false;
            }

            List<MemoriesCard> layer = m_levelDataModel.LevelMemoriesCards[0];

            // hasDecoyCard turns true on the first card whose IsFake is false, so a layer counts
            // as spent when it is empty or holds only fake cards.
            bool hasDecoyCard = false;
            foreach (MemoriesCard card in layer)
            {
                if (!card.IsFake)
                {
                    hasDecoyCard = true;
                    break;
                }
            }

            if (layer.Count == 0 || !hasDecoyCard)
            {
                // The result is true even if UnlockNextLayer changed nothing because m_layersCount
                // was already 0.
                UnlockNextLayer();

                return true;
            }

            return false;
        }

        private void UnlockNextLayer()
        {
            if (m_layersCount <= 0)
            {
                return;
            }

            // m_layersCount counts the layers still to unlock, and LayerUnlock later turns it into
            // the active index.
            m_layersCount--;

            // When called from CheckLayerUnlock, the front layer holds only fake cards, so each of
            // them fades out before the layer is removed.
            foreach (MemoriesCard memoriesCard in m_levelDataModel.LevelMemoriesCards[0])
            {
                if (memoriesCard.IsFake)
                {
                    memoriesCard.FadeOut();
                }
            }
            // Removing index 0 makes the next layer the front one that PlayLayerUnlockAnim and
            // PlayDemo read.
            m_levelDataModel.LevelMemoriesCards.RemoveAt(0);
            SwichState(State.LayerUnlock);
        }

        private void CheckAutoflip ()
        {
            // Counting starts only once two cards are active; the timer keeps its value if the
            // count drops below two.
            if (m_activeCardDataModel.ActiveCards.Count < 2)
            {
                return;
            }

            // At about 0.0167 s per frame (60 fps), 0.5 s is reached after 30 frames; then every
            // active card turns face down and the turn counter resets.
            if (m_currentAutoflipTime >= m_maxAutoflipTime)
            {
                m_currentAutoflipTime = 0;

                foreach (MemoriesCard memoriesCard in m_activeCardDataModel.ActiveCards)
                {
                    memoriesCard.Turn(false);
                }

                m_activeCardDataModel.ActiveCards.Clear();
                m_activeCardDataModel.TurnedCards = 0;
            }
            else
            {
                m_currentAutoflipTime += Time.deltaTime;
            }
        }

        private void PlayDemo()
        {
            if (m_demoIsPlaying)
            {
                return;
            }

            List<List<MemoriesCard>> layers = m_levelDataModel.LevelMemoriesCards;
            if (layers.Count == 0)
            {
                return;
            }

            List<MemoriesCard> layer = layers[0];
            if (layer.Count == 0)
            {
                return;
            }
            m_demoIsPlaying = true;
            // All cards flip up together, since Join runs each tween alongside the previous one,
            // stay up for 3.5 s and flip back, so Wait begins after 0.75 + 3.5 + 0.75 = 5 seconds.
            Sequence seq = DOTween.Sequence();
            seq.Append(layer[0].TurnTween(true, m_flipTime));
            for (int i = 1; i < layer.Count; i++)
            {
                MemoriesCard card = layer[i];
                seq.Join(card.TurnTween(true, m_flipTime));
            }
            seq.AppendInterval(3.5f);
            seq.Append(layer[0].TurnTween(false, m_flipTime));
            for (int i = 1; i < layer.Count; i++)
            {
                MemoriesCard card = layer[i];
                // Fake cards after the first stay face up, while layer[0] is turned back whatever
                // its IsFake value.
                if (!card.IsFake)
                {
                    seq.Join(card.TurnTween(false, m_flipTime));
                }
            }
            seq.AppendCallback(() =>
            {
                // Entering Wait clears m_demoIsPlaying and re-enables input.
                SwichState(State.Wait);
            });
            seq.Play();
        }

        public class FactoryLevelMemoriesService : Zenject.PlaceholderFactory<LevelMemoriesService>
        {
        }

        private enum State
        {
            Idle, Wait, Demo, LayerUnlock
        }

        public void SetLayersCount(int count)
        {
            // While this is 0 or less, LayerUnlock goes straight to Wait and UnlockNextLayer
            // removes no layers.
            m_layersCount = count;
        }

        public void SetActiveLayer(int idx)
        {
            m_activeLayerIdx = idx;
        }

        /// <summary>
        /// Returns false when the model, its layers or the front layer is missing or empty. Each
        /// pair is compared once; for item IDs 3, 5, 3 the pair j = 0, i = 2 matches and returns
        /// true.
        /// </summary>
        public bool HasAvailablePairs()
        {
            if (m_levelDataModel == null)
            {
                return false;
            }

            if (m_levelDataModel.LevelMemoriesCards == null || m_levelDataModel.LevelMemoriesCards.Count == 0)
            {
                return false;
            }
            var activeLayer = m_levelDataModel.LevelMemoriesCards[0];
            if (activeLayer.Count == 0)
            {
                return false;
            }

            // True when any two cards in the front layer share an ItemID.
            for (int j = 0; j < activeLayer.Count; j++)
            {
                for (int i = j + 1; i < activeLayer.Count; i++)
                {
                    if (activeLayer[j].ItemID == activeLayer[i].ItemID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
