/*
 * Drives a cloud upload window whose progress bar moves forward one step for each finished part
 * and closes the window when the bar reaches full. SetModel supplies the view, SetUpWindow copies
 * the runtime header and message into the labels and empties the bar, and SetPartsCount sets how
 * many steps make up the whole. Each UpdateWindowProgressBar call raises the used-part counter and
 * restarts a coroutine on the host window. That coroutine eases the fill from its last value to
 * the new fraction.
 */
using System;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.DataUploadToCloudWindow.RuntimeData;
using Assets.Scripts.UI.Window.DataUploadToCloudWindow.ViewModel;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.Window.DataUploadToCloudWindow.Mediator
{
	public class DataUploadToCloudMediator : IDataUploadToCloudMediator
	{
		private readonly EventHolder m_eventHolder;
		private readonly IDataUploadToCloudRuntimeData m_runtimeData;
		private IDataUploadToCloudViewModel m_viewModel;
		private float m_progressBarCurrentValue;
		private float m_progressBarTargetValue;
		private float m_progressBarMaxValue;
		private int m_partsCount;
		private int m_usedParts;

		private Coroutine m_animator;

		public DataUploadToCloudMediator(EventHolder eventHolder, IDataUploadToCloudRuntimeData runtimeData)
		{
			m_eventHolder = eventHolder;
			m_runtimeData = runtimeData;
		}

		/// <summary>
		/// The model must implement IDataUploadToCloudViewModel, otherwise the cast leaves the view
		/// model null.
		/// </summary>
		public void SetModel(IViewModel viewModel)
		{
			m_viewModel = viewModel as IDataUploadToCloudViewModel;
		}

		/// <summary>
		/// Set this to a positive count before the first progress update, because it is the divisor
		/// of the fill fraction.
		/// </summary>
		public void SetPartsCount(int count)
		{
			m_partsCount = count;
		}

		public void SetUpWindow()
		{
			m_viewModel.HeaderText.text = m_runtimeData.HeaderText;
			m_viewModel.MessageText.text = m_runtimeData.MessageText;
			m_viewModel.ProgressBarImage.fillAmount = 0f;
		}

		public void UpdateWindowProgressBar()
		{
			m_usedParts++;
			// Example: with 4 parts, the third call gives 3/4 = 0.75. The float cast stops integer
			// division from truncating this to 0.
			float fillAmount = (float) m_usedParts / m_partsCount;

			// Stopping the running animation keeps two coroutines from writing the fill at once.
			// The new one starts from wherever the old one left m_progressBarCurrentValue.
			if (m_animator != null)
			{
				m_viewModel.ThisWindow.StopCoroutine(m_animator);
			}
			
			m_animator = m_viewModel.ThisWindow.StartCoroutine(AnimateSlider(fillAmount));
		}

		private void CloseWindow()
		{
			m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
		}
		
		/// <summary>
		/// Moves the fill toward the target over AnimationTime seconds, one lerp step per frame.
		/// The loop exits once the elapsed time reaches AnimationTime, so the last value it writes
		/// is just short of the target.
		/// </summary>
		private IEnumerator AnimateSlider(float target)
		{
			float timeLeft = 0f;
			float startValue = m_progressBarCurrentValue;
			float endValue = target;

			while (timeLeft < m_viewModel.AnimationTime)
			{
				m_progressBarCurrentValue = Mathf.Lerp(startValue, endValue, timeLeft / m_viewModel.AnimationTime);
				m_viewModel.ProgressBarImage.fillAmount = m_progressBarCurrentValue;
				timeLeft += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			// The window closes only when the target is 1 within 0.001, that is, after the final
			// part. An animation stopped by a newer update never reaches this check.
			if (Math.Abs(target - 1f) < 0.001f)
			{
				CloseWindow();
			}
		}
	}
}
