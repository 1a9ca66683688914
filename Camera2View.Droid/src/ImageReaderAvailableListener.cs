/*
 * Wraps a delegate as a Java ImageReader listener, so Camera2View receives new-image callbacks in
 * a C# method.
 */
using Android.Media;
using System;

namespace Camera2View.Droid;

internal class ImageReaderAvailableListener : Java.Lang.Object, ImageReader.IOnImageAvailableListener {
	readonly Action<ImageReader> _onImageAvailable;

	public ImageReaderAvailableListener(Action<ImageReader> onImageAvailable) {
		_onImageAvailable = onImageAvailable;
	}

	public void OnImageAvailable(ImageReader? reader) {
		_onImageAvailable.Invoke(reader!);
	}
}
