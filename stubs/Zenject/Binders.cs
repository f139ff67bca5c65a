// Stand-in for Zenject (dependency injection): the fluent binders that Bind*/BindFactory return, and PlaceholderFactory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    /// <summary>Shapes one binding statement: its concrete type, scope and condition.</summary>
    public sealed class ConcreteBinder
    {
        internal readonly Binding m_binding;

        internal ConcreteBinder(Binding binding)
        {
            m_binding = binding;
        }

        public ConcreteBinder To<TConcrete>()
        {
            m_binding.Concrete = typeof(TConcrete);
            return this;
        }

        /// <summary>One instance for every contract of this statement.</summary>
        public ConcreteBinder AsSingle()
        {
            m_binding.Single = true;
            return this;
        }

        /// <summary>A new instance for each injection (the default).</summary>
        public ConcreteBinder AsTransient()
        {
            m_binding.Single = false;
            return this;
        }

        /// <summary>The binding answers only injections into T or a type derived from it.</summary>
        public ConcreteBinder WhenInjectedInto<T>()
        {
            (m_binding.InjectedInto ??= new List<Type>()).Add(typeof(T));
            return this;
        }
    }

    /// <summary>
    /// Shapes a factory binding: where each Create gets its object. The scope applies to the
    /// factory itself; every Create makes a new object.
    /// </summary>
    public sealed class FactoryBinder<TValue>
    {
        readonly DiContainer m_container;
        readonly Binding m_binding;
        string m_resourcePath;
        bool m_newGameObject;
        string m_gameObjectName;
        Transform m_parent;

        internal FactoryBinder(DiContainer container, Binding binding)
        {
            m_container = container;
            m_binding = binding;
        }

        public FactoryBinder<TValue> FromComponentInNewPrefabResource(string resourcePath)
        {
            m_resourcePath = resourcePath;
            return this;
        }

        public FactoryBinder<TValue> FromNewComponentOnNewGameObject()
        {
            m_newGameObject = true;
            return this;
        }

        public FactoryBinder<TValue> WithGameObjectName(string gameObjectName)
        {
            m_gameObjectName = gameObjectName;
            return this;
        }

        public FactoryBinder<TValue> UnderTransform(Transform parent)
        {
            m_parent = parent;
            return this;
        }

        public FactoryBinder<TValue> AsSingle()
        {
            m_binding.Single = true;
            return this;
        }

        public FactoryBinder<TValue> AsTransient()
        {
            m_binding.Single = false;
            return this;
        }

        internal object CreateValue()
        {
            if (m_resourcePath != null)
                return m_container.InstantiatePrefabForComponent(typeof(TValue), DiContainer.LoadPrefab(m_resourcePath), m_parent, m_gameObjectName);
            if (m_newGameObject)
                return m_container.InstantiateComponentOnNewGameObject(typeof(TValue), m_gameObjectName, m_parent);
            return m_container.Instantiate(typeof(TValue), null, null);
        }
    }

    /// <summary>A factory class that a BindFactory statement fills; Create makes a new object each call.</summary>
    public class PlaceholderFactory<TValue>
    {
        internal Func<object> m_create;

        public virtual TValue Create()
        {
            if (m_create == null)
                throw new ZenjectException($"{GetType().FullName} was not created by a BindFactory binding.");
            return (TValue)m_create();
        }
    }
}
