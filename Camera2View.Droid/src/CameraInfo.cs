/*
 * Reads the first camera id and the first size it offers for SurfaceTexture output, and fixes
 * rotation at 90 degrees; Camera2View uses these for the preview buffer, the ImageReader and ML
 * Kit input.
 */
using Android.Content;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.Hardware.Camera2.Params;
using Android.Util;

namespace Camera2View.Droid;

internal class CameraInfo {
	public readonly string CameraId;
	public readonly int Width;
	public readonly int Height;
	public readonly int Rotation;
	public (int Width, int Height) Size => (Width, Height);

	public CameraInfo(CameraManager cameraManager) {
		var cameraIdList = cameraManager.GetCameraIdList();
		// An empty id list makes this throw.
		CameraId = cameraIdList[0];

		var map = (StreamConfigurationMap)cameraManager.GetCameraCharacteristics(CameraId).Get(CameraCharacteristics.ScalerStreamConfigurationMap)!;
		var surfaceTextureSizes = map.GetOutputSizes(Java.Lang.Class.FromType(typeof(SurfaceTexture)))!;

		Width = surfaceTextureSizes[0].Width;
		Height = surfaceTextureSizes[0].Height;
		Rotation = 90;
	}
}
