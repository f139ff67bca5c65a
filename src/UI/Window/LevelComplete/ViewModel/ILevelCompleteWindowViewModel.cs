namespace UI.Window.LevelComplete.ViewModel
{
    /// <summary>
    /// View model of the regular (not cycled) level complete window; it uses the base block as is.
    /// </summary>
    public interface ILevelCompleteWindowViewModel : ILevelCompleteWindowViewModelBase
    {
    }
}
