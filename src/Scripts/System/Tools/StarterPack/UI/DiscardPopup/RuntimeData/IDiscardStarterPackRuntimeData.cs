/*
 * Data model holding two read-only actions, one for watching an ad and one for discarding.
 */
using System;
using Assets.Scripts.UI.Window;

namespace Scripts.System.Tools.StarterPack.UI.DiscardPopup.RuntimeData
{
    public interface IDiscardStarterPackRuntimeData : IDataModel
    {
        public Action OnWatchAdAction { get; }
        public Action OnDiscardAction { get; }
    }
}
