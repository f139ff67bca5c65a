using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.UI.Window.DataSourceSelectionWindow.ViewModel
{
    /// <summary>
    /// Contains all UI elements needed for the window.
    /// Implements IViewModel.
    /// </summary>
    public interface IDataSourceSelectionViewModel : IViewModel
    {
        /// <summary>
        /// Header TextMeshProUGui element to display generic
        /// data source selection message.
        /// </summary>
        public TextMeshProUGUI HeaderText { get; }
        
        /// <summary>
        /// Message TextMeshProUGui element to display generic
        /// data source selection message.
        /// </summary>
        public TextMeshProUGUI MessageText { get; }
        
        /// <summary>
        /// Button for downloading data from server.
        /// </summary>
        public Button LocalSourceButton { get; }
        
        /// <summary>
        /// Button for UPloading player data to cloud.
        /// </summary>
        public Button CloudSourceButton { get; }
    }
}
