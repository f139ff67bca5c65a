/*
 * Animates one acquired booster. Initialize sets the start scale, the sprite and which visuals are
 * active, and picks the hover scale from the booster count. Show then builds a single DOTween
 * sequence that grows the element, punches it and waits. It then either flies the element to its
 * end position or, for a double-score booster, fades it in place. At the end the element is hidden
 * and the model's completion callback fires, so Initialize must run before Show.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI.Window.LevelBoostersAcquireWindow.Element
{
    public class FlyingBoosterController
    {
        private readonly FlyingBoosterViewModel m_viewModel;
        private readonly EventHolder m_eventHolder;

        public FlyingBoosterController(FlyingBoosterViewModel viewModel, EventHolder eventHolder)
        {
            m_viewModel = viewModel;
            m_eventHolder = eventHolder;
        }

        public void Initialize()
        {
            InitializeCurrentBooster();
            SetBoosterRegularScaleValue();
        }

        public void Show()
        {
            PlayMainAnimationThread();
        }

        public void Close()
        {
        }

        private void InitializeCurrentBooster()
        {
            // The show tween grows from StartScale; the sprite was put on the model by the window
            // controller, which looked it up in the booster atlas.
            m_viewModel.AnimatedElement.transform.localScale = m_viewModel.StartScale;
            m_viewModel.BoosterImage.sprite = m_viewModel.CurrentBoosterModel.BoosterImage;

            // Magnet shows the spine animation object instead of the static image and particles;
            // every other type shows those two and hides the spine object.
            if (m_viewModel.CurrentBoosterModel.BoosterType == NonConsumableLevelBoostType.Magnet)
            {
                EnableMagnetBooster();
            }
            else
            {
                EnableRegularBoost();
            }
        }

        private void EnableRegularBoost()
        {
            m_viewModel.BoosterImage.gameObject.SetActive(true);
            m_viewModel.ParticleObject.SetActive(true);
            m_viewModel.SpineAnimatorObject.SetActive(false);
        }

        private void EnableMagnetBooster()
        {
            m_viewModel.SpineAnimatorObject.SetActive(true);
            m_viewModel.BoosterImage.gameObject.SetActive(false);
            m_viewModel.ParticleObject.SetActive(false);
        }

        private void PlayMainAnimationThread()
        {
            var mainSequence = DOTween.Sequence();
            
            mainSequence.SetRecyclable(true);
            
            mainSequence
                .Append(PlayShowScaleTween())
                .Append(PlayPunchScaleTween());

            // A triple-wildcard booster pauses 0.2 seconds less than the others; e.g. a
            // WaitDuration of 1.0 gives a 0.8 second pause.
            if (m_viewModel.CurrentBoosterModel.BoosterType == NonConsumableLevelBoostType.TrippleWildcard)
            {
                mainSequence.AppendInterval(m_viewModel.WaitDuration - 0.2f);
            }
            else
            {
                mainSequence.AppendInterval(m_viewModel.WaitDuration);
            }
            
            // Every type except DoubleScore flies: the particle object is switched off first, then
            // Join runs the move and the shrink to EndScale together over FlyDuration.
            if (m_viewModel.CurrentBoosterModel.BoosterType != NonConsumableLevelBoostType.DoubleScore)
            {
                mainSequence.AppendCallback(() =>
                {
                    m_viewModel.ParticleObject.SetActive(false);
                });
                
                mainSequence
                    .Append(PlayMoveTween())
                    .Join(PlayFlyScaleTween());
            }
            else
            {
                // DoubleScore never moves, so the zero end position the window controller assigns
                // it is never read. Instead it raises an event that makes the window fade its
                // double-score text over the same FadeDuration as this element's own fade.
                mainSequence.AppendCallback(() =>
                {
                    m_eventHolder.OnActivateDoubleScoreTextFade(m_viewModel.FadeDuration);
                });
                
                mainSequence.Append(PlayFadeTween());

                // The particle fade is joined to the element fade so both start together, but it
                // runs for its own ParticleFadeDuration.
                mainSequence.Join(PlayParticleFadeTween());
            }
            
            // Runs after the last tween of either branch; the window hooks its close delay onto
            // the last booster's OnCompleteAction, so that delay starts only once that booster has
            // finished and been hidden.
            mainSequence.AppendCallback(() =>
            {
                if (m_viewModel.CurrentBoosterModel.ShouldPlayParticleOnEnd)
                {
                    PlayParticleSplash();
                }
                
                m_viewModel.AnimatedElement.SetActive(false);
                m_viewModel.CurrentBoosterModel.OnCompleteAction?.Invoke();
            });
        }

        private Tween PlayShowScaleTween()
        {
            var tween = m_viewModel.AnimatedElement.transform.DOScale(m_viewModel.WaitScale, m_viewModel.SpawnDuration).
                SetEase(m_viewModel.ShowEasing)
                .SetRecyclable();

            return tween;
        }

        private Tween PlayPunchScaleTween()
        {
            var tween = m_viewModel.AnimatedElement.transform
                .DOPunchScale(m_viewModel.ScalePunchForce, m_viewModel.PunchScaleDuration, 0, 0f)
                .SetEase(m_viewModel.ScaleEasing)
                .SetRecyclable();

            return tween;
        }

        private Tween PlayMoveTween()
        {
            // Catmull-Rom points are the current position, a point 0.5 units left of it at its own
            // height but the end's depth, and the end position; e.g. start (2, 1, 0) and end (5,
            // 4, 3) give a middle point (1.5, 1, 3).
            var bezierPath = new []
            {
                m_viewModel.FlyingObject.transform.position,
                new Vector3(m_viewModel.FlyingObject.transform.position.x - 0.5f, m_viewModel.FlyingObject.transform.position.y, m_viewModel.CurrentBoosterModel.EndPosition.z),
                m_viewModel.CurrentBoosterModel.EndPosition
            };
            
            var tween = m_viewModel.FlyingObject.transform
                .DOPath(bezierPath, m_viewModel.FlyDuration, PathType.CatmullRom, PathMode.Ignore, 10)
                .SetEase(m_viewModel.FlyEasing)
                .SetRecyclable();

            return tween;
        }
        
        private Tween PlayFlyScaleTween()
        {
            var tween = m_viewModel.AnimatedElement.transform.DOScale(m_viewModel.EndScale, m_viewModel.FlyDuration).
                SetEase(m_viewModel.ScaleEasing)
                .SetRecyclable();

            return tween;
        }

        private Tween PlayFadeTween()
        {
            var tween = m_viewModel.ElementCanvasGroup.DOFade(0, m_viewModel.FadeDuration)
                .SetEase(m_viewModel.FadeEasing)
                .SetRecyclable();
                

            return tween;
        }
        
        private Tween PlayParticleFadeTween()
        {
            var tween = m_viewModel.ParticleFadeCanvasGroup.DOFade(0, m_viewModel.ParticleFadeDuration)
                .SetEase(m_viewModel.ParticleFadeEasing)
                .SetRecyclable();
            
            return tween;
        }

        private void PlayParticleSplash()
        {
        }
        
        private void SetBoosterRegularScaleValue()
        {
            // A lone booster hovers at 1.1 times normal size and several hover at normal size;
            // this is the target of the show tween.
            if (m_viewModel.TotalBoostersCount == 1)
            {
                m_viewModel.WaitScale = Vector3.one * 1.1f;
            }
            else
            {
                m_viewModel.WaitScale = Vector3.one;
            }
        }
    }
}
