/*
 * Owns one opening of the first camera, plus the pieces Camera2View builds on it: output surfaces,
 * request builder and capture session. The constructor starts Init, which polls for camera
 * permission every 300 ms and then opens the device. Each device callback sets the closed flag and
 * raises Changed so the owner can react. A closed model is never reopened: the owner discards it
 * and creates a new one, and UnsubscribeAndClose does that.
 */
using Android.Content;
using Android.Content.PM;
using Android.Hardware.Camera2;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Java.Lang;
using System;
using System.Collections.Generic;
using Task = System.Threading.Tasks.Task;
using System.Threading.Tasks;
using Exception = System.Exception;

namespace Camera2View.Droid;

internal sealed class ConnectedCameraModel {
	private readonly CameraManager _cameraManager;
	private readonly Context _context;
	private CameraDevice? _cameraDevice;
	private bool _closedBySystem;
	private bool _closedByUser;
	/// <summary>
	/// Set only by the device error callback; Camera2View uses it to tell a failed model from a
	/// merely closed one.
	/// </summary>
	public string? Error;
	public List<Android.Views.Surface>? SurfaceList;
	/// <summary>
	/// Set by Camera2View before awaiting session creation so overlapping Update calls don't create
	/// a second session.
	/// </summary>
	public bool SessionCreatingInProgress;
	public CameraCaptureSession? Session;
	public CaptureRequest.Builder? CaptureRequestBuilder;

	public CameraDevice? Camera => _cameraDevice;
	public bool Closed => _closedBySystem || _closedByUser;

	public event Action? Changed;

	public ConnectedCameraModel(CameraManager cameraManager, Context context) {
		_cameraManager = cameraManager;
		_context = context;
		Init();
	}

	public static bool HasPermission(Context context) {
		// Before API 23 permissions are granted at install time, so there is nothing to check.
		if((int)Build.VERSION.SdkInt < 23) { return true; }
		return context.CheckSelfPermission(global::Android.Manifest.Permission.Camera) == Permission.Granted;
	}

	/// <summary>
	/// async void: the constructor returns before the camera opens, and the wait loop ends early if
	/// Close is called first.
	/// </summary>
	async void Init() {
		while (true) {
			if (_closedByUser) { return; }
			if (HasPermission(_context)) { break; }
			await Task.Delay(300);
		}

		try {
			var cameraId = _cameraManager.GetCameraIdList()[0];

			_cameraManager.OpenCamera(cameraId, new CameraDeviceStateCallback(
				onOpened: openedDevice => {
					if(_cameraDevice!=null) { Console.WriteLine("### Unexpected"); }
					_cameraDevice = openedDevice;
					// Close may have been called while opening was pending, so the device is
					// closed as soon as it arrives.
					if(_closedByUser) {
						_cameraDevice.Close();
					}
					Changed?.Invoke();
				},
				onDisconnected: disconnectedDevice => {
					_closedBySystem = true;
					_cameraDevice?.Close();
					Changed?.Invoke();
				},
				onClosed: closedDevice => {
					_closedBySystem = true;
					Changed?.Invoke();
				},
				onError: (failedDevice, error) => {
					_closedBySystem = true;
					Error = $"{error}";
					// The failed device must still be closed, or the camera stays held.
					failedDevice?.Close();
					Changed?.Invoke();
				}
			), null);
		} catch(Exception ex) {
			Console.WriteLine($"### ConnectedCameraModel.ctor() | error:{ex}");
			_closedBySystem = true;
		}
	}

	public void Close() {
		if(_closedByUser) { return; }
		_closedByUser = true;
		_cameraDevice?.Close();
		Changed?.Invoke();
	}

	public static void UnsubscribeAndClose(ref ConnectedCameraModel? model, Action changed) {
		// The field is cleared first and the handler removed before Close, so the Changed raised
		// by Close does not re-enter the owner's Update.
		var old = System.Threading.Interlocked.Exchange(ref model, null);
		if (old != null) {
			old.Session?.Close();
			old.Changed -= changed;
			old.Close();
		}
	}

	public void SetTorch(bool enabled)
	{
		if (Closed) { return; }
		// Before a session exists the request is ignored; Camera2View applies the torch state
		// again after creating the session.
		if (Session == null || CaptureRequestBuilder == null) { return; }
		try
		{
			var flashMode = enabled ? FlashMode.Torch : FlashMode.Off;
			CaptureRequestBuilder.Set(CaptureRequest.FlashMode, new Integer((int)flashMode));
			// Replacing the repeating request makes the new flash mode apply to all following
			// frames.
			Session.SetRepeatingRequest(CaptureRequestBuilder.Build(), null, ThreadHelper.RequestHandler);
		}
		catch (Exception ex)
		{
			Console.WriteLine($"### {ex}");
		}
	}
}
