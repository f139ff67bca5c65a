// Stand-in for Zenject's helper library (ModestTree): the collection extension that the scripts call.
using System.Collections.Generic;
using System.Linq;

namespace ModestTree
{
    public static class LinqExtensions
    {
        /// <summary>True when the sequence (a string, a list) has no element.</summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source) => !source.Any();
    }
}
