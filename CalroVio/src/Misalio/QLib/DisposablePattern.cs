using System;

namespace Misalio.QLib
{
    /// <summary>
    /// IDisposable whose Dispose(true) runs once, however often Dispose is called.
    /// </summary>
    public abstract class DisposablePattern : IDisposable
    {
        private bool _disposed;

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
