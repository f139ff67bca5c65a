/*
 * Counts down pre-level unlimited boosts every frame, working on the same UnlimBoostServicwModel
 * that UnlimBoostHub loads and saves. Tick runs CheckUnlimBoosters, which passes each pre-level
 * model to TickUnlimBooster. Only enabled, opened boosts lose time, so a not-opened boost keeps
 * its remaining seconds, which matches the hub saving it as a duration.
 */
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using Assets.Scripts.System.Tools;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Services.UnlimBoostersService
{
    public class UnlimBoostService : ITickable, IInitializable, ILateDisposable
    {
        #region Fields

        private UnlimBoostServicwModel m_unlimBoostServiceModel;
        private EventHolder m_eventHolder;

        #endregion

        #region Constructors

        public UnlimBoostService(UnlimBoostServicwModel unlimBoostServicwModel, EventHolder eventHolder)
        {
            m_unlimBoostServiceModel = unlimBoostServicwModel;
            m_eventHolder = eventHolder;
        }

        #endregion

        #region Tick

        public void Tick()
        {
            CheckUnlimBoosters();
        }

        #endregion

        #region Initialize

        public void Initialize()
        {
            
        }

        #endregion

        #region Dispose

        public void LateDispose()
        {
            
        }

        #endregion

        #region Main

        private void CheckUnlimBoosters()
        {
            foreach (UnlimBoostModelPreLevel unlimBoostModel in m_unlimBoostServiceModel.UnlimBoostModelsPreLevel)
            {
                TickUnlimBooster(unlimBoostModel);
            }
        }

        private void TickUnlimBooster(UnlimBoostModelPreLevel unlimBoostModel)
        {
            if (unlimBoostModel.IsEnable && unlimBoostModel.IsOpened)
            {
                // EndTime holds remaining seconds, so it drops by the frame's elapsed time. The
                // event fires before the clamp, so the last report can be below zero: 0.01 minus
                // 0.016 reports -0.006 before the value is reset to 0.
                unlimBoostModel.EndTime -= Time.deltaTime;
                m_eventHolder.GetUnlimBoostTime(unlimBoostModel);
                if (unlimBoostModel.EndTime <= 0)
                {
                    unlimBoostModel.IsEnable = false;
                    unlimBoostModel.EndTime = 0;
                }
            }
        }

        #endregion
    }
}
