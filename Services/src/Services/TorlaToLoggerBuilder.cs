using System.Diagnostics;

namespace Services
{
	public class TorlaToLoggerBuilder
	{
		internal static readonly Logger Shared = LoggerFactory<TorlaToLoggerBuilder>.GetLogger<TorlaToLoggerBuilder>();

		/// <summary>
		/// Names the logger after the caller's type one frame up; falls back to the shared logger
		/// if the stack walk fails.
		/// </summary>
		internal static Logger Get()
		{
			try
			{
				return LoggerFactory<TorlaToLoggerBuilder>.GetLogger(new StackTrace().GetFrame(1).GetMethod().ReflectedType);
			}
			catch
			{
				return Shared;
			}
		}

		/// <summary>
		/// Targets are passed to the factory used by Shared and Get.
		/// </summary>
		public static void Init(params LogTarget[] targets)
		{
			LoggerFactory<TorlaToLoggerBuilder>.Init(targets);
		}

	}
}
