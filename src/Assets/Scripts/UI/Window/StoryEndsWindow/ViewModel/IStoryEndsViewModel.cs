/*
 * Story-ends view: one Image and a list of candidate sprites for it, a text field, and separate OK
 * and close buttons.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.StoryEndsWindow.ViewModel
{
  public interface IStoryEndsViewModel : IViewModel
  {
    Image SeasonEndImage { get; }
    List<Sprite> SeasonEndSprites { get; }
    TextMeshProUGUI StoryEndText { get; }
    Button OkButton { get; }
    Button CloseButton { get; }
  }
}
