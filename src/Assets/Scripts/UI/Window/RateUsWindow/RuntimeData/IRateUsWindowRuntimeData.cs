/*
 * Carries the single Action handed to the rate-us window for its close or triggered outcome.
 */
namespace Assets.Scripts.UI.Window.RateUsWindow.RuntimeData
{
    using global::System;

    public interface IRateUsWindowRuntimeData : IDataModel
    {
        Action OnCloseOrTriggeredAction { get; }
    }
}
