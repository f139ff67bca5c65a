/*
 * A plain holder for the header and message strings a cloud upload window shows.
 */
namespace Assets.Scripts.UI.Window.DataUploadToCloudWindow.RuntimeData
{
    public class DataUploadToCloudRuntimeData : IDataUploadToCloudRuntimeData
    {
        public string HeaderText { get; set; }
        public string MessageText { get; set; }
    }
}
