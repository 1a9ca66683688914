using System;

namespace Services
{
    public interface IScreenOnService
    {
        /// <summary>
        /// Keeps the screen on until the result is disposed.
        /// </summary>
        IDisposable UsingKeepScreenOn();
    }
}
