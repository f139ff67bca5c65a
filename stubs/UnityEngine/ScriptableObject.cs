// Stand-in for the Unity engine (UnityEngine.ScriptableObject): a plain data object; Awake and OnEnable run when it is created.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> s_All = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            s_All.Add(so);
            Lifecycle.Send(so, "Awake", Array.Empty<object>());
            Lifecycle.Send(so, "OnEnable", Array.Empty<object>());
            return so;
        }
    }
}
