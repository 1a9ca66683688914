/*
 * Provides scope helpers that run an action when the returned IDisposable is disposed. It also
 * provides TryInvoke extensions that call a possibly null delegate and log any exception instead
 * of letting it escape.
 */
using System;
using Services;

namespace Utils {
	public static class Actions {
		/// <summary>
		/// Runs its action through TryInvoke on every Dispose call, so disposing twice runs the
		/// action twice.
		/// </summary>
		private class Disposable : IDisposable {
			private readonly Action action;

			internal static IDisposable Create(Action action) {
				return new Disposable(action);
			}

			internal Disposable(Action action) {
				this.action = action;
			}

			public void Dispose() {
				action.TryInvoke();
			}
		}

		/// <summary>
		/// Runs `before` at once and returns a handle whose Dispose runs `after`, for use in a
		/// using block; a failure in either is logged, not thrown.
		/// </summary>
		public static IDisposable Using(Action before, Action after) {
			before.TryInvoke();
			return Actions.Disposable.Create(after);
		}

		public static IDisposable Using(Action after) {
			return Actions.Disposable.Create(after);
		}

		public static void TryInvoke(this Action action) {
			try {
				action?.Invoke();
			}
			catch (Exception e) {
				TorlaToLoggerBuilder.Shared.Error(e);
			}
		}

		public static void TryInvoke<T>(this Action<T> action, T arg) {
			try {
				action?.Invoke(arg);
			}
			catch (Exception e) {
				TorlaToLoggerBuilder.Shared.Error(e);
			}
		}

		public static void TryInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2) {
			try {
				action?.Invoke(arg1, arg2);
			}
			catch (Exception e) {
				TorlaToLoggerBuilder.Shared.Error(e);
			}
		}

		public static void TryInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3) {
			try {
				action?.Invoke(arg1, arg2, arg3);
			}
			catch (Exception e) {
				TorlaToLoggerBuilder.Shared.Error(e);
			}
		}

		/// <summary>
		/// Returns default(TResult) both for a null func and when it throws, so callers cannot tell
		/// these cases from a real default result.
		/// </summary>
		public static TResult TryInvokeOrDefault<TResult>(this Func<TResult> func) {
			try {
				if (func != null) {
					return func.Invoke();
				}
			}
			catch (Exception e) {
				TorlaToLoggerBuilder.Shared.Error(e);
			}

			return default;
		}
	}
}
