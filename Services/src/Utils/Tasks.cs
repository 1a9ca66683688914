/*
 * Task helpers for running async lambdas, firing them off with logged errors, and waiting for
 * turns of the main thread. Others replace or clear a shared CancellationTokenSource field; each
 * replaced source is cancelled and disposed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace Utils {
	public static class Tasks {
		public static async Task Async(Func<Task> func) {
			await func();
		}
		
		public static async Task<T> Async<T>(Func<Task<T>> func) {
			return await func();
		}

		/// <summary>
		/// Starts func and returns immediately; its exceptions are logged by DoNotThrow.
		/// </summary>
		public static void AsyncVoid(Func<Task> func) {
			Async(func).DoNotThrow().DoNotAwait();
		}

		private static async Task NextFrameInternal() {
			var completion = new TaskCompletionSource<object>();
			// Completes once the main thread has run the queued callback.
			Device.BeginInvokeOnMainThread(() => { completion.TrySetResult(null); });
			await completion.Task;
		}

		public static async Task NextFrame() {
			// Three rounds, each a short delay followed by a main-thread round trip.
			for (int i = 0; i < 3; i++) {
				await Task.Delay(1);
				await NextFrameInternal();
			}
		}

		public static CancellationTokenSource NewCts(ref CancellationTokenSource cts, CancellationTokenSource parent) {
			// With a null parent the token is already cancelled, so the new linked source starts
			// cancelled.
			var token = parent != null ? parent.Token : new CancellationToken(true);
			return NewCts(ref cts, token);
		}

		public static CancellationTokenSource NewCts(ref CancellationTokenSource cts, params CancellationToken[] tokens) {
			var newCts =
				tokens.Length == 0
					? new CancellationTokenSource()
					: CancellationTokenSource.CreateLinkedTokenSource(tokens);

			// The swap is atomic, so concurrent callers each cancel and dispose a different old
			// source.
			var oldCts = Interlocked.Exchange(ref cts, newCts);
			if (oldCts != null) {
				oldCts.Cancel();
				oldCts.Dispose();
			}

			return newCts;
		}

		public static void DeleteCts(ref CancellationTokenSource cts) {
			var oldCts = Interlocked.Exchange(ref cts, null);
			if (oldCts != null) {
				oldCts.Cancel();
				oldCts.Dispose();
			}
		}
	}
}
