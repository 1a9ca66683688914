/*
 * Logs unobserved task exceptions and unhandled AppDomain exceptions to the console through a
 * single process-wide handler instance. Install swaps that instance: the new one is stored first,
 * then the previous one unsubscribes and the new one subscribes. Passing null just removes
 * handling.
 */
using System;

namespace Services
{
	public class UnhandledService
	{
		private static UnhandledService _service;

		public static void Install(UnhandledService serviceOrNull)
		{
			var prev = _service;
			_service = serviceOrNull;

			prev?.Uninstall();
			_service?.Install();
		}

		protected virtual void Install()
		{
			System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
			AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
		}

		protected virtual void Uninstall()
		{
			System.Threading.Tasks.TaskScheduler.UnobservedTaskException -= TaskScheduler_UnobservedTaskException;
			AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
		}

		private void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
		{
			// The exception is marked observed before logging, so the runtime treats it as
			// handled.
			e.SetObserved();
			Console.WriteLine($"### UNOBSERVED:{e.Exception}");
		}


		private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Console.WriteLine($"### UNHANDLED:{e.ExceptionObject}");
		}
	}
}
