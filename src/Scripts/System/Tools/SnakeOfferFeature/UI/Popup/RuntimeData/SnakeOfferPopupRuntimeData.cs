using Assets.Scripts.UI.Window;
using System;


namespace Scripts.System.Tools.SnakeOfferFeature.UI.Popup.RuntimeData
{
    /// <summary>
    /// Хранит динамически меняющиеся данные, положенные в основу вьюхи
    /// </summary>
    public class SnakeOfferPopupRuntimeData : ISnakeOfferPopupRuntimeData
    {
        /// <summary>
        /// The action to invoke when the popup closes. It stays null until someone assigns it.
        /// </summary>
        public Action OnClosePopupAction { get; set; }
    }
}
