/*
 * Serializable wrapper that holds a popup queue as a single list.
 */
namespace Assets.Scripts.System.Tools.Popup
{
    using global::System;
    using global::System.Collections.Generic;

    [Serializable]
    public class PopupQueueModel
    {
        public List<PopupQueueItem> Queue;
    }
}
