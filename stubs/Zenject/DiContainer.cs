// Stand-in for Zenject (dependency injection): DiContainer — bindings, resolution, injection and prefab instantiation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// One binding statement: its contracts share one provider and, AsSingle, one instance.
    /// </summary>
    internal sealed class Binding
    {
        static readonly List<Binding> s_building = new List<Binding>();

        public readonly DiContainer Owner;
        public readonly List<Type> Contracts;
        public Type Concrete;
        public bool Single;
        public Func<object> Create;
        public List<Type> InjectedInto;
        public bool HasInstance;
        public object Instance;

        public Binding(DiContainer owner, IEnumerable<Type> contracts, Type concrete)
        {
            Owner = owner;
            Contracts = contracts.Distinct().ToList();
            Concrete = concrete;
        }

        public bool Matches(Type contract, Type injectedInto) =>
            Contracts.Contains(contract)
            && (InjectedInto == null || injectedInto != null && InjectedInto.Any(t => t.IsAssignableFrom(injectedInto)));

        public object GetInstance()
        {
            if (HasInstance) return Instance;
            if (s_building.Contains(this))
                throw new ZenjectException("Circular dependency: "
                    + string.Join(" -> ", s_building.SkipWhile(b => b != this).Append(this).Select(b => b.Concrete.Name))
                    + ". Break the cycle or move one side to an [Inject] field with AsSingle.");
            s_building.Add(this);
            try
            {
                Action<object> keep = Single ? o => { Instance = o; HasInstance = true; } : (Action<object>)null;
                if (Create == null) return Owner.Instantiate(Concrete, null, keep);
                object created = Create();
                keep?.Invoke(created);
                return created;
            }
            finally
            {
                s_building.Remove(this);
            }
        }
    }

    public class DiContainer
    {
        sealed class InjectInfo
        {
            public ConstructorInfo Constructor;
            public readonly List<MemberInfo> Members = new List<MemberInfo>();
            public readonly List<MethodInfo> Methods = new List<MethodInfo>();
        }

        static readonly Dictionary<Type, InjectInfo> s_infos = new Dictionary<Type, InjectInfo>();

        readonly DiContainer m_parent;
        internal readonly List<Binding> m_bindings = new List<Binding>();
        internal readonly Dictionary<Type, int> m_executionOrder = new Dictionary<Type, int>();

        public DiContainer()
        {
        }

        public DiContainer(DiContainer parent)
        {
            m_parent = parent;
        }

        // ---- bindings ----

        public ConcreteBinder Bind<TContract>() => Add(typeof(TContract), new[] { typeof(TContract) });

        /// <summary>Every interface of T, one provider; T itself is not registered.</summary>
        public ConcreteBinder BindInterfacesTo<T>() => Add(typeof(T), typeof(T).GetInterfaces());

        /// <summary>T and every interface of T, one provider.</summary>
        public ConcreteBinder BindInterfacesAndSelfTo<T>() => Add(typeof(T), typeof(T).GetInterfaces().Prepend(typeof(T)));

        /// <summary>Binds the given object (null included) under its static type.</summary>
        public ConcreteBinder BindInstance<TContract>(TContract instance)
        {
            ConcreteBinder binder = Add(typeof(TContract), new[] { typeof(TContract) });
            binder.m_binding.HasInstance = true;
            binder.m_binding.Instance = instance;
            return binder;
        }

        public FactoryBinder<TValue> BindFactory<TValue, TFactory>() where TFactory : PlaceholderFactory<TValue>
        {
            var binding = new Binding(this, new[] { typeof(TFactory) }, typeof(TFactory)) { Single = true };
            var binder = new FactoryBinder<TValue>(this, binding);
            binding.Create = () =>
            {
                var factory = (TFactory)Instantiate(typeof(TFactory), null, null);
                factory.m_create = binder.CreateValue;
                return factory;
            };
            m_bindings.Add(binding);
            return binder;
        }

        /// <summary>Lower values are initialized, ticked and disposed first; unlisted types count as 0.</summary>
        public void BindExecutionOrder<T>(int order) => m_executionOrder[typeof(T)] = order;

        ConcreteBinder Add(Type concrete, IEnumerable<Type> contracts)
        {
            var binding = new Binding(this, contracts, concrete);
            m_bindings.Add(binding);
            return new ConcreteBinder(binding);
        }

        // ---- resolving ----

        public TContract Resolve<TContract>() => (TContract)Resolve(typeof(TContract), null, false);

        /// <summary>
        /// One value: the nearest container with a match answers, and several matches there are an
        /// error. A List&lt;T&gt; collects every match of this container and its parents.
        /// </summary>
        internal object Resolve(Type type, Type injectedInto, bool optional)
        {
            if (type == typeof(DiContainer)) return this;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                for (DiContainer c = this; c != null; c = c.m_parent)
                    foreach (object item in c.ResolveLocal(type.GetGenericArguments()[0], injectedInto))
                        list.Add(item);
                return list;
            }
            for (DiContainer c = this; c != null; c = c.m_parent)
            {
                List<Binding> found = c.m_bindings.Where(b => b.Matches(type, injectedInto)).ToList();
                if (found.Count > 1)
                    throw new ZenjectException($"Found {found.Count} bindings for {type.FullName}{Into(injectedInto)} "
                        + $"({string.Join(", ", found.Select(b => b.Concrete.Name))}) where one was expected; "
                        + $"inject List<{type.Name}> to get them all.");
                if (found.Count == 1) return found[0].GetInstance();
            }
            if (optional) return null;
            throw new ZenjectException($"Unable to resolve {type.FullName}{Into(injectedInto)}: no binding matches it.");
        }

        /// <summary>Every instance of this container alone whose binding matches.</summary>
        internal List<object> ResolveLocal(Type type, Type injectedInto) =>
            m_bindings.Where(b => b.Matches(type, injectedInto)).Select(b => b.GetInstance()).ToList();

        static string Into(Type injectedInto) => injectedInto == null ? "" : $" while injecting into {injectedInto.FullName}";

        // ---- creating and injecting ----

        public T Instantiate<T>(IEnumerable<object> extraArgs = null) => (T)Instantiate(typeof(T), extraArgs, null);

        /// <summary>Fills the [Inject] fields, properties and methods of an existing object.</summary>
        public void Inject(object injectable) => InjectMembers(injectable, new List<object>());

        /// <summary>
        /// Builds the type through its [Inject] (or only, or simplest) constructor, hands the new
        /// object to <paramref name="created"/> and then injects its members, so a single that a
        /// field cycle reaches is already known. Extra arguments are matched by type.
        /// </summary>
        internal object Instantiate(Type type, IEnumerable<object> extraArgs, Action<object> created)
        {
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type))
                throw new ZenjectException($"Cannot construct {type.FullName}: it is "
                    + (type.IsAbstract ? "an interface or abstract; bind it To<> a concrete type." : "a component; use a prefab or new game object."));
            // Extra arguments that no parameter, field or method consumes are dropped without
            // error in this stub, whereas Zenject throws for extra arguments that go unused.
            List<object> extras = extraArgs?.ToList() ?? new List<object>();
            ConstructorInfo constructor = Info(type).Constructor
                ?? throw new ZenjectException($"{type.FullName} has no constructor to build it with.");
            object[] args = constructor.GetParameters().Select(p => ResolveParameter(p.ParameterType, p.HasDefaultValue, p.DefaultValue, type, extras)).ToArray();
            object instance = constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
            created?.Invoke(instance);
            InjectMembers(instance, extras);
            return instance;
        }

        void InjectMembers(object instance, List<object> extras)
        {
            Type type = instance.GetType();
            InjectInfo info = Info(type);
            foreach (MemberInfo member in info.Members)
            {
                // Fields and properties are never optional here because the stub has no
                // counterpart to Zenject's [InjectOptional], so a member with no matching binding
                // throws.
                if (member is FieldInfo field)
                    field.SetValue(instance, ResolveParameter(field.FieldType, false, null, type, extras));
                else if (member is PropertyInfo property)
                    property.SetValue(instance, ResolveParameter(property.PropertyType, false, null, type, extras));
            }
            foreach (MethodInfo method in info.Methods)
                method.Invoke(instance, BindingFlags.DoNotWrapExceptions, null,
                    method.GetParameters().Select(p => ResolveParameter(p.ParameterType, p.HasDefaultValue, p.DefaultValue, type, extras)).ToArray(), null);
        }

        object ResolveParameter(Type type, bool hasDefault, object defaultValue, Type injectedInto, List<object> extras)
        {
            int index = extras.FindIndex(type.IsInstanceOfType);
            if (index >= 0)
            {
                object extra = extras[index];
                extras.RemoveAt(index);
                return extra;
            }
            object value = Resolve(type, injectedInto, hasDefault);
            return value == null && hasDefault ? defaultValue : value;
        }

        static InjectInfo Info(Type type)
        {
            if (s_infos.TryGetValue(type, out InjectInfo info)) return info;
            info = new InjectInfo();
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            ConstructorInfo[] constructors = type.GetConstructors(all);
            info.Constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? constructors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault()
                ?? constructors.OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            var hierarchy = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) hierarchy.Insert(0, t);
            foreach (Type t in hierarchy)
            {
                const BindingFlags declared = all | BindingFlags.DeclaredOnly;
                info.Members.AddRange(t.GetFields(declared).Where(f => f.IsDefined(typeof(InjectAttribute))));
                info.Members.AddRange(t.GetProperties(declared).Where(p => p.IsDefined(typeof(InjectAttribute))));
            }
            foreach (Type t in hierarchy)
                info.Methods.AddRange(t.GetMethods(all | BindingFlags.DeclaredOnly).Where(m => m.IsDefined(typeof(InjectAttribute))));
            s_infos[type] = info;
            return info;
        }

        // ---- prefabs and game objects ----

        public T InstantiatePrefabResourceForComponent<T>(string resourcePath) =>
            InstantiatePrefabResourceForComponent<T>(resourcePath, null);

        public T InstantiatePrefabResourceForComponent<T>(string resourcePath, Transform parentTransform) =>
            (T)(object)InstantiatePrefabForComponent(typeof(T), LoadPrefab(resourcePath), parentTransform, null);

        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab) => InstantiatePrefabForComponent<T>(prefab, null);

        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, Transform parentTransform) =>
            (T)(object)InstantiatePrefabForComponent(typeof(T), prefab, parentTransform, null);

        internal static GameObject LoadPrefab(string resourcePath) =>
            Resources.Load<GameObject>(resourcePath) ?? throw new ZenjectException($"No prefab at the Resources path '{resourcePath}'.");

        /// <summary>
        /// Copies the prefab while inactive, gives it the asked component if it has none (filled
        /// as a placeholder), injects every behaviour of the copy and then wakes it, so injection
        /// comes before Awake as in the engine.
        /// </summary>
        internal Component InstantiatePrefabForComponent(Type type, UnityEngine.Object prefab, Transform parent, string name)
        {
            GameObject source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (source == null) throw new ZenjectException($"Cannot instantiate {type.Name}: the prefab is missing.");
            bool active = source.activeSelf;
            source.SetActive(false);
            GameObject copy;
            try
            {
                copy = UnityEngine.Object.Instantiate(source, parent);
            }
            finally
            {
                source.SetActive(active);
            }
            if (name != null) copy.name = name;
            // The search covers inactive children too, and the first match wins. Where the copy
            // holds no component of the type, this stub adds one through
            // Placeholders.AddFilledComponent rather than throwing as Zenject does.
            Component component = copy.GetComponentsInChildren<Component>(true).FirstOrDefault(type.IsInstanceOfType)
                ?? Placeholders.AddFilledComponent(copy, type);
            InjectGameObject(copy);
            if (active) copy.SetActive(true);
            return component;
        }

        internal Component InstantiateComponentOnNewGameObject(Type type, string name, Transform parent)
        {
            var gameObject = new GameObject(name ?? type.Name);
            gameObject.SetActive(false);
            if (parent != null) gameObject.transform.SetParent(parent, false);
            Component component = gameObject.AddComponent(type);
            InjectGameObject(gameObject);
            gameObject.SetActive(true);
            return component;
        }

        internal void InjectGameObject(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
                Inject(behaviour);
        }
    }
}
