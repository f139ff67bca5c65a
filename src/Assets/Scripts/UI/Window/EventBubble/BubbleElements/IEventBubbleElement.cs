using Assets.Scripts.Core.NewLevels.Models;
using UnityEngine;

namespace Assets.Scripts.UI.Window.EventBubble.BubbleElements
{
    /// <summary>
    /// Represents the contract for the event bubble element, defining behaviors for displaying and configuring
    /// the bubble, including setting its appearance and layout properties.
    /// Spawn order: Construct, then SetElementSize, then DisplayBubbleElement.
    /// </summary>
    public interface IEventBubbleElement
    {
        /// <summary>
        /// Constructs the event bubble element based on the provided level model and oneshot status.
        /// Initializes the start and complete overlays with the appropriate data.
        /// </summary>
        /// <param name="isOneShotLevel">
        /// Indicates whether the current level is a oneshot level, which affects how the overlays are constructed.
        /// </param>
        /// <param name="levelModel">
        /// The level model containing information about the current level, including progress towards completion.
        /// </param>
        void Construct(bool isOneShotLevel, LevelDataModel levelModel);

        /// <summary>
        /// Makes the Bubble Element visible on the screen by setting its active state. This method is used
        /// to reveal the element to the user when needed, typically after it has been hidden or not shown initially.
        /// </summary>
        void DisplayBubbleElement();
        /// <summary>
        /// Set the new size of the layout by setting the new surface of layout
        /// This method is often used on resizing methods
        /// </summary>
        /// <param name="size">
        /// The new size that our BubbleBasicElement will take
        /// </param>
        void SetElementSize(Vector2 size);
    }
}
