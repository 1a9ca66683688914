/*
 * Adds Android runtime exceptions to the base unhandled-exception handling; each one is marked
 * handled and written to the console.
 */
using System;
using Android.Runtime;

namespace Services {
	public class AndroidUnhandledService : UnhandledService {
		protected override void Install() {
			base.Install();
			// Subscribed after the base setup and removed before the base teardown, so the two
			// steps mirror each other.
			AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironmentOnUnhandledException;
		}

		protected override void Uninstall() {
			AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironmentOnUnhandledException;
			base.Uninstall();
		}

		private void AndroidEnvironmentOnUnhandledException(object sender, RaiseThrowableEventArgs e) {
			e.Handled = true;
			Console.WriteLine($"### UNHANDLED:{e.Exception}");
		}
	}
}
