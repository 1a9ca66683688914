/*
 * Selects which detectors Processing runs on each camera frame.
 */
namespace Camera2View.Droid;

public enum Camera2ViewMode {
	None = 0,
	BarcodeOnly = 1,
	TextOnly = 2,
	BarcodeAndText = 3,
}
