/*
 * Unity component for one flying booster: it builds its controller around the scene-wide event
 * holder, passes the model and the booster count to it, and destroys its own GameObject on close.
 * Construct must run before Initialize.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using UnityEngine;

namespace Assets.Scripts.UI.Window.LevelBoostersAcquireWindow.Element
{
    public class FlyingBoosterElement : MonoBehaviour
    {
        [SerializeField] private FlyingBoosterViewModel m_viewModel;
        
        private FlyingBoosterController m_controller;

        public void Construct()
        {
            var eventHolder = Singleton<ApplicationContainer>.Instance.EventHolder;
            m_controller = new FlyingBoosterController(m_viewModel, eventHolder);
        }

        public void Initialize(AnimatedAcquireBoosterModel model, int totalBoostersCount)
        {
            // The total count is stored for the controller, which uses it to pick the hover scale.
            m_viewModel.CurrentBoosterModel = model;
            m_viewModel.TotalBoostersCount = totalBoostersCount;
            
            m_controller.Initialize();
        }

        public void Show()
        {
            m_controller.Show();
        }

        public void Close()
        {
            m_controller.Close();
            Destroy(gameObject);
        }
    }
}
