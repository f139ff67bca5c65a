/*
 * Controls a pending window: it closes the window through the event holder, either at once or
 * after a delay, and runs a looping fade animation over spinner elements while shown.
 * DisplayWindow builds the looping sequence and WindowClosed completes and kills it, so the two
 * pair up. SetModel must run first, since both paths read the stored view model.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PendingWindow.ViewModel;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI.Window.PendingWindow.Mediator
{
    public class PendingWindowMediator : IPendingWindowMediator
    {
        private readonly EventHolder m_eventHolder;
        private IPendingWindowViewModel m_viewModel;
        private Sequence m_spinnerPendingSequence;

        public PendingWindowMediator(EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
        }

        public void SetModel(IViewModel viewModel) =>
            m_viewModel = viewModel as IPendingWindowViewModel;

        public void OnCloseButtonClick() =>
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);

        public void OnCloseInTimeButtonClick(float time)
        {
            Sequence timer = DOTween.Sequence();
            // Independent update runs the delay on unscaled time, so a time scale of zero does not
            // hold the window open; e.g. time 2 closes it after two real seconds.
            timer.SetUpdate(true);
            timer.AppendInterval(time)
                .AppendCallback(() =>
                {
                    timer.Kill();
                    m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                });
        }

        public void WindowClosed() => StopSpinnerSequence();

        public void DisplayWindow() => StartSpinnerAnimation();

        private void StartSpinnerAnimation()
        {
            m_spinnerPendingSequence = DOTween.Sequence();
            // A loop count of -1 repeats forever until StopSpinnerSequence kills it.
            // SetUpdate(true) keeps it animating while the time scale is zero.
            m_spinnerPendingSequence.SetLoops(-1);
            m_spinnerPendingSequence.SetEase(Ease.Linear);
            m_spinnerPendingSequence.SetUpdate(true);
            // Elements animate one after another: fade to, wait, fade back, then the next element.
            // With three elements, 0.2 s fades and a 0.1 s interval, one loop takes 3 × (0.2 + 0.1
            // + 0.2) = 1.5 s.
            foreach (CanvasGroup element in m_viewModel.SpinnerCanvasElements)
            {
                m_spinnerPendingSequence.Append(AnimateSpinnerElement(element, m_viewModel.FadeToEndValue, m_viewModel.FadeToDuration, m_viewModel.FadeToEase));
                m_spinnerPendingSequence.AppendInterval(m_viewModel.IntervalBetweenTweens);
                m_spinnerPendingSequence.Append(AnimateSpinnerElement(element, m_viewModel.FadeFromEndValue, m_viewModel.FadeFromDuration, m_viewModel.FadeFromEase));
            }
        }

        private void StopSpinnerSequence()
        {
            m_spinnerPendingSequence.Complete();
            m_spinnerPendingSequence.Kill();
        }

        private Tween AnimateSpinnerElement(CanvasGroup element, float endValue,
            float duration, Ease ease)
        {
            Tween animatedSpinnerElement = element.DOFade(endValue, duration);
            animatedSpinnerElement.SetEase(ease);
            // Each fade kills itself once it finishes.
            animatedSpinnerElement.OnComplete(() => { animatedSpinnerElement.Kill(); });
            return animatedSpinnerElement;
        }
    }
}
