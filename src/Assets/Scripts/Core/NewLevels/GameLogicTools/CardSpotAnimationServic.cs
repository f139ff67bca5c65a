/*
 * Animates the card held by CardSpotAnimationModel: each Tick advances a flip and a Bezier move,
 * which may run in the same frame. Each runs while its settings are in the Animated state, uses
 * its own elapsed timer and is eased by Sinus. When finished, each resets its timer and marks its
 * settings Complite, so the next animation of that kind starts from zero. Nothing runs while the
 * level is paused or no card is set.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using System;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class CardSpotAnimationServic : IDisposable
    {
        public class FactoryCardSpotAnimationServic : PlaceholderFactory<CardSpotAnimationServic>
        {
        }

        private UnityEngine.Vector3 m_scaleNormal = UnityEngine.Vector3.one;
        /// <summary>
        /// X scale of zero makes the card edge-on at the middle of a flip.
        /// </summary>
        private UnityEngine.Vector3 m_scaleMiddle = new UnityEngine.Vector3(0, 1, 1);

        private float m_flipDuration = Singleton<ApplicationContainer>.Instance.GlobalConst.CARD_FLIP_DURATION;
        private float m_scalingTime;
        private float m_movingTime;

        private CardSpotAnimationModel m_cardSpotAnimationModel;
        private LevelDataModel m_levelDataModel;

        public CardSpotAnimationServic(CardSpotAnimationModel cardSpotAnimationModel,
            LevelDataModel levelDataModel)
        {
            m_cardSpotAnimationModel = cardSpotAnimationModel;
            m_levelDataModel = levelDataModel;
        }

        public void Tick()
        {
            if(m_levelDataModel.IsPause)
            {
                return;
            }

            if (m_cardSpotAnimationModel.Card == null)
            {
                return;
            }

            if(m_cardSpotAnimationModel.FlipSettingData != null &&
                m_cardSpotAnimationModel.FlipSettingData.State == CardSpotAnimationModel.State.Animated)
            {
                Flip(m_cardSpotAnimationModel.FlipSettingData.NewForvard);
            }

            if (m_cardSpotAnimationModel.MoveSettingData != null &&
                m_cardSpotAnimationModel.MoveSettingData.State == CardSpotAnimationModel.State.Animated)
            {
                MoveCard(
                    m_cardSpotAnimationModel.MoveSettingData.Start,
                    m_cardSpotAnimationModel.MoveSettingData.P1,
                    m_cardSpotAnimationModel.MoveSettingData.P2,
                    m_cardSpotAnimationModel.MoveSettingData.End);
            }
        }

        /// <summary>
        /// Follows a cubic Bezier path from start to end, shaped by p1 and p2, over
        /// MoveSettingData.Time seconds, with the progress eased by Sinus.
        /// </summary>
        public void MoveCard(UnityEngine.Vector3 start, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 end)
        {
            m_movingTime += UnityEngine.Time.deltaTime;

            m_cardSpotAnimationModel.Card.transform.localPosition =
                Bezier(start, p1, p2, end, this.Sinus(m_movingTime, m_cardSpotAnimationModel.MoveSettingData.Time));

            if (m_movingTime >= m_cardSpotAnimationModel.MoveSettingData.Time)
            {
                m_movingTime = 0.0f;
                m_cardSpotAnimationModel.MoveSettingData.State = CardSpotAnimationModel.State.Complite;
            }
        }

        /// <summary>
        /// Over the first half of the duration the card's X scale eases from 1 to 0. The forward
        /// direction is swapped once it is edge-on, and over the second half Sinus, now past its
        /// peak, eases the scale back to 1. The scale is then set to normal exactly.
        /// </summary>
        private void Flip(UnityEngine.Vector3 newForward)
        {
            m_scalingTime += UnityEngine.Time.deltaTime;

            m_cardSpotAnimationModel.Card.transform.localScale =
                UnityEngine.Vector3.Lerp(m_scaleNormal, m_scaleMiddle, this.Sinus(m_scalingTime, m_flipDuration / 2));

            if (m_scalingTime >= m_flipDuration / 2 &&
                m_cardSpotAnimationModel.Card.transform.forward != newForward)
            {
                m_cardSpotAnimationModel.Card.transform.forward = newForward;
            }

            if (m_scalingTime >= m_flipDuration)
            {
                m_scalingTime = 0.0f;
                m_cardSpotAnimationModel.Card.transform.localScale = m_scaleNormal;
                m_cardSpotAnimationModel.FlipSettingData.State = CardSpotAnimationModel.State.Complite;
            }
        }

        /// <summary>
        /// Maps time to an ease-in-out value from 0 to 1: (cos(π·t/d − π) + 1) / 2. It gives 0 at t
        /// = 0, 0.5 at t = d/2 and 1 at t = d, then falls back toward 0 by t = 2d.
        /// </summary>
        private float Sinus(float time, float duration)
        {
            return (UnityEngine.Mathf.Cos((time / duration) * UnityEngine.Mathf.PI - UnityEngine.Mathf.PI) + 1) / 2;
        }

        /// <summary>
        /// Cubic Bernstein form: t = 0 gives p0 and t = 1 gives p3, while p1 and p2 only pull the
        /// curve.
        /// </summary>
        public UnityEngine.Vector3 Bezier(UnityEngine.Vector3 p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 p3, float t)
        {
            return UnityEngine.Mathf.Pow(1 - t, 3) * p0 +
                    3 * t * UnityEngine.Mathf.Pow(1 - t, 2) * p1 +
                    3 * UnityEngine.Mathf.Pow(t, 2) * (1 - t) * p2 +
                    UnityEngine.Mathf.Pow(t, 3) * p3;
        }

        public void Dispose()
        {
        }
    }
}
