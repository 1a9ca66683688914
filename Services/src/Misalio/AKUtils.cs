using Services;

namespace Misalio
{
    public static class AKUtils
    {
        /// <summary>
        /// Writes the value to the debug log.
        /// </summary>
        public static void Trace(object value)
        {
            TorlaToLoggerBuilder.Shared.Debug($"TRACE | {value}");
        }
    }
}
