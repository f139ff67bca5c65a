/*
 * Tracks ad cooldown timers for placements during a level. Initialize attaches three handlers to
 * the EventHolder so other code can ask whether a placement type is cooling down, read its time
 * left, or start a cooldown, and Dispose detaches the same three. Tick advances every timer by the
 * frame delta unless the level is paused. A placement leaves the list when its timer's end action
 * runs, because adding a cooldown appends a removal step to that action.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using UnityEngine;
using Zenject;

namespace Core.NewLevels.GameLogictTools
{
    public class LevelAdCooldownService : IInitializable, ITickable, System.IDisposable
    {
        #region Private Fields
        private readonly LevelDataModel m_levelDataModel;
        private readonly EventHolder m_eventHolder;

        /// <summary>
        /// Active cooldowns. There is at most one entry per placement type, because
        /// AddLevelBoosterAdPlacement refuses a type that is already present.
        /// </summary>
        private readonly List<LevelAdPlacementModel> m_placementModels = new();
        #endregion

        #region ConstructorsMethods
        public LevelAdCooldownService(LevelDataModel levelDataModel, EventHolder eventHolder)
        {
            m_levelDataModel = levelDataModel;
            m_eventHolder = eventHolder;
        }
        #endregion

        #region Initialize
        public void Initialize()
        {
            m_eventHolder.OnHasActivePlacementCoolDownEvent += HasActivePlacementCoolDown;
            m_eventHolder.OnGetPlacementCoolDownDurationInSecondsEvent += GetPlacementCoolDownDurationInSeconds;
            m_eventHolder.OnAddLevelBoosterAdPlacementEvent += AddLevelBoosterAdPlacement;
        }
        #endregion

        #region UpdateMethods
        public void Tick()
        {
            // While paused the timers do not advance, so a cooldown keeps its remaining time until
            // the level resumes.
            if (m_levelDataModel.IsPause)
                return;
            CooldownTimerTick();
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            m_eventHolder.OnHasActivePlacementCoolDownEvent -= HasActivePlacementCoolDown;
            m_eventHolder.OnGetPlacementCoolDownDurationInSecondsEvent -= GetPlacementCoolDownDurationInSeconds;
            m_eventHolder.OnAddLevelBoosterAdPlacementEvent -= AddLevelBoosterAdPlacement;
        }
        #endregion

        #region PrivateMethods
        private void CooldownTimerTick()
        {
            if (m_placementModels.Count <= 0)
                return;

            var tick = Time.deltaTime;
            // The loop runs over a copy because a timer that ends inside model.Tick may run its
            // end action, which removes that model from m_placementModels. Removing from a list
            // during foreach over that same list throws InvalidOperationException.
            List<LevelAdPlacementModel> placementModels = new();
            placementModels.AddRange(m_placementModels);
            foreach (var model in placementModels)
            {
                model.Tick(tick);
            }
        }

        private bool HasActivePlacementCoolDown(MotivationTriggerType placementType)
        {
            return m_placementModels.Find((it) => it.PlacementType == placementType) != null;
        }

        /// <summary>
        /// Returns 0 when the type has no cooldown. Otherwise it returns the model's TimeLeft.
        /// </summary>
        private float GetPlacementCoolDownDurationInSeconds(MotivationTriggerType placementType)
        {
            if (HasActivePlacementCoolDown(placementType) == false)
                return 0;

            var value = m_placementModels.Find((it) => it.PlacementType == placementType).TimeLeft;
            return value;
        }

        private void AddLevelBoosterAdPlacement(MotivationTriggerType placementType, float coolDownDuration, System.Action onTimerEndAction = null)
        {
            if (HasActivePlacementCoolDown(placementType))
                return;

            // Delegates combine in the order they were added, so the caller's callback runs before
            // the removal. When the caller passes null, the removal becomes the whole action.
            onTimerEndAction += () => RemovePlacementFromList(placementType);

            LevelAdPlacementModel model = new(placementType, coolDownDuration, onTimerEndAction);
            m_placementModels.Add(model);
        }

        /// <summary>
        /// The guard makes the removal do nothing if the type has already left the list.
        /// </summary>
        private void RemovePlacementFromList(MotivationTriggerType placementType)
        {
            if (HasActivePlacementCoolDown(placementType) == false)
                return;

            var model = m_placementModels.Find(it => it.PlacementType == placementType);
            m_placementModels.Remove(model);
        }
        #endregion
    }
}
