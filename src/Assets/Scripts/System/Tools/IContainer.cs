/*
 * Internal, dictionary-like view of named items: keys, values and count, getter-only lookup by
 * string key or by int index, membership tests and copying pairs out, plus Initialize and an
 * IsInitialized flag.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools
{
    interface IContainer<T>
    {
        ICollection<string> Keys { get; }
    
        ICollection<T> Values { get; }

        int Count { get; }

        bool IsInitialized { get; }

        bool IsReadOnly { get; }
        
        T this[string key] { get; }
        
        T this[int index] { get; }

        void Initialize();
        
        bool ContainsKey(string identifier);
        
        bool ContainsValue(T item);
    
        bool Contains(KeyValuePair<string, T> item);
    
        void CopyTo(KeyValuePair<string, T>[] array, int arrayIndex);
    }
}
