/*
 * Popup controller contract keyed by PopupType, whose methods parallel IPopupItem's members.
 * Shown-state set, remove and query also accept a GameEventType key. Initialize is the only member
 * that takes no popup key.
 */
using System;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.Popup
{
    public interface IPopupShowController
    {
        void Initialize();
        void SetPopupShown(PopupType type);
        void SetPopupShown(GameEventType type);
        void RemovePopupShown(PopupType type);
        void RemovePopupShown(GameEventType type);
        bool IsPopupShown(PopupType type);
        bool IsPopupShown(GameEventType type);
        bool IsPopupShownOnce(PopupType type);
        bool IsPopupAvailable(PopupType type);
        bool IsPopupIconVisible(PopupType type);
        bool IsPopupAdAvailable(PopupType type);
        /// <summary>
        /// onClose defaults to null, so callers may leave out the close callback.
        /// </summary>
        void ShowPopup(PopupType type, Action onClose = null);
        void ForcePopupToShow(PopupType type);
        void ForcePopupTriggerState(PopupType type, bool state);
        void SetPopupRespawn(PopupType type, float respawn);
    }
}
