/*
 * Carries the problem type that selects window content and the retry and close callbacks that the
 * mediators invoke on button clicks; either callback may be null.
 */
using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.UI.Window.AdressableProblemsWindow.RuntimeData
{
    public class AddressableProblemsRuntimeData : IAddressableProblemsRuntimeData
    {
        #region IAddressableProblemsRuntimeData Interface Properties

        public AdressableProblemType ProblemType { get; set; }

        public Action OnRetryAction { get; set; }

        public Action OnCloseAction { get; set; }

        #endregion
    }
}
