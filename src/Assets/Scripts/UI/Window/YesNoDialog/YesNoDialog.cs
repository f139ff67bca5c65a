/*
 * Hosts the yes/no dialog window and passes its view model, with the owning window set, to an
 * injected mediator. Initialize wires the yes and no buttons to the mediator's handlers. Every
 * Show calls the mediator's ExecutShow, so it runs on each opening and not only the first.
 */
using Assets.Scripts.UI.Window.YesNoDialog.Mediator;
using Assets.Scripts.UI.Window.YesNoDialog.Models;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.YesNoDialog
{
    public class YesNoDialog : BaseWindow
    {
        [SerializeField] private YesNoDialogViewModel m_vieModel;
        private IYesNoDialogMediator m_mediator;

        [Inject]
        public void Construct(IYesNoDialogMediator yesNoDialogMediator)
        {
            m_mediator = yesNoDialogMediator;

            m_vieModel.ThisWindow = this;
            m_mediator.SetModel(m_vieModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.ExecutShow();
        }

        public override void Close()
        {
            base.Close();
        }

        private void InitializeButtons()
        {
            m_vieModel.YesButton.onClick.AddListener(m_mediator.OnYesButtonClick);
            m_vieModel.NoButton.onClick.AddListener(m_mediator.OnNoButtanClick);
        }
    }
}
