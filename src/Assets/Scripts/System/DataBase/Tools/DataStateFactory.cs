/*
 * Creates data state objects by type name and arguments. It finds every concrete AbstractDataState
 * subclass in the executing assembly once, when the lazily created singleton is first used. Each
 * request builds an InstanceKey and returns a cached instance if one exists. Otherwise it creates
 * a new object through the parameterless constructor and binds it to the key. Only states whose
 * UseCache is true are kept, so other states are rebuilt, and their values reread, on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Assets.Scripts.System.DataBase.Tools
{
    public class DataStateFactory
    {
        public static DataStateFactory Instance => instance ?? (instance = new DataStateFactory());
        private static DataStateFactory instance;

        private readonly Dictionary<string, Type> dataStateType;

        private readonly Dictionary<InstanceKey, AbstractDataState> cache = new Dictionary<InstanceKey, AbstractDataState>();

        private DataStateFactory()
        {
            Assembly assem = Assembly.GetExecutingAssembly();
            // Types are keyed by their short Name, which InstanceKey.Key must match; two such
            // classes with the same name in different namespaces make ToDictionary throw.
            dataStateType = assem.GetTypes()
                                 .Where(e => typeof(AbstractDataState).IsAssignableFrom(e) && !e.IsInterface && !e.IsAbstract)
                                 .ToDictionary(x => x.Name, y => y);
        }

        public AbstractDataState GetInstance(InstanceKey instanceKey)
        {
            if (cache.TryGetValue(instanceKey, out var cachedInstance))
                return cachedInstance;

            // Unknown or empty keys give null here, and Serialize and Deserialize then return null
            // or do nothing.
            if (instanceKey?.Key == null)
                return null;

            if (!dataStateType.TryGetValue(instanceKey.Key, out var type))
            {
                return null;
            }

            var instance = Activator.CreateInstance(type) as AbstractDataState;
            instance?.InitInstance(instanceKey);

            if (instance != null && instance.UseCache)
                cache[instance.InstanceKey] = instance;

            return instance;
        }

        public T GetInstance<T>() where T : AbstractDataState
        {
            // An empty argument array makes this key equal to one parsed from the bare type name,
            // so both lookups share one cache entry.
            var instKey = new InstanceKey(typeof(T).Name, Array.Empty<string>());
            if (cache.TryGetValue(instKey, out var cachedInstance))
                return cachedInstance as T;

            var instance = Activator.CreateInstance<T>();
            instance.InitInstance(instKey);
            if (instance.UseCache)
                cache[instance.InstanceKey] = instance;

            return instance;
        }

        /// <summary>
        /// Integer arguments become their ToString text, so GetInstance&lt;T&gt;(4, 2) uses the
        /// same key as GetInstance&lt;T&gt;("4", "2").
        /// </summary>
        public T GetInstance<T>(params int[] keys) where T : AbstractDataState => 
            this.GetInstance<T>(keys.Select(x=>x.ToString() ?? "").ToArray());

        public T GetInstance<T>(params string[] keys) where T : AbstractDataState
        {
            var instKey = new InstanceKey(typeof(T).Name, keys);
            if (cache.TryGetValue(instKey, out var cachedInstance))
                return cachedInstance as T;

            var instance = Activator.CreateInstance<T>();
            instance.InitInstance(instKey);
            if (instance.UseCache)
                cache[instance.InstanceKey] = instance;

            return instance;
        }

        public virtual string Serialize(InstanceKey instanceKey)
        {
            var inst = GetInstance(instanceKey);
            return inst?.Serialize();
        }

        public virtual void Deserialize(InstanceKey instanceKey, string data)
        {
            var inst = GetInstance(instanceKey);
            inst?.Deserialize(data);
        }
    }
}
