/*
 * Data for the addressable problems window: the problem type plus the retry and close callbacks.
 */
using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.UI.Window.AdressableProblemsWindow.RuntimeData
{
    public interface IAddressableProblemsRuntimeData : IDataModel
    {
        AdressableProblemType ProblemType { get; }
        Action OnRetryAction { get; }
        Action OnCloseAction { get; }
    }
}
