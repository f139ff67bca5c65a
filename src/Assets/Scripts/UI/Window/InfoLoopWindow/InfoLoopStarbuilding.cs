/*
 * Variant of the info loop window backed by IInfoLoopStarbuildingMediator and sharing
 * InfoLoopViewModel. Wiring matches InfoLoop, except that Close calls the mediator before
 * base.Close, so the mediator's close work runs before the window itself closes.
 */
using Assets.Scripts.UI.Window.InfoLoopWindow.Mediator;
using Assets.Scripts.UI.Window.InfoLoopWindow.Models;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.InfoLoopWindow
{
    public class InfoLoopStarbuilding : BaseWindow
    {
        [SerializeField] private InfoLoopViewModel m_vieModel = null;

        private IInfoLoopStarbuildingMediator m_mrdiator;

        [Inject]
        public void Construct(IInfoLoopStarbuildingMediator infoLoopStarbuildingMediator)
        {
            m_mrdiator = infoLoopStarbuildingMediator;
            m_vieModel.ThisWindow = this;
            m_mrdiator.SetModel(m_vieModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButton();
        }

        public override void Show()
        {
            base.Show();
            m_mrdiator.ExecutShow();
        }

        private void InitializeButton()
        {
            m_vieModel.BuutonClose.onClick.AddListener(m_mrdiator.OnClose);
        }

        public override void Close()
        {
            m_mrdiator.ExecutClose();
            base.Close();
        }
    }
}
