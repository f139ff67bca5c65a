/*
 * Extends the level preview view model with a cup image holder and a list of cup image objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.ViewModel
{
    public interface ICycledLevelPreviewViewModel : ILevelPreviewViewModel
    {
        GameObject CupsImageHolder { get;}
        List<GameObject> CupImages { get; }
    }
}
