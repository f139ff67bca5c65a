namespace Assets.Scripts.UI.Window.DataUploadToCloudWindow.Mediator
{
	/// <summary>
	/// Mediator for the data uploading window, implementing
	/// IMediator. Handles the setup of the data upload
	/// window, as well as interactions with the progress bar and
	/// data upload commands flow.
	/// </summary>
	public interface IDataUploadToCloudMediator : IMediator
	{
		/// <summary>
		/// Saves the total number of data parts to upload.
		/// </summary>
		/// <param name="count">
		/// The total data parts count to upload.
		/// </param>
		void SetPartsCount(int count);
        
		/// <summary>
		/// Set the window. Needs to be called from command
		/// to allow dependency injection of required services.
		/// </summary>
		void SetUpWindow();

		/// <summary>
		/// Encapsulates the logic to update the window's progress bar visuals.
		/// </summary>
		void UpdateWindowProgressBar();
	}
}
