/*
 * Holds the header text, the message text and two callbacks for a data source selection window,
 * all as plain settable properties.
 */
using System;

namespace Assets.Scripts.UI.Window.DataSourceSelectionWindow.RuntimeData
{
    public class DataSourceSelectionRuntimeData : IDataSourceSelectionRuntimeData
    {
        public string HeaderText { get; set; }
        public string MessageText { get; set; }
        public Action OnLocalSaveAction { get; set; }
        public Action OnSourceAction { get; set; }
    }
}
