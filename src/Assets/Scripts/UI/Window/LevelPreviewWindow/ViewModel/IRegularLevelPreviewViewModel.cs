namespace Assets.Scripts.UI.Window.LevelPreviewWindow.ViewModel
{
    /// <summary>
    /// Preview variant for regular levels; it shows the star images of ILevelPreviewViewModel.
    /// </summary>
    public interface IRegularLevelPreviewViewModel : ILevelPreviewViewModel
    {
    }
}
