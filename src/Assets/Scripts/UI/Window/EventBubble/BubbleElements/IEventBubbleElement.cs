using Assets.Scripts.Core.NewLevels.Models;
using UnityEngine;

namespace Assets.Scripts.UI.Window.EventBubble.BubbleElements
{
    /// <summary>
    /// Spawn order: Construct, then SetElementSize, then DisplayBubbleElement.
    /// </summary>
    public interface IEventBubbleElement
    {
        void Construct(bool isOneShotLevel, LevelDataModel levelModel);
        void DisplayBubbleElement();
        void SetElementSize(Vector2 size);
    }
}
