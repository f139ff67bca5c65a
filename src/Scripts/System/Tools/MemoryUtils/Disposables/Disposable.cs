/*
 * Wraps an Action as an IDisposable; every Dispose call invokes it again, and a null action is
 * skipped.
 */
using System;
using JetBrains.Annotations;

namespace Scripts.System.Tools.MemoryUtils.Disposables
{
    [PublicAPI]
    public sealed class Disposable : IDisposable
    {
        private readonly Action _onDispose;

        public Disposable(Action onDispose)
        {
            _onDispose = onDispose;
        }

        public void Dispose()
        {
            _onDispose?.Invoke();
        }
    }
}
