/*
 * Drives a level's combo score multiplier one frame at a time, reading and writing the shared
 * LevelDataModel and reporting each change to the UI through the application event holder. Each
 * new turn raises ScoreFactor up to MAX_COMBO_FACTOR and restarts a countdown of
 * DEFAULT_COMBO_DELAY seconds. Misclicks that reach set thresholds shorten that countdown or lower
 * the factor. When the countdown runs out, the factor drops by one step. Zenject calls Initialize
 * once before ticking begins, and Tick on every frame after that.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using System;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class LevelComboTimer : ITickable, IInitializable
    {
        private LevelDataModel m_levelDataModel;
        /// <summary>
        /// Seconds left before the factor decays. Each new turn refills it to DEFAULT_COMBO_DELAY.
        /// </summary>
        private float m_currentTime;
        /// <summary>
        /// Last TurnCount seen, so a higher model value means turns happened since the previous
        /// tick.
        /// </summary>
        private int m_turnCount;
        /// <summary>
        /// Last MissClickCount handled, so each misclick is acted on only once.
        /// </summary>
        private int m_prevMisclickCount;
        private bool m_isComboTextShown;

        public LevelComboTimer(LevelDataModel levelDataModel)
        {
            m_levelDataModel = levelDataModel;
        }

        public void Initialize()
        {
            ResetComboTimer();
        }

        public void Tick()
        {
            if (m_levelDataModel.IsPause)
            {
                return;
            }

            if (m_levelDataModel.IsMemoriesDemoPlaying)
            {
                return;
            }

            // Turns made while the magnet works are absorbed here, so they never count as combo
            // turns and the timer does not run.
            if (m_levelDataModel.IsMagnetWorck)
            {
                m_turnCount = m_levelDataModel.TurnCount;
                return;
            }

            // At max combo, a new turn only re-announces the factor, with no increment and no
            // timer reset.
            if (m_levelDataModel.IsActiveMaxCombo && m_turnCount < m_levelDataModel.TurnCount)
            {
                m_turnCount = m_levelDataModel.TurnCount;
                Singleton<ApplicationContainer>.Instance.EventHolder.ComboChanged(m_levelDataModel.ScoreFactor);
                m_isComboTextShown = true;
                return;
            }

            // At max combo with no new turn, the counter is shown full every tick and the
            // countdown stays frozen.
            if (m_levelDataModel.IsActiveMaxCombo)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounter(1f, 1f, 0f);
                return;
            }

            if (m_turnCount < m_levelDataModel.TurnCount)
            {
                m_turnCount = m_levelDataModel.TurnCount;
                m_currentTime = Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY;

                // A new turn clears the misclick tally, so the mistake thresholds below count from
                // zero again.
                m_levelDataModel.MissClickCount = 0;
                m_prevMisclickCount = 0;

                if (m_levelDataModel.ScoreFactor < Singleton<ApplicationContainer>.Instance.GlobalConst.MAX_COMBO_FACTOR)
                {
                    m_levelDataModel.ScoreFactor++;
                }

                Singleton<ApplicationContainer>.Instance.EventHolder.ComboChanged(m_levelDataModel.ScoreFactor);
                // Fill values step by 0.2 per factor level; for example, ScoreFactor 3 gives 0.4
                // and 0.2.
                Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounter(
                    (0.2f * (m_levelDataModel.ScoreFactor - 1)), (0.2f * (m_levelDataModel.ScoreFactor - 2)),
                    Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY);
            }
            else if (m_levelDataModel.MissClickCount > m_prevMisclickCount)
            {
                m_prevMisclickCount = m_levelDataModel.MissClickCount;
                int comboFactor = m_levelDataModel.IsTripple
                    ? Singleton<ApplicationContainer>.Instance.GlobalConst.COMBO_TRIPPLE_MISTAKE_FACTOR
                    : Singleton<ApplicationContainer>.Instance.GlobalConst.COMBO_PAIR_MISTAKE_FACTOR;
                // Exact equality makes each threshold fire once as the count passes it. For
                // example, with a mistake factor of 2, the 2nd miss cuts time, the 4th lowers the
                // factor by 1 and the 6th lowers it by 2, never below 1.
                if (m_levelDataModel.MissClickCount == comboFactor * 3)
                {
                    if (m_levelDataModel.ScoreFactor > 1)
                    {
                        m_levelDataModel.ScoreFactor = Math.Max(1, m_levelDataModel.ScoreFactor - 2);

                        Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounterAmount(-0.4f,
                            0.2f * (m_levelDataModel.ScoreFactor - 2), m_currentTime);
                    }
                }
                else if (m_levelDataModel.MissClickCount == comboFactor * 2)
                {
                    if (m_levelDataModel.ScoreFactor > 1)
                    {
                        m_levelDataModel.ScoreFactor = Math.Max(1, m_levelDataModel.ScoreFactor - 1);
                        Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounterAmount(-0.2f,
                            0.2f * (m_levelDataModel.ScoreFactor - 2), m_currentTime);
                    }
                }
                else if (m_levelDataModel.MissClickCount == comboFactor && m_levelDataModel.ScoreFactor > 1)
                {
                    // The first threshold takes a quarter of the full delay off the remaining time
                    // instead of lowering the factor.
                    m_currentTime -= Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY / 4f;
                    Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounterAmount(-0.05f,
                        0.2f * (m_levelDataModel.ScoreFactor - 2), m_currentTime);
                }
            }

            // The countdown does not advance while the tutorial is active.
            if (!Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                m_currentTime -= Time.deltaTime;
            }

            // At ScoreFactor 1 the timer is pinned to zero, so this block runs again on later
            // ticks until a new turn refills it.
            if (m_currentTime <= 0f)
            {
                if (m_levelDataModel.ScoreFactor > 1)
                {
                    m_levelDataModel.ScoreFactor--;
                }

                m_currentTime = Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY;
                if (m_levelDataModel.ScoreFactor == 1)
                {
                    m_levelDataModel.IsColculateTimForCombo = false;
                    m_currentTime = 0f;
                }

                Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounter(
                    (0.2f * (m_levelDataModel.ScoreFactor - 1)), (0.2f * (m_levelDataModel.ScoreFactor - 2)),
                    Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY);
            }
        }

        private void ResetComboTimer()
        {
            // Without a non-consumable boost type, the existing ScoreFactor and counter are left
            // as they are.
            if (m_levelDataModel.NonConsumableLevelBoostType == null)
            {
                return;
            }

            m_levelDataModel.ScoreFactor = 1;
            Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounter(0f, 0f, 0f);
        }
    }
}
