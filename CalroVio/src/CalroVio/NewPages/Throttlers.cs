using System;
using System.Threading;
using System.Threading.Tasks;
using Utils;

namespace CalroVio.NewPages {
	/// <summary>
	/// Runs the action with the value of the last Next once no other Next came for the delay.
	/// </summary>
	public class RunAfterDelayThrottler<T> {
		private readonly TimeSpan _delay;
		private readonly Func<T, Task> _action;
		private CancellationTokenSource _cts;

		public RunAfterDelayThrottler(TimeSpan delay, Func<T, Task> action) {
			_delay = delay;
			_action = action;
		}

		public void Next(T value) {
			var token = Tasks.NewCts(ref _cts).Token;
			Tasks.AsyncVoid(async () => {
				try {
					await Task.Delay(_delay, token);
				}
				catch (TaskCanceledException) {
					return;
				}
				await _action(value);
			});
		}
	}

	/// <summary>
	/// Runs the action at once, then at most once per interval: the values that come meanwhile
	/// are skipped but the last one, which runs when the interval is over.
	/// </summary>
	public class SkipRunsThatAreTooCloseThrottler<T> {
		private readonly TimeSpan _interval;
		private readonly Func<T, Task> _action;
		private DateTime _lastRun = DateTime.MinValue;
		private CancellationTokenSource _cts;

		public SkipRunsThatAreTooCloseThrottler(TimeSpan interval, Func<T, Task> action) {
			_interval = interval;
			_action = action;
		}

		public void Next(T value) {
			var token = Tasks.NewCts(ref _cts).Token;
			Tasks.AsyncVoid(async () => {
				var wait = _lastRun + _interval - DateTime.Now;
				if (wait > TimeSpan.Zero) {
					try {
						await Task.Delay(wait, token);
					}
					catch (TaskCanceledException) {
						return;
					}
				}
				_lastRun = DateTime.Now;
				await _action(value);
			});
		}

		/// <summary>
		/// Drops the value still waiting.
		/// </summary>
		public void Stop() {
			Tasks.DeleteCts(ref _cts);
		}
	}
}
