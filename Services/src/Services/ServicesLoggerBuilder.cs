/*
 * Gives out loggers that all share the targets set by Init, each named after the type that calls
 * Get.
 */
using System.Diagnostics;

namespace Services
{
    public class ServicesLoggerBuilder
    {
        internal static readonly Logger Shared = LoggerFactory<ServicesLoggerBuilder>.GetLogger<ServicesLoggerBuilder>();

        /// <summary>
        /// Names the logger after the caller's type one frame up.
        /// </summary>
        public static Logger Get()
        {
            // Frame 1 is Get's caller. When that frame or its type cannot be read, the shared
            // logger named ServicesLoggerBuilder is used instead.
            var callType = new StackTrace().GetFrame(1)?.GetMethod()?.ReflectedType;
            return callType == null ? Shared : LoggerFactory<ServicesLoggerBuilder>.GetLogger(callType);
        }

        public static void Init(params LogTarget[] targets) => LoggerFactory<ServicesLoggerBuilder>.Init(targets);
    }
}
