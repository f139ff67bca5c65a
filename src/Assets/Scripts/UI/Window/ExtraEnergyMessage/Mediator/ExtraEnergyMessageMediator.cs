/*
 * Drives the extra-energy window. On show, it animates the energy counter upward from 72 toward
 * 108 over about two seconds while pulsing its scale, and starts the tap-to-continue pulse if one
 * is assigned. On close, it fires the data model's OnClose callback and stops that pulse. The
 * close button only asks the application's event holder to close the window. SetModel must be
 * called before any other member, because each of them reads the view model.
 */
using System.Collections;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.ExtraEnergyMessage.Models;
using UnityEngine;

namespace Assets.Scripts.UI.Window.ExtraEnergyMessage.Mediator
{
    public class ExtraEnergyMessageMediator : IExtraEnergyMessageMediator
    {
        private IExtraEnergyMessageViewModel m_viewModel;
        private ExtraEnergyMessageDataModel m_dataModel;

        public void SetModel(IViewModel viewModel)
        {
            // A model that does not implement IExtraEnergyMessageViewModel becomes null here, and
            // every later member dereferences m_viewModel.
            m_viewModel = viewModel as IExtraEnergyMessageViewModel;
        }

        public ExtraEnergyMessageMediator(ExtraEnergyMessageDataModel extraEnergyMessageDataModel)
        {
            m_dataModel = extraEnergyMessageDataModel;
        }

        public void ExecutClose()
        {
            m_dataModel.OnClose?.Invoke();

            if(m_viewModel.TapToContinueAnimator != null)
            {
                m_viewModel.TapToContinueAnimator.EndCurrentRoutine();
            }
        }

        public void ExecutShow()
        {
            // The coroutine is owned by the window's MonoBehaviour, so Unity stops it if that
            // window is deactivated or destroyed.
            m_viewModel.ThisWindow.StartCoroutine(EnergyAnimation());

            if (m_viewModel.TapToContinueAnimator != null)
            {
                m_viewModel.TapToContinueAnimator.PlayScalePulseAnimation();
            }
        }

        public void OnClose()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }

        private IEnumerator EnergyAnimation()
        {
            var startEnergyValue = 72f;
            var energyValue = startEnergyValue;
            var endEnergyValue = 108f;

            var duration = 2f;

            m_viewModel.EnergyCounter.text = energyValue.ToString();

            var movingTime = 0f;

            // Runs once per frame until elapsed time passes two seconds. With 0.5 s frames,
            // progress goes 0, 0.25, 0.5, 0.75, 1 and the last frame shows 108. With uneven
            // frames, the last progress can fall just short of 1.
            while (movingTime <= duration)
            {
                var durationLineProgress = movingTime / duration;

                energyValue = Mathf.Lerp(startEnergyValue, endEnergyValue, Sinus(durationLineProgress));

                m_viewModel.EnergyCounter.text = $"{Mathf.Round(energyValue)}/{Singleton<ApplicationContainer>.Instance.EnergyController.MaxEnergy}";

                var pulsation = SinusPulsation(durationLineProgress);
                // Pulsation stays in [0, 1], so the counter's scale moves between 1 and 1.3.
                m_viewModel.EnergyCounter.transform.localScale = Vector3.one + Vector3.one * 0.3f * pulsation;

                movingTime += Time.deltaTime;

                yield return null;
            }
        }

        private float Sinus(float t)
        {
            // Ease-in-out curve that maps 0 to 0, 0.5 to 0.5 and 1 to 1, with zero slope at both
            // ends.
            return (Mathf.Cos(t * Mathf.PI - Mathf.PI) + 1f) / 2f;
        }

        private float SinusPulsation(float t)
        {
            // Same curve at six times the rate, giving three rises and falls over t in [0, 1]. It
            // peaks at 1/6, 1/2 and 5/6 and returns to 0 at 1/3, 2/3 and 1, so the scale ends at
            // 1.
            return (Mathf.Cos(t * 6f * Mathf.PI - Mathf.PI) + 1f) / 2f;
        }
    }
}
