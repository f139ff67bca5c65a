/*
 * Links the serialized decor view model to the application's SpecialEventsHolder in Awake. It then
 * shows the matching decor in OnEnable and hides it in OnDisable.
 */
using Assets.Scripts.Core.SpecialEvent.Events;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.SpecialEvent.EventsDecor
{
    public class EventsDecorElement : MonoBehaviour
    {
        [SerializeField] private EventsDecorViewModel m_viewModel;
        private EventsDecorController m_controller;

        private void Awake()
        {
            Construct();
        }

        /// <summary>
        /// For an active object Unity runs Awake before the first OnEnable, so the controller
        /// already exists when this is first called.
        /// </summary>
        private void OnEnable()
        {
            EnableDecorIfNeeded();
        }

        private void OnDisable()
        {
            DisableDecor();
        }

        private void Construct()
        {
            var specialEventsHolder = Singleton<ApplicationContainer>.Instance.SpecialEventsHolder;
            m_controller = new EventsDecorController(m_viewModel, specialEventsHolder);
        }

        private void EnableDecorIfNeeded()
        {
            m_controller.EnableDecorView();
        }

        private void DisableDecor()
        {
            m_controller.DisableDecorView();
        }
    }
}
