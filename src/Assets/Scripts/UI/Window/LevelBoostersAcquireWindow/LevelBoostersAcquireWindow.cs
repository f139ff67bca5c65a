/*
 * Window shell for the booster-acquire animation: it builds the controller on Construct, hands it
 * the boosters on Initialize, and forwards Show and Close. The last booster's completion starts a
 * one-second coroutine that asks the event holder to close this window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.UI.Window.LevelBoostersAcquireWindow
{
    public class LevelBoostersAcquireWindow : ObjectWindow
    {
        #region Fields

        [UnityEngine.SerializeField] private LevelBoostersAcquireViewModel m_viewModel;

        private LevelBoostersAcquireController m_controller;
        private System.Tools.EventHolder m_eventHolder;
        
        #endregion
        
        #region Public fields

        public override bool IsModal { get; }

        #endregion
        
        
        public void Construct()
        {
            m_eventHolder = Singleton<ApplicationContainer>.Instance.EventHolder;
            m_controller = new LevelBoostersAcquireController(m_viewModel, m_eventHolder);
        }

        public void Initialize(List<AnimatedAcquireBoosterModel> currentBoosters)
        {
            m_viewModel.CurrentBoosters = currentBoosters;

            // Enumerable.Last throws on an empty list, so at least one booster is required; +=
            // keeps any completion action the caller already set.
            var lastBooster =  m_viewModel.CurrentBoosters.Last();
            lastBooster.OnCompleteAction += StartDelayedCloseAction;
            
            m_controller.Initialize();
        }

        public override void Show(bool needShowFadePanel)
        {
            base.Show(needShowFadePanel);
            m_controller.Show(needShowFadePanel);
        }

        public override void Close()
        {
            // The controller unsubscribes and hides the fade panel before this GameObject is
            // destroyed.
            base.Close();
            m_controller.Close();
            Destroy(gameObject);
        }

        private void CloseAcquireWindow()
        {
            m_eventHolder.OnWindowClose(this, true);
        }

        private void StartDelayedCloseAction()
        {
            StartCoroutine(DelayedCloseWindowAction());
        }
        
        private IEnumerator DelayedCloseWindowAction()
        {
            // Uses scaled time, counted from the moment the last booster's sequence ends.
            yield return new UnityEngine.WaitForSeconds(1f);
            
            CloseAcquireWindow();
        }
    }
}
