using System;

namespace Assets.Scripts.UI.Window.DailyOfferEnd.RuntimeData
{
    /// <summary>
    /// Represents the runtime data of the Daily Offer End window.
    /// </summary>
    public interface IDailyOfferEndRuntimeData : IDataModel
    {
        /// <summary>
        /// Action run once the end window closes.
        /// </summary>
        Action OnCloseAction { get; }
    }
}
