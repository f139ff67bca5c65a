/*
 * Shared mediator for info loop windows: show starts the tap-to-continue pulse, close ends its
 * running routine, and OnClose asks EventHolder to close the window. Each animator call is skipped
 * when no animator is assigned.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.InfoLoopWindow.Models;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.InfoLoopWindow.Mediator
{
    public class InfoLoopMediator : IInfoLoopMediator
    {
        private IInfoLoopViewModel m_viewModel;

        public void SetModel(IViewModel viewModel)
        {
            // A model that is not an IInfoLoopViewModel leaves the field null.
            m_viewModel = viewModel as IInfoLoopViewModel;
        }

        public void ExecutShow()
        {
            if (m_viewModel.TapToContinueAnimator != null)
            {
                m_viewModel.TapToContinueAnimator.PlayScalePulseAnimation();
            }
        }

        public void ExecutClose()
        {
            if (m_viewModel.TapToContinueAnimator != null)
            {
                m_viewModel.TapToContinueAnimator.EndCurrentRoutine();
            }
        }

        public void OnClose()
        {
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }
    }
}
