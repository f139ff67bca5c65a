/*
 * Flag that the starbuilding mediator checks to open tasks on close.
 */
namespace Assets.Scripts.UI.Window.InfoLoopWindow.Models
{
    public class InfoLoopDataModel : IInfoLoopDataModel
    {
        public bool IsShowSbMenu { get; set; }
    }
}
