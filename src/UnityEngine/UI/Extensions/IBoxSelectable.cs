using UnityEngine;
using UnityEngine.Serialization;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Item that box selection can mark; preSelected is kept apart from selected.
    /// </summary>
    public interface IBoxSelectable
    {
        bool selected
        {
            get;
            set;
        }

        bool preSelected
        {
            get;
            set;
        }
        /// <summary>
        /// Returns a transform to perform a boundaries check on
        /// </summary>
        Transform transform { get; }
    }
}
