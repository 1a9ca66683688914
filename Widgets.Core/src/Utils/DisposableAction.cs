/*
 * Runs the given action on every Dispose call, so repeated calls run it again.
 */
using System;

namespace Utils
{
    public class DisposableAction : IDisposable
    {
        private readonly Action _action;

        public DisposableAction(Action action)
        {
            _action = action;
        }

        public void Dispose()
        {
            _action();
        }
    }
}
