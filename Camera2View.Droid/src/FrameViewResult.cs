/*
 * Carries what FrameReady delivers: camera output size, rotation in degrees, and the detector
 * result, which is null for blank or failed frames.
 */
namespace Camera2View.Droid;

public class FrameViewResult {
	public readonly DetectorViewResult? DetectorResult;
	public int Width;
	public int Height;
	public int Rotation;

	public FrameViewResult(int width, int height, int rotation, DetectorViewResult? detectorResult) {
		Width = width;
		Height = height;
		Rotation = rotation;
		DetectorResult = detectorResult;
	}

	public uint GetRgbaPixel(int x, int y) {
		return 0;
	}
}
