/*
 * Shows a live camera preview in a TextureView and runs ML Kit recognition on camera frames:
 * barcodes (EAN-13 only), Latin text, or both. Results go out through FrameReady on the main
 * thread. Update drives the camera setup. Surface callbacks, every preview frame and every Changed
 * event of the ConnectedCameraModel call it, and it builds, in order, the model, the output
 * surfaces, the capture request builder and the capture session, skipping any stage already done.
 * Frames from the ImageReader arrive on ThreadHelper's background handler. While one frame is
 * being detected off that handler, newer frames are dropped, and each result is posted to the main
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Extensions;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.Hardware.Camera2.Params;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Util;
using Xamarin.Google.MLKit.Vision.BarCode;
using Xamarin.Google.MLKit.Vision.Common;
using Xamarin.Google.MLKit.Vision.Text;
using Xamarin.Google.MLKit.Vision.Text.Latin;

namespace Camera2View.Droid;

[System.Runtime.Versioning.SupportedOSPlatform("android")]
public class Camera2View : FrameLayout, TextureView.ISurfaceTextureListener
{
	private readonly CameraManager _cameraManager;
	private readonly TextureView _textureView;
	private readonly IBarcodeScanner _barcodeDetector;
	private readonly ITextRecognizer _textDetector;

	private readonly CameraInfo _defaultCameraInfo;
	private readonly ImageReader _imageReader;

	/// <summary>
	/// Processing reads this on a worker thread for each frame, so SetScanMode takes effect from
	/// the next processed frame.
	/// </summary>
	private Camera2ViewMode _mode = Camera2ViewMode.None;
	/// <summary>
	/// True while one frame is being detected and delivered; frames that arrive meanwhile are
	/// closed without detection.
	/// </summary>
	private bool _processing;
	private bool _surfaceAvailable;
	private bool _torchEnabled = false;
	private ConnectedCameraModel? _connectedCameraModel;
	/// <summary>
	/// Setting the current value does nothing. The model ignores SetTorch until its session exists,
	/// so Update applies the stored value again right after creating the session.
	/// </summary>
	public bool TorchEnabled {
		get { return _torchEnabled; }
		set {
			if (_torchEnabled == value) { return; }
			_torchEnabled = value; 
			_connectedCameraModel?.SetTorch(value);
		}
	}

	/// <summary>
	/// Carries the CameraInfo size and rotation; DetectorResult is null for the blank frame sent
	/// when a model is created and for frames whose detection threw.
	/// </summary>
	public event Action<FrameViewResult>? FrameReady;
		
	public Camera2View(Context context) : base(context)
	{
		Console.WriteLine("### Camera2View | ctor");

		this.SetBackgroundColor(new Android.Graphics.Color(130, 130, 136));

		_cameraManager = (CameraManager)Context.GetSystemService("camera");
		// The same size is later used for both the ImageReader and the preview buffer, so the two
		// outputs of one capture match.
		_defaultCameraInfo = new CameraInfo(_cameraManager);

		var maxImages = 3;
		// At most three images can be acquired at once, which is why OnImageAvailable closes every
		// acquired image in a finally block.
		_imageReader = ImageReader.NewInstance(_defaultCameraInfo.Width, _defaultCameraInfo.Height, ImageFormatType.Yuv420888, maxImages);
		var onImageAvailableListener = new ImageReaderAvailableListener(OnImageAvailable);
		// Image callbacks run on ThreadHelper's background looper, not on the UI thread.
		_imageReader.SetOnImageAvailableListener(onImageAvailableListener, ThreadHelper.ImageHandler);

		_textureView = new TextureView(context);
		var barcodeOptions = new BarcodeScannerOptions.Builder()
				.SetBarcodeFormats(Xamarin.Google.MLKit.Vision.Barcode.Common.Barcode.FormatEan13)
				.Build();
		_barcodeDetector = BarcodeScanning.GetClient(barcodeOptions);
		_textDetector = TextRecognition.GetClient(TextRecognizerOptions.DefaultOptions);


		AddView(_textureView);
		// From here on, surface callbacks drive Update; the camera is not opened before the
		// texture becomes available.
		_textureView.SurfaceTextureListener = this;
	}

	public void SetScanMode(Camera2ViewMode mode) {
		_mode = mode;
	}

	public void OnSurfaceTextureAvailable(global::Android.Graphics.SurfaceTexture surface, int width, int height) {
		Console.WriteLine($"### OnSurfaceTextureAvailable({surface}, {width}, {height})");
		_surfaceAvailable = true;
		Update();
	}

	public bool OnSurfaceTextureDestroyed(global::Android.Graphics.SurfaceTexture surface) {
		Console.WriteLine($"### OnSurfaceTextureDestroyed({surface})");
		_surfaceAvailable = false;
		Update();
		return true;
	}

	public void OnSurfaceTextureSizeChanged(global::Android.Graphics.SurfaceTexture surface, int width, int height) {
		Console.WriteLine($"### OnSurfaceTextureSizeChanged({surface}, {width}, {height})");
	}

	public void OnSurfaceTextureUpdated(global::Android.Graphics.SurfaceTexture surface) {
		// Called for every preview frame, so Update must be cheap once set up: each stage below is
		// skipped when its field is already set.
		Update();
	}

	/// <summary>
	/// async void: callers do not wait, so calls can overlap while a session is being created.
	/// </summary>
	public async void Update() {
		if (!_surfaceAvailable) {
			// With no surface there is nothing to render to; the model is detached and closed, and
			// the null field makes a later available surface open a fresh one.
			ConnectedCameraModel.UnsubscribeAndClose(ref _connectedCameraModel, Update);
			return;
		}
		if (_connectedCameraModel == null || _connectedCameraModel.Closed) {
			var old = _connectedCameraModel;
			ConnectedCameraModel.UnsubscribeAndClose(ref _connectedCameraModel, Update);
			// A model that ended with an error is dropped but not replaced in this call; since the
			// field is now null, the next Update call opens a new model.
			if (old != null && (old.Error != null)) {
				Console.WriteLine($"### c.Error({old.Error})");
				return;
			}
			_connectedCameraModel = new ConnectedCameraModel(_cameraManager, context: Context); 
			// Changed fires on open, close, disconnect and error, re-entering Update to advance or
			// rebuild.
			_connectedCameraModel.Changed += Update;
			// Not awaited, so listeners get a frame without detector result while the camera is
			// still opening.
			RaiseFrameReadyAsync(null);//Blank frame 
		}

		var currentCamera = _connectedCameraModel;
		// OpenCamera is asynchronous; until onOpened stores the device, Update stops here and
		// resumes on the Changed event.
		if (currentCamera?.Camera == null) { return; }
		
		if(currentCamera.SurfaceList == null) {
			var (width, height) = _defaultCameraInfo.Size;
			var rotation = _defaultCameraInfo.Rotation;
			var textureSurface = _textureView.SurfaceTexture;
			textureSurface.SetDefaultBufferSize(width, height);
			var surface = new Android.Views.Surface(textureSurface);
			// Both surfaces become session outputs and request targets, so each repeating capture
			// feeds the screen and the detector.
			currentCamera.SurfaceList = new List<Android.Views.Surface>
			{
				surface, _imageReader.Surface
			};
		}

		if(currentCamera.CaptureRequestBuilder == null) {
			var captureRequestBuilder = currentCamera.Camera.CreateCaptureRequest(CameraTemplate.Preview);
			foreach (var target in currentCamera.SurfaceList) {
				captureRequestBuilder.AddTarget(target);
			}
			captureRequestBuilder.Set(CaptureRequest.ControlMode, new Java.Lang.Integer((int)ControlMode.Auto));
			currentCamera.CaptureRequestBuilder = captureRequestBuilder;
		}

		// The flag stays true after success; from then on a non-null Session is what skips this
		// block.
		if(currentCamera.Session == null && !currentCamera.SessionCreatingInProgress) {
			currentCamera.SessionCreatingInProgress = true;

			var outputs = currentCamera.SurfaceList;
			var captureRequestBuilder = currentCamera.CaptureRequestBuilder;
			var camera = currentCamera.Camera;
			try {
				Console.WriteLine("### CreateCaptureSessionAsync");
				// While this awaits, other Update calls see SessionCreatingInProgress and skip
				// creation.
				var session = await CameraCaptureSessionStateCallback.CreateCaptureSessionAsync(camera, outputs);
				session.SetRepeatingRequest(captureRequestBuilder.Build(), null, ThreadHelper.RequestHandler);
				currentCamera.Session = session;
				// A TorchEnabled value set before the session existed was ignored by SetTorch, so
				// it is applied here.
				currentCamera.SetTorch(TorchEnabled);
			} catch (Exception ex) {
				Console.WriteLine($"### SetRepeatingRequest | {ex}");
				// Cleared so that a later Update tries the session again.
				currentCamera.SessionCreatingInProgress = false;
			}
		}
	}


	/// <summary>
	/// Completes once handlers have run on the main thread; a throwing handler is logged by
	/// ThreadHelper.
	/// </summary>
	private async Task RaiseFrameReadyAsync(DetectorViewResult? detectorViewResult) {
		await ThreadHelper.RunOnMainThreadAsync(() => {
			FrameReady?.Invoke(new FrameViewResult(_defaultCameraInfo.Width, _defaultCameraInfo.Height, _defaultCameraInfo.Rotation, detectorViewResult));
		});
	}


	private async void OnImageAvailable(ImageReader reader) {
		Image? image;
		try {
			// Returns the newest queued image and discards older ones; a thrown exception is
			// logged and the frame skipped.
			image = reader.AcquireLatestImage();
		} catch(Exception exc) {
			Console.WriteLine($"### {exc}");
			return;
		}
		if(image == null) {
			return;
		}

		try {
			DetectorViewResult? result = null;
			if (!_processing) {
				_processing = true;
				// Detection runs on the thread pool; the image stays open until the result is
				// delivered, holding one of the three reader slots.
				result = await Task.Run(() => Processing(image));
				await RaiseFrameReadyAsync(result);
				_processing = false;
			}
		} finally {
			// Without this the reader runs out of images and stops delivering frames.
			image.Close();
		}
	}

	/// <summary>
	/// Returns a result with empty lists when the mode is None, and null if any step throws.
	/// </summary>
	private async Task<DetectorViewResult?> Processing(Image image) {

		try {
			var inputImage = InputImage.FromMediaImage(image, _defaultCameraInfo.Rotation);
			global::Android.Gms.Tasks.Task? barcodeProcessTask = null;
			global::Android.Gms.Tasks.Task? textProcessTask = null;
			// In BarcodeAndText both detectors start before either is awaited, so they run at the
			// same time.
			switch (_mode) {
				case Camera2ViewMode.BarcodeOnly:
					barcodeProcessTask = _barcodeDetector.Process(inputImage);
					break;
				case Camera2ViewMode.TextOnly:
					textProcessTask = _textDetector.Process(inputImage);
					break;
				case Camera2ViewMode.BarcodeAndText:
					barcodeProcessTask = _barcodeDetector.Process(inputImage);
					textProcessTask = _textDetector.Process(inputImage);
					break;
				default:
					break;
			}

			var textBlocks = new List<DetectorViewResult.TextBlock>();
			var barcodes = new List<DetectorViewResult.Barcode>();

			if(barcodeProcessTask != null) {
				var detected = await barcodeProcessTask;
				var detectedList = detected.JavaCast<Java.Util.ArrayList>();
				foreach (var item in detectedList.ToEnumerable()) {
					var barcode = (Xamarin.Google.MLKit.Vision.Barcode.Common.Barcode)item;
					// Corners become (x, y) tuples; DetectorViewResult keeps only the first four.
					var corners = barcode.GetCornerPoints()!.Select(it => (it.X, it.Y)).ToArray();
					barcodes.Add(new DetectorViewResult.Barcode(barcode.RawValue!, corners));
				}
			}
			if(textProcessTask!=null) {
				var result = (await textProcessTask).JavaCast<Xamarin.Google.MLKit.Vision.Text.Text>();
				foreach (var textBlock in result.TextBlocks)
				{
					var corners = textBlock.GetCornerPoints()!.Select(it => (it.X, it.Y)).ToArray();
					textBlocks.Add(new DetectorViewResult.TextBlock(textBlock.Text!, corners));
				}
			}
			// Size is that of the camera image, before the rotation passed to InputImage.
			return new DetectorViewResult(image.Width, image.Height, textBlocks, barcodes);
		} catch (Exception exc) {
			Console.WriteLine($"### OnImageAvailable() | exception:{exc}");
		}
		return null;
	}
}
