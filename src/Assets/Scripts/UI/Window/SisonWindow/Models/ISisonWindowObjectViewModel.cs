/*
 * Sison window view model: a SeasonElement list, a close button, and a scroll rect with its
 * snapping component.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.SisonWindow.Models
{
  public interface ISisonWindowObjectViewModel : IViewModel
  {
    List<SeasonElement> Sisons { get; }

    Button CloseBtn { get; }

    ScrollRect Scrol { get; }

    DanielLochner.Assets.SimpleScrollSnap.SimpleScrollSnap ScrollSnap { get; }
  }
}
