/*
 * Popup data model carrying one read-only Action for closing the popup.
 */
using System;
using Assets.Scripts.UI.Window;

namespace Scripts.System.Tools.SnakeOfferFeature.UI.Popup.RuntimeData
{
    public interface ISnakeOfferPopupRuntimeData : IDataModel
    {
        public Action OnClosePopupAction { get; }
    }
}
