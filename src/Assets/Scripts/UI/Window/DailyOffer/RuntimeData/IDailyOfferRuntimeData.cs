using System;

namespace Assets.Scripts.UI.Window.DailyOffer.RuntimeData
{
    /// <summary>
    /// Interface to the runtime (local) serialized data used in this window.
    /// </summary>
    public interface IDailyOfferRuntimeData : IDataModel
    {
        /// <summary>
        /// Action run when the window closes or triggers its follow-up, so one callback covers both
        /// exits.
        /// </summary>
        Action OnCloseOrTriggerAction { get; }
    }
}
