using System;

namespace Services
{
    public interface IAppLifecycleService
    {
        /// <summary>
        /// Raised when the app comes to the foreground or leaves it.
        /// </summary>
        event Action ResumedChanged;
        bool Resumed { get; }
    }
}
