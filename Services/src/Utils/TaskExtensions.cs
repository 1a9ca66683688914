/*
 * Helpers for fire-and-forget tasks, plus an awaiter that lets code await a TaskScheduler so the
 * code after the await runs on that scheduler.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Services;

namespace Utils {
	public static class TaskExtensions {
		/// <summary>
		/// Exceptions from the awaited task are logged and swallowed.
		/// </summary>
		public static async Task DoNotThrow(this Task task) {
			try {
				await task;
			}
			catch (Exception e) {
				TorlaToLoggerBuilder.Shared.Error(e);
			}
		}

		public static void DoNotAwait(this Task task) { }

		public static TaskSchedulerAwaiter GetAwaiter(this TaskScheduler self) {
			return new TaskSchedulerAwaiter(self);
		}

		public class TaskSchedulerAwaiter : INotifyCompletion {
			private readonly TaskScheduler scheduler;

			public TaskSchedulerAwaiter(TaskScheduler scheduler) {
				this.scheduler = scheduler;
			}

			/// <summary>
			/// Never complete, so every await queues the continuation as a new task on the
			/// scheduler; await TaskScheduler.Default resumes on the thread pool.
			/// </summary>
			public bool IsCompleted => false;

			public void OnCompleted(Action continuation) {
				var task = new Task(continuation);
				task.Start(scheduler);
			}

			public void GetResult() { }
		}
	}
}
