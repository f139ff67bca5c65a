/*
 * One method that returns the updated list of popup queue items.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools.Popup
{
    public interface IPopupQueueUpdateHandler
    {
        List<PopupQueueItem> UpdateQueue();
    }
}
