// Stand-in for Zenject (dependency injection): the [Inject] attribute, the lifecycle interfaces and the container's error.
using System;

namespace Zenject
{
    /// <summary>Marks a constructor, field, property, method or parameter that the container fills.</summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field
        | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
    }

    /// <summary>Called once when the scene context has installed and injected its scene.</summary>
    public interface IInitializable
    {
        void Initialize();
    }

    /// <summary>Called each frame by the scene context's frame hook.</summary>
    public interface ITickable
    {
        void Tick();
    }

    /// <summary>Called when the scene context goes away, after every System.IDisposable.</summary>
    public interface ILateDisposable
    {
        void LateDispose();
    }

    /// <summary>A binding or resolve that the container cannot satisfy.</summary>
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }
}
