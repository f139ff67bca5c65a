/*
 * When given a part time event type, decides whether to open a window before continuing or to call
 * the finish callback at once. Only the type chosen in the inspector can open anything. For
 * Strongbox, the choice depends on the crystal count and two GameState keys.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.PartTimeEvents
{
    public class PartTimeEventController : MonoBehaviour
    {
        [SerializeField]
        private System.Application.PartTimeEventType m_currentEvent;

        public void CheckAndCallCurrentEvent(System.Application.PartTimeEventType  eventType, Action onFinish)
        {
            // onFinish may be null; each path below either invokes it with ?. or hands it to the
            // fill window handler.
            ActivateCurrentEventWindow(eventType, onFinish);
        }

        /// <summary>
        /// Any event type other than the one set in the inspector finishes at once; a matching type
        /// other than Strongbox also finishes at once.
        /// </summary>
        private void ActivateCurrentEventWindow(System.Application.PartTimeEventType eventType, Action onFinish)
        {
            if (m_currentEvent != eventType)
            {
                onFinish?.Invoke();
                return;
            }

            if (eventType == System.Application.PartTimeEventType.Strongbox)
            {
                ShowStrongBoxFillWindow(onFinish);
            }
            else
            {
                onFinish?.Invoke();
            }
        }

        private void ShowStrongBoxFillWindow(Action onFinish)
        {
            var boxMaxCrystalCap = Singleton<System.Application.ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS;
            var profileCrystals = Singleton<System.Application.ApplicationContainer>.Instance.DataBaseHolder.Profiles
                .CurrentProfile.StrongBoxCrystalCount;
            // The box counts as full once the profile's crystals reach the cap, so 50 crystals
            // against a cap of 50 is full.
            var isBoxFilled = profileCrystals >= boxMaxCrystalCap;

            // The fill window opens only when the first shown key exists and the fill unavailable
            // key does not.
            var wasShown = Singleton<System.Application.ApplicationContainer>.Instance.DataBaseHolder.GameState
                .HasKey(Singleton<System.Application.ApplicationContainer>.Instance.GlobalConst.STRONGBOX_FIRST_SHOWN);
            var fillTimerDone = !Singleton<System.Application.ApplicationContainer>.Instance.DataBaseHolder.GameState
                .HasKey(Singleton<System.Application.ApplicationContainer>.Instance.GlobalConst
                .STRONGBOX_FILL_UNAVAILABLE);

            if (wasShown && fillTimerDone)
            {
                // The callback is passed to this handler rather than invoked here, so finishing is
                // left to the handler.
                Singleton<System.Application.ApplicationContainer>.Instance.EventHolder.OnShowSafeFillWindow(onFinish);
            }
            else
            {
                onFinish?.Invoke();
            }

            // Checked after the window decision, so the call on which the box becomes full can
            // still open the window. Later calls find the fill unavailable key set and finish at
            // once.
            if (isBoxFilled)
            {
                Singleton<System.Application.ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                    Singleton<System.Application.ApplicationContainer>.Instance.GlobalConst
                    .STRONGBOX_FILL_UNAVAILABLE, 1);
            }
        }
    }
}
