/*
 * Adapts CameraDevice.StateCallback to four delegates, so ConnectedCameraModel can handle open,
 * disconnect, close and error in lambdas that capture its own state. Each override logs the event
 * and forwards the device, plus the error code for OnError, to the matching delegate. They run on
 * the looper of the handler given to OpenCamera, or of the opening thread when none is given.
 */
using System;
using Android.Hardware.Camera2;

namespace Camera2View.Droid;

internal class CameraDeviceStateCallback : CameraDevice.StateCallback {
	private readonly Action<CameraDevice> _onOpened;
	private readonly Action<CameraDevice> _onDisconnected;
	private readonly Action<CameraDevice> _onClosed;
	private readonly Action<CameraDevice, CameraError> _onError;

	public CameraDeviceStateCallback(Action<CameraDevice> onOpened, Action<CameraDevice> onDisconnected, Action<CameraDevice> onClosed, Action<CameraDevice, CameraError> onError) {
		this._onOpened = onOpened;
		this._onDisconnected = onDisconnected;
		this._onClosed = onClosed;
		this._onError = onError;
	}

	public override void OnDisconnected(CameraDevice camera) {
		Console.WriteLine($"### OnDisconnected({camera})");
		_onDisconnected.Invoke(camera);
	}

	public override void OnError(CameraDevice camera, [global::Android.Runtime.GeneratedEnum] CameraError error) {
		Console.WriteLine($"### OnError({camera}, {error})");
		_onError.Invoke(camera, error);
	}

	public override void OnOpened(CameraDevice camera) {
		Console.WriteLine($"### OnOpened({camera})");
		_onOpened.Invoke(camera);
	}

	public override void OnClosed(CameraDevice camera) {
		Console.WriteLine($"### OnClosed({camera})");
		_onClosed.Invoke(camera);
	}
}
