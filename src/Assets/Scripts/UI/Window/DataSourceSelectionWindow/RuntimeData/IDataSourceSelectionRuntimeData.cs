using System;

namespace Assets.Scripts.UI.Window.DataSourceSelectionWindow.RuntimeData
{
    /// <summary>
    /// Represents interface to the local data to be used in this window.
    /// </summary>
    public interface IDataSourceSelectionRuntimeData : IDataModel
    {
        /// <summary>
        /// Specifies the header text to display on the data
        /// Source selection window
        /// </summary>
        public string HeaderText { get; }
        
        /// <summary>
        /// Specifies the message text to display on the data
        /// Source selection window
        /// </summary>
        public string MessageText { get; }

        /// <summary>
        /// Specifies the MethodAction to execute when the user selects
        /// deleting local data and downloading cloud data.
        /// </summary>
        public Action OnLocalSaveAction { get; }

        /// <summary>
        /// Specifies the MethodAction to execute when the user selects
        /// keeping local data and uploading it (after a hard reset)
        /// to the cloud service
        /// </summary>
        public Action OnSourceAction { get; }
    }
}
