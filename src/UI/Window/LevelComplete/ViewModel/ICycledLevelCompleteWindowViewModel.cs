/*
 * Extends the level-complete view model base with a cups holder object and a cups model.
 */
using UI.Window.LevelComplete.CupsEvent;
using UnityEngine;

namespace UI.Window.LevelComplete.ViewModel
{
    public interface ICycledLevelCompleteWindowViewModel : ILevelCompleteWindowViewModelBase
    {
        GameObject CupsHolder { get; }
        CupsLevelCompleteModel CupsModel { get; }
    }
}
