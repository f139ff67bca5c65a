/*
 * Drives the character shown on the level-complete window for one-shot levels: it toggles her
 * object, slides her rect between two anchors and plays Spine clips in a timed chain. SetUp must
 * run first, since UpdateElement reads the flag it stores; with the default false flag,
 * UpdateElement only hides the object. A win or a loss starts the same pattern: a slide in, then
 * the potion fill clip, the result clip and a looped idle, each started after the previous clip's
 * duration, then an optional slide out. All tweens use unscaled time, so they still run while
 * Time.timeScale is zero.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools.SpineTools;
using DG.Tweening;
using UI.Window.LevelComplete.Elements.OneShot.ViewModel;
using UnityEngine;

namespace UI.Window.LevelComplete.Elements.OneShot.Mediator
{
    public class OneShotLevelCompleteMediator : IOneShotLevelCompleteMediator
    {
        private readonly IOneShotLevelCompleteViewModel m_viewModel;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;
        private readonly UISpineAnimationService m_animationService;

        /// <summary>
        /// Set only by SetUp; it is false until then, which makes UpdateElement hide the object and
        /// return.
        /// </summary>
        private bool m_isOneShotLevelActive;
        
        public OneShotLevelCompleteMediator(IOneShotLevelCompleteViewModel viewModel, DataBaseHolder dataBaseHolder, GlobalConst globalConst)
        {
            m_viewModel = viewModel;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
            // The Spine service is bound to the view model's animator here, so AliceAnimator must
            // already be assigned when the mediator is built.
            m_animationService = new UISpineAnimationService(m_viewModel.AliceAnimator);
        }

        public void SetUp(bool isOneHitLevel)
        {
            m_isOneShotLevelActive = isOneHitLevel;
        }
        
        public void UpdateElement(bool isWin)
        {
            // Switching visibility first means a level that is not one-shot still gets its object
            // hidden before the early return.
            SwitchOneShotWindowView();
            if (!m_isOneShotLevelActive)
            {
                return;
            }

            m_viewModel.AnimatedAliceRect.anchoredPosition = m_viewModel.AliceAnimationPosition.anchoredPosition;
            if (isWin)
            {
                PlayWinAnimation();
            }
            else
            {
                PlayLooseAnimation();
            }
        }

        /// <summary>
        /// Slides from the shown anchor to the hidden one and deactivates the object at the end; it
        /// does not check the one-shot flag.
        /// </summary>
        public void ForceHideAnimation()
        {
            PlayMoveAnimation(true, m_viewModel.AliceAnimationHidden.anchoredPosition);
        }
        
        public void CloseElement()
        {
            DisableOneShotView();
        }
        
        private void SwitchOneShotWindowView()
        {
            if (m_isOneShotLevelActive)
            {
                EnableOneShotView();
            }
            else
            {
                DisableOneShotView();
            }
        }
        
        private void EnableOneShotView()
        {
            m_viewModel.AnimatedAliceObject.SetActive(true);
        }
        
        private void DisableOneShotView()
        {
            m_viewModel.AnimatedAliceObject.SetActive(false);
        }
        
        private void PlayWinAnimation()
        {
            PlayMoveAnimation(false, m_viewModel.AliceAnimationPosition.anchoredPosition);
            // Each interval equals the duration of the clip just started, so the next clip begins
            // when the previous one ends. With clips of 1 s, 2 s and 1.5 s, the optional hide
            // starts 4.5 s after the call, while the idle clip keeps looping.
            Sequence sequence = DOTween.Sequence().SetUpdate(true);
            sequence.AppendCallback(() => TriggerNewAnimation(m_viewModel.PotionFillAnimation, false));
            sequence.AppendInterval(m_viewModel.PotionFillAnimation.Animation.Duration);
            sequence.AppendCallback(() => TriggerNewAnimation(m_viewModel.WinAnimation, false));
            sequence.AppendInterval(m_viewModel.WinAnimation.Animation.Duration);
            sequence.AppendCallback(() => TriggerNewAnimation(m_viewModel.WinAnimationIdle, true));
            sequence.AppendInterval(m_viewModel.WinAnimationIdle.Animation.Duration);
            // Runs after one pass of the looped idle; when the flag is off, the character stays in
            // place, looping idle.
            sequence.AppendCallback(() =>
            {
                if (m_viewModel.HideAfterWinAnimationEnd)
                {
                    PlayMoveAnimation(true, m_viewModel.AliceAnimationHidden.anchoredPosition);
                }
            });
            sequence.Play();
        }

        private void PlayLooseAnimation()
        {
            Vector3 endPosition = m_viewModel.AliceAnimationPosition.anchoredPosition;
            
            // Off iPad the target x is doubled: an anchor at x 150 becomes 300, and x -80 becomes
            // -160; y is kept.
            if (!Singleton<ApplicationContainer>.Instance.IsIpad)
            {
                endPosition.x *= 2f;
            }
            
            PlayMoveAnimation(false, endPosition);
            Sequence sequence = DOTween.Sequence().SetUpdate(true);
            sequence.AppendCallback(() => TriggerNewAnimation(m_viewModel.PotionFillAnimation, false));
            sequence.AppendInterval(m_viewModel.PotionFillAnimation.Animation.Duration);
            sequence.AppendCallback(() => TriggerNewAnimation(m_viewModel.LooseAnimation, false));
            sequence.AppendInterval(m_viewModel.LooseAnimation.Animation.Duration);
            sequence.AppendCallback(() => TriggerNewAnimation(m_viewModel.LooseAnimationIdle, true));
            sequence.AppendInterval(m_viewModel.LooseAnimationIdle.Animation.Duration);
            sequence.AppendCallback(() =>
            {
                if (m_viewModel.HideAfterLooseAnimationEnd)
                {
                    PlayMoveAnimation(true, m_viewModel.AliceAnimationHidden.anchoredPosition);
                }
            });
            sequence.Play();
        }
        
        private void TriggerNewAnimation(Spine.Unity.AnimationReferenceAsset clip, bool isLooped)
        {
            m_animationService.SetAnimation(clip, isLooped);
        }

        /// <summary>
        /// Snaps the rect to the opposite anchor before tweening, so every move starts from a known
        /// place: a show starts at the hidden anchor, and a hide starts at the shown anchor. A hide
        /// also deactivates the object when the 0.5 s tween ends and puts the rect back at the
        /// shown anchor.
        /// </summary>
        private void PlayMoveAnimation(bool hide, Vector3 endPosition)
        {
            Action onCompleteAction = null;
            if (hide)
            {
                m_viewModel.AnimatedAliceRect.anchoredPosition = m_viewModel.AliceAnimationPosition.anchoredPosition;
                onCompleteAction = () =>
                {
                    DisableOneShotView();
                    m_viewModel.AnimatedAliceRect.anchoredPosition = m_viewModel.AliceAnimationPosition.anchoredPosition;
                };
            }
            else
            {
                m_viewModel.AnimatedAliceRect.anchoredPosition = m_viewModel.AliceAnimationHidden.anchoredPosition;
            }

            // onCompleteAction stays null for a show, and the null-conditional call makes the
            // completion do nothing then.
            m_viewModel.AnimatedAliceRect.DOAnchorPos(endPosition, 0.5f).SetUpdate(true).OnComplete(() => onCompleteAction?.Invoke()).Play();
        }
    }
}
