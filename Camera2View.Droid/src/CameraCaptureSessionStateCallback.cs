/*
 * Turns the callback-based CameraDevice.CreateCaptureSession into an awaitable task.
 * CreateCaptureSessionAsync makes a TaskCompletionSource and passes a callback whose OnConfigured
 * completes it with the session and whose OnConfigureFailed faults it. The method then awaits it,
 * so a configuration failure surfaces as an exception at the caller.
 */
using System;
using System.Collections.Generic;
using Android.Hardware.Camera2;
using Task = System.Threading.Tasks.Task;

namespace Camera2View.Droid;

internal class CameraCaptureSessionStateCallback : CameraCaptureSession.StateCallback {
	private readonly Action<CameraCaptureSession> _onConfigured;
	private readonly Action<CameraCaptureSession> _onConfigureFailed;

	public CameraCaptureSessionStateCallback(Action<CameraCaptureSession> onConfigured, Action<CameraCaptureSession> onConfigureFailed) {
		_onConfigured = onConfigured;
		_onConfigureFailed = onConfigureFailed;
	}
	public override void OnConfigured(CameraCaptureSession session) {
		Console.WriteLine($"### OnConfigured({session})");
		_onConfigured.Invoke(session);
	}

	public override void OnConfigureFailed(CameraCaptureSession session) {
		Console.WriteLine($"### OnConfigureFailed({session})");
		_onConfigureFailed.Invoke(session);
	}

	public static async Task<CameraCaptureSession> CreateCaptureSessionAsync(CameraDevice cameraDevice, IList<Android.Views.Surface> surfaceList) {
		var tcs = new System.Threading.Tasks.TaskCompletionSource<CameraCaptureSession>();
		var callback = new CameraCaptureSessionStateCallback(
			onConfigured: s => tcs.TrySetResult(s),
			onConfigureFailed: s => tcs.TrySetException(new System.Exception("CameraDevice.CreateCaptureSession; OnConfigureFailed;"))
		);
		// With a null handler, the camera delivers these callbacks on the calling thread's looper,
		// so the caller must be on a looper thread.
		cameraDevice.CreateCaptureSession(surfaceList, callback, null);
		return await tcs.Task;
	}
}
