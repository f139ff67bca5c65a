/*
 * Zenject-bound service that keeps one enable flag per pre-level ad boost model, with the models
 * injected through the constructor. Callers switch or read a flag by naming the model's type or
 * marker interface, and DisableAllBoost turns every flag off. Initialize and Dispose are the
 * Zenject lifecycle hooks.
 */
using System;
using System.Collections.Generic;
using System.Tools.AdsBurst.Models;
using System.Tools.AdsBurst.Models.AddTime;
using System.Tools.AdsBurst.Models.Doublescore;
using System.Tools.AdsBurst.Models.Magnete;
using System.Tools.AdsBurst.Models.Wildcart;
using Zenject;

namespace System.Tools.AdsBurst.Service
{
    public class AdsBurstService : IInitializable, IDisposable
    {
        private List<PlelevelAdsBurstModel> m_models;

        public AdsBurstService(
            AddTimeAdsBurstMdel addTimeAdsBurstModel,
            DoubleScorBurstAdsModel doubleBurstAdsModel,
            MagneteBurstAdsModel magneteBurstAdsModel,
            WildcartBurstAdModel wildcartBurstAdsModel)
        {
            m_models = new List<PlelevelAdsBurstModel>
            {
                addTimeAdsBurstModel,
                doubleBurstAdsModel,
                wildcartBurstAdsModel,
                magneteBurstAdsModel,
            };
        }

        public void Initialize()
        {
            InitEvent();
        }

        public void Dispose()
        {
            UnInitEvent();
        }

        private void InitEvent()
        {
        }

        private void UnInitEvent()
        {
        }

        /// <summary>
        /// Find returns the first model that is a T, in the list order AddTime, DoubleScor,
        /// Wildcart, Magnete. T must match one of these models, or model is null.
        /// </summary>
        public void SetActiveAdsBurst<T>(bool flag) where T : IPreLevelAdsBurst
        {
            PlelevelAdsBurstModel model = m_models.Find(
                (it)=> it is T
                );

            model.IsEnable = flag;
        }

        /// <summary>
        /// Uses the same lookup as SetActiveAdsBurst, so this reads the flag that SetActiveAdsBurst
        /// writes for the same T.
        /// </summary>
        public bool IsActiveAdsBurst<T>() where T : IPreLevelAdsBurst
        {
            PlelevelAdsBurstModel model = m_models.Find(
                (it) => it is T
            );

            return model.IsEnable;
        }

        public void DisableAllBoost()
        {
            for (int i = 0; i < m_models.Count; i++)
            {
                m_models[i].IsEnable = false;
            }
        }
    }
}
