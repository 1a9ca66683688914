/*
 * Hands out loggers named after the class that asks for one, falling back to one shared logger.
 */
using System.Diagnostics;
using Services;

namespace Misalio
{
    public class CalroVioLoggerBuilder
    {
        internal static Logger Get()
        {
            try
            {
                // Frame 1 is the caller of Get, so a static field initialised with Get() gets a
                // logger for its own class.
                var callType = new StackTrace().GetFrame(1).GetMethod().ReflectedType;
                return LoggerFactory<CalroVioLoggerBuilder>.GetLogger(callType);
            }
            catch
            {
                return CalroVioLoggerBuilder.Shared;
            }
        }

        internal static readonly Logger Shared = LoggerFactory<CalroVioLoggerBuilder>.GetLogger<CalroVioLoggerBuilder>();

        public static void Init(params LogTarget[] targets) => LoggerFactory<CalroVioLoggerBuilder>.Init(targets);
    }
}
