/*
 * Handles the rate-us window's two buttons. Both close the window through the event holder and
 * then run the optional callback from runtime data, and the rate button also stores a flag in game
 * state. SetModel must run before any click, because both handlers read ThisWindow from the view
 * model.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.RateUsWindow.RuntimeData;
using Assets.Scripts.UI.Window.RateUsWindow.ViewModel;
using UnityEngine;

namespace Assets.Scripts.UI.Window.RateUsWindow.Mediator
{
    public class RateUsWindowMediator : IRateUsWindowMediator, IMediator
    {
        private readonly IRateUsWindowRuntimeData m_rateUsWindowRuntimeData;
        private readonly EventHolder m_eventHolder;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;

        private IRateUsWindowViewModel m_viewModel;

        public RateUsWindowMediator(IRateUsWindowRuntimeData rateUsWindowRuntimeData, EventHolder eventHolder, DataBaseHolder dataBaseHolder, GlobalConst globalConst)
        {
            m_rateUsWindowRuntimeData = rateUsWindowRuntimeData;
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The as cast yields null for a model of another type, and the click handlers would
            // then throw on ThisWindow.
            m_viewModel = viewModel as IRateUsWindowViewModel;
        }

        public void OnCloseButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            // The callback is optional; the null-conditional call skips it when none was set.
            m_rateUsWindowRuntimeData.OnCloseOrTriggeredAction?.Invoke();
        }

        public void OnRateButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            m_rateUsWindowRuntimeData.OnCloseOrTriggeredAction?.Invoke();
            // Runs after the close event and the callback, storing 1 under the RATEUS_SETTED key;
            // the close button never writes it.
            m_dataBaseHolder.GameState.SetState(m_globalConst.RATEUS_SETTED, 1);
        }
    }
}
