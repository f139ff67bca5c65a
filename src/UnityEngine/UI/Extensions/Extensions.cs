namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Direction in which a gradient is applied.
    /// </summary>
    public enum GradientDir
    {
        /// <summary>
        /// Top to Bottom
        /// </summary>
        Vertical,

        /// <summary>
        /// Left to Right
        /// </summary>
        Horizontal,

        /// <summary>
        /// Top-Left to Bottom-Right
        /// </summary>
        DiagonalLeftToRight,

        /// <summary>
        /// Bottom-Left to Top-Right
        /// </summary>
        DiagonalRightToLeft,
    }

    /// <summary>
    /// Whether a gradient spans the whole rect or is applied per character.
    /// </summary>
    public enum GradientMode
    {
        /// <summary>
        /// The original gradient effect is constructed from overall rect dimensions
        /// </summary>
        Global,

        /// <summary>
        /// The gradient effect is constructed per character from chunk dimensions.
        /// The chunk consist of 4 vertices.
        /// </summary>
        Local
    }
}
