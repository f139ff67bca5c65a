namespace Assets.Scripts.UI.Window.DataUploadToCloudWindow.RuntimeData
{
	/// <summary>
	/// Represents interface to the local data to be used in this window.
	/// </summary>
	public interface IDataUploadToCloudRuntimeData : IDataModel
	{
		/// <summary>
		/// Specifies the header text to display on the data
		/// uploading window
		/// </summary>
		public string HeaderText { get; }

		/// <summary>
		/// Specifies the message text to display on the data
		/// uploading window
		/// </summary>
		public string MessageText { get; }
	}
}
