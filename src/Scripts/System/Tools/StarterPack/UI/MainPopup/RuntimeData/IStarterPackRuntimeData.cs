/*
 * Data model holding one read-only Action for when the popup exits.
 */
using System;
using Assets.Scripts.UI.Window;

namespace Scripts.System.Tools.StarterPack.UI.MainPopup.RuntimeData
{
    public interface IStarterPackRuntimeData : IDataModel
    {
        public Action OnExitAction { get; }
    }
}
