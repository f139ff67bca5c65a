// Stand-in for the SimpleScrollSnap asset (DanielLochner.Assets.SimpleScrollSnap): a snapping panel list that draws nothing; going to a panel reports and lands at once.
using UnityEngine;
using UnityEngine.Events;

namespace DanielLochner.Assets.SimpleScrollSnap
{
    public class SimpleScrollSnap : MonoBehaviour
    {
        /// <summary>The panel shown when the list starts.</summary>
        public int startingPanel;

        /// <summary>Reported when a panel is chosen as the target.</summary>
        public UnityEvent onPanelSelecting = new UnityEvent();
        /// <summary>Reported when the list starts to move towards another panel.</summary>
        public UnityEvent onPanelChanging = new UnityEvent();
        /// <summary>Reported when the list has landed on the target panel.</summary>
        public UnityEvent onPanelSelected = new UnityEvent();

        private bool m_started;
        private int m_targetPanel, m_currentPanel;

        public int TargetPanel => m_started ? m_targetPanel : startingPanel;
        public int CurrentPanel => m_started ? m_currentPanel : startingPanel;

        private void Start()
        {
            EnsureStarted();
        }

        /// <summary>
        /// Moves to the panel; going to the target it already has does nothing. A listener that sends
        /// the list to another panel while it reports takes over, and the later reports are its.
        /// </summary>
        public void GoToPanel(int panelNumber)
        {
            EnsureStarted();
            if (panelNumber == m_targetPanel) return;
            m_targetPanel = panelNumber;
            onPanelSelecting.Invoke();
            if (m_targetPanel != panelNumber) return;
            if (m_currentPanel != panelNumber) onPanelChanging.Invoke();
            if (m_targetPanel != panelNumber) return;
            m_currentPanel = panelNumber;
            onPanelSelected.Invoke();
        }

        private void EnsureStarted()
        {
            if (m_started) return;
            m_started = true;
            m_targetPanel = m_currentPanel = startingPanel;
        }
    }
}
