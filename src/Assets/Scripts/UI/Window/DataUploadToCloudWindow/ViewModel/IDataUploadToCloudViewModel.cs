using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.UI.Window.DataUploadToCloudWindow.ViewModel
{
	/// <summary>
	/// Contains all UI elements needed for the window.
	/// Implements IViewModel.
	/// </summary>
	public interface IDataUploadToCloudViewModel : IViewModel
	{
		/// <summary>
		/// The progress bar exhibited on the window.
		/// </summary>
		Image ProgressBarImage { get; }
		
		/// <summary>
		/// The duration of each step in seconds.
		/// </summary>
		float AnimationTime { get; }
		
		/// <summary>
		/// Header TextMeshProUGui element to display generic
		/// data uploading message.
		/// </summary>
		public TextMeshProUGUI HeaderText { get; }

		/// <summary>
		/// Message TextMeshProUGui element to display generic
		/// data uploading message.
		/// </summary>
		public TextMeshProUGUI MessageText { get; }
	}
}
