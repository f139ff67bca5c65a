/*
 * A scene component that owns an event bubble controller built over its Inspector-assigned view
 * model and the application's loose-priority hub. Construct must run first, then Initialize with
 * the one-shot flag, then Show with the level. Close forwards to the controller's Dispose.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.Core.NewLevels.Models;
using UnityEngine;

namespace Assets.Scripts.UI.Window.EventBubble
{
    public class EventBubbleElement : MonoBehaviour
    {
        [SerializeField] private EventBubbleViewModel m_viewModel;

        private EventBubbleController m_controller;
        
        public void Construct()
        {
            var loosePriorityHub = Singleton<ApplicationContainer>.Instance.LoosePriorityHub;
            m_controller = new EventBubbleController(m_viewModel, loosePriorityHub);
        }

        public void Initialize(bool isOneShotLevel)
        {
            m_controller.Initialize(isOneShotLevel);
        }
        
        public void Show(LevelDataModel levelModel)
        {
            m_controller.Execute(levelModel);
        }

        public void Close()
        {
            m_controller.Dispose();
        }
    }
}
