/*
 * Keeps mystery balloon progress in memory and mirrors it as JSON into the game state database.
 * Initialize loads the data and has to come before any getter or setter, since m_progressData is
 * null until then. Each setter except SetPreviousBalloonSpawnPosition writes the whole object back
 * at once. A spawn position change therefore reaches storage only with the next save that another
 * setter triggers.
 */
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Abstraction;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;
using Newtonsoft.Json;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Implementation
{
    public sealed class MysteryBalloonProgressController : IMysteryBalloonProgressController
    {
        private readonly DataBaseHolder m_dataBaseHolder;
        private MysteryBalloonProgressData m_progressData;
        
        public MysteryBalloonProgressController(DataBaseHolder dataBaseHolder)
        {
            m_dataBaseHolder = dataBaseHolder;
        }

        public void Initialize()
        {
            // If the state entry is missing, m_progressData falls back to fresh defaults.
            LoadProgress();
        }
        
        public void Dispose()
        {
        }

        /// <summary>
        /// Serializes the whole progress object on every call, not just the changed field.
        /// </summary>
        public void SaveProgress()
        {
            var serializedData = JsonConvert.SerializeObject(m_progressData);
            
            if (string.IsNullOrEmpty(serializedData))
            {
                return;
            }

            // If the state entry or its DataJson is null, nothing is written and the change exists
            // only in memory.
            m_dataBaseHolder.GameState.MysteryBalloonOfferProgressState?.DataJson?.Set(serializedData);
        }
        
        /// <summary>
        /// Replaces everything with the defaults from MysteryBalloonProgressData, such as a zero
        /// count and Green as the previous colour, and saves them.
        /// </summary>
        public void ResetProgress()
        {
            m_progressData = new MysteryBalloonProgressData();
            SaveProgress();
        }

        public void IncreaseCompletedOffersCount()
        {
            m_progressData.CompletedOffersCount += 1;
            SaveProgress();
        }

        public int GetCompletedOffersCount()
        {
            return m_progressData.CompletedOffersCount;
        }
        
        public void SetNewPreviousRewards(MysteryBalloonRewardData reward)
        {
            m_progressData.PreviousReward = reward;
            SaveProgress();
        }

        public MysteryBalloonRewardData GetPreviousReward()
        {
            return m_progressData.PreviousReward;
        }

        public void SetCurrentBalloonColor(MysteryBalloonColorType balloonColorType)
        {
            m_progressData.CurrentBalloonColor = balloonColorType;
            SaveProgress();
        }

        public MysteryBalloonColorType GetCurrentBalloonColor()
        {
            return m_progressData.CurrentBalloonColor;
        }
        
        public void SetPreviousBalloonColor(MysteryBalloonColorType balloonColorType)
        {
            m_progressData.PreviousBalloonColor = balloonColorType;
            SaveProgress();
        }

        public MysteryBalloonColorType GetPreviousBalloonColor()
        {
            return m_progressData.PreviousBalloonColor;
        }

        /// <summary>
        /// Unlike the other setters, this one does not call SaveProgress.
        /// </summary>
        public void SetPreviousBalloonSpawnPosition(MysteryBalloonSpawnPosition balloonSpawnPosition)
        {
            m_progressData.PreviousSpawnPosition = balloonSpawnPosition;
        }

        public MysteryBalloonSpawnPosition GetPreviousBalloonSpawnPosition()
        {
            return m_progressData.PreviousSpawnPosition;
        }
        
        /// <summary>
        /// Falls back to fresh defaults when the state entry is missing or the stored JSON
        /// deserializes to null, for example the text "null".
        /// </summary>
        private void LoadProgress()
        {
            var progressDataState = m_dataBaseHolder.GameState.MysteryBalloonOfferProgressState;
            if (progressDataState == null)
            {
                m_progressData = new MysteryBalloonProgressData();
                return;
            }
            
            // Nothing catches exceptions here, so malformed JSON throws out of Initialize.
            var loadedData = JsonConvert.DeserializeObject<MysteryBalloonProgressData>(progressDataState.DataJson);
            
            if (loadedData == null)
            {
                m_progressData = new MysteryBalloonProgressData();
                return;
            }

            m_progressData = loadedData;
        }
    }
}
