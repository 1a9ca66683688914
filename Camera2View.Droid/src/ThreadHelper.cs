/*
 * Gives the camera code two threads. The main thread is reached by posting to a lazily created
 * main-looper Handler. The other is one background HandlerThread started in the static
 * constructor, and ImageHandler and RequestHandler both refer to it. RunOnMainThreadAsync lets
 * background code await work posted to the UI thread.
 */
using System;
using Android.OS;
using Java.Lang;
using Java.Util;
using Task = System.Threading.Tasks.Task;

namespace Camera2View.Droid;

internal class ThreadHelper {
	private static Handler? _mainHandler;

	public readonly static Handler ImageHandler;
	public static Handler RequestHandler => ImageHandler;

	public static void RunOnMainThread(Action action) {
		if(_mainHandler == null) { _mainHandler = new Android.OS.Handler(Android.OS.Looper.MainLooper!); }
		_mainHandler.Post(action);
	}

	public static async Task RunOnMainThreadAsync(Action action) {
		var tcs = new System.Threading.Tasks.TaskCompletionSource();
		// A throwing action is logged, so the awaiting frame loop still goes on.
		RunOnMainThread(() => { try { action.Invoke(); } catch (System.Exception e) { Console.WriteLine($"### {e}"); } tcs.TrySetResult(); });
		await tcs.Task;
	}

	private static Handler CreateHandler(out HandlerThread thread) {
		thread = new HandlerThread("ThreadHelper");
		thread.Start();
		return new Handler(thread.Looper!);
	}

	private static void Stop(ref HandlerThread? thread) {
		thread?.QuitSafely();
	}

	static ThreadHelper() {
		ImageHandler = CreateHandler(out var imageThread);
	}
}
