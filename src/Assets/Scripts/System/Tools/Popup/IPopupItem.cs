/*
 * Contract for one popup entry, initialized with its PopupType. It reports whether it is
 * triggered, available, showing its icon, and has ad charges. It shows itself with a close
 * callback and can be forced to show, given a trigger state and a respawn value, and have its
 * shown flags set, cleared or queried.
 */
using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.Popup
{
    public interface IPopupItem
    {
        bool IsTriggered { get; }
        
        void Initialize(PopupType type);
        void ShowPopup(Action onClose);
        bool IsAvailable();
        bool IsIconVisible();
        bool IsAdChargesAvailable();
        
        void ForceToShow();
        void ForceTriggerState(bool state);
        void SetRespawn(float value);
        void SetPopupShown();
        void RemovePopupShown();
        bool IsPopupShown();
        bool IsPopupShownOnce();
    }
}
