// Stand-in for Android.Hardware.Camera2, Android.Media and ML Kit: the camera "sees" a picture
// file (the setting CAMERA_PICTURE, or what the host shows it with Camera.Show) and each repeating
// capture session delivers it as a frame to its ImageReader; the barcode scanner reads those
// pixels with ZXing.Net and reports EAN-13 values with corner points; the text recogniser finds
// no text.
using Android.Content;
using Android.Graphics;
using Android.OS;
using SkiaSharp;

namespace Android.Hardware.Camera2
{
    public enum CameraTemplate
    {
        Preview = 1
    }

    public enum CameraError
    {
        CameraInUse = 1,
        CameraDisabled = 3,
        CameraDevice = 4
    }

    public enum ControlMode
    {
        Off = 0,
        Auto = 1
    }

    public enum FlashMode
    {
        Off = 0,
        Single = 1,
        Torch = 2
    }

    /// <summary>
    /// The picture in front of the camera.
    /// </summary>
    public static class Camera
    {
        public const int FrameWidth = 1280;
        public const int FrameHeight = 720;

        internal static readonly List<CameraCaptureSession> Repeating = new();

        /// <summary>
        /// The sessions capturing now.
        /// </summary>
        public static IReadOnlyList<CameraCaptureSession> Sessions
        {
            get
            {
                lock (Repeating)
                    return Repeating.ToList();
            }
        }

        private static string? _picture = Environment.GetEnvironmentVariable("CAMERA_PICTURE");

        internal static string? Picture => _picture;

        /// <summary>
        /// Holds the picture in front of the camera: every capturing session sends a frame of it.
        /// </summary>
        public static void Show(string? path)
        {
            _picture = path;
            foreach (var session in Repeating.ToList())
                session.Capture();
        }
    }

    public class CameraManager : Java.Lang.Object
    {
        public string[] GetCameraIdList() => new[] { "0" };

        public CameraCharacteristics GetCameraCharacteristics(string cameraId) => new();

        /// <summary>
        /// The handler argument is ignored and OnOpened is always posted on the main looper. No
        /// permission is checked, unlike Android, which throws a SecurityException when the camera
        /// permission is missing. OnError and OnDisconnected are never called here.
        /// </summary>
        public void OpenCamera(string cameraId, CameraDevice.StateCallback callback, Handler? handler)
            => new Handler(Looper.MainLooper).Post(() => callback.OnOpened(new CameraDevice(callback)));
    }

    public class CameraCharacteristics : Java.Lang.Object
    {
        public static readonly Key ScalerStreamConfigurationMap = new();

        /// <summary>
        /// Every key other than the stream configuration map gives null here, unlike a device,
        /// which answers many characteristics.
        /// </summary>
        public Java.Lang.Object? Get(Key key) => key == ScalerStreamConfigurationMap ? new Params.StreamConfigurationMap() : null;

        public class Key : Java.Lang.Object
        {
        }
    }

    public class CameraDevice : Java.Lang.Object
    {
        private readonly StateCallback _callback;
        private bool _closed;

        internal CameraDevice(StateCallback callback) => _callback = callback;

        public CaptureRequest.Builder CreateCaptureRequest(CameraTemplate template) => new();

        /// <summary>
        /// The outputs and the handler are ignored, and OnConfigured always follows, so
        /// OnConfigureFailed is never called here.
        /// </summary>
        public void CreateCaptureSession(IList<Views.Surface> outputs, CameraCaptureSession.StateCallback callback, Handler? handler)
            => new Handler(Looper.MainLooper).Post(() => callback.OnConfigured(new CameraCaptureSession()));

        public void Close()
        {
            if (_closed)
                return;
            _closed = true;
            new Handler(Looper.MainLooper).Post(() => _callback.OnClosed(this));
        }

        public abstract class StateCallback : Java.Lang.Object
        {
            public abstract void OnOpened(CameraDevice camera);
            public abstract void OnDisconnected(CameraDevice camera);
            public abstract void OnError(CameraDevice camera, CameraError error);

            public virtual void OnClosed(CameraDevice camera)
            {
            }
        }
    }

    public class CaptureRequest : Java.Lang.Object
    {
        public static readonly Key ControlMode = new();
        public static readonly Key FlashMode = new();

        internal readonly List<Views.Surface> Targets;
        internal readonly Dictionary<Key, Java.Lang.Object> Values;

        private CaptureRequest(List<Views.Surface> targets, Dictionary<Key, Java.Lang.Object> values) => (Targets, Values) = (targets, values);

        public class Key : Java.Lang.Object
        {
        }

        public class Builder : Java.Lang.Object
        {
            private readonly List<Views.Surface> _targets = new();
            private readonly Dictionary<Key, Java.Lang.Object> _values = new();

            public void AddTarget(Views.Surface target) => _targets.Add(target);

            public void Set(Key key, Java.Lang.Object value) => _values[key] = value;

            public CaptureRequest Build() => new(_targets.ToList(), new Dictionary<Key, Java.Lang.Object>(_values));
        }
    }

    public class CameraCaptureSession : Java.Lang.Object
    {
        private CaptureRequest? _request;

        /// <summary>
        /// True while the torch is asked for by the repeating request.
        /// </summary>
        public bool Torch => _request?.Values.GetValueOrDefault(CaptureRequest.FlashMode) is Java.Lang.Integer i && i.IntValue() == (int)Camera2.FlashMode.Torch;

        /// <summary>
        /// This always returns 0, unlike Android, which returns a new capture sequence id for each
        /// call. Listener and handler are ignored, and only the first request on a session captures
        /// at once; later requests wait for Camera.Show.
        /// </summary>
        public int SetRepeatingRequest(CaptureRequest request, Java.Lang.Object? listener, Handler? handler)
        {
            var first = _request == null;
            _request = request;
            lock (Camera.Repeating)
            {
                if (!Camera.Repeating.Contains(this))
                    Camera.Repeating.Add(this);
            }
            if (first)
                Capture();
            return 0;
        }

        /// <summary>
        /// Sends a frame of the picture in front of the camera to the request's image readers.
        /// </summary>
        internal void Capture()
        {
            if (_request == null || Camera.Picture is not { } picture || !File.Exists(picture))
                return;
            var frame = Media.Image.FromPicture(picture, Camera.FrameWidth, Camera.FrameHeight);
            foreach (var target in _request.Targets)
                Media.ImageReader.For(target)?.Deliver(frame);
        }

        public void Close()
        {
            lock (Camera.Repeating)
                Camera.Repeating.Remove(this);
        }

        public abstract class StateCallback : Java.Lang.Object
        {
            public abstract void OnConfigured(CameraCaptureSession session);
            public abstract void OnConfigureFailed(CameraCaptureSession session);
        }
    }
}

namespace Android.Hardware.Camera2.Params
{
    public class StreamConfigurationMap : Java.Lang.Object
    {
        /// <summary>
        /// This always gives the single 1280x720 size, whatever class is asked for.
        /// </summary>
        public Util.Size[]? GetOutputSizes(Java.Lang.Class type) => new[] { new Util.Size(Camera.FrameWidth, Camera.FrameHeight) };
    }
}

namespace Android.Media
{
    /// <summary>
    /// One camera frame: its pixels as grey levels.
    /// </summary>
    public class Image : Java.Lang.Object
    {
        internal readonly byte[] Luminance;

        private Image(int width, int height, byte[] luminance) => (Width, Height, Luminance) = (width, height, luminance);

        public int Width { get; }
        public int Height { get; }
        public bool Closed { get; private set; }

        /// <summary>
        /// This only sets a flag: the pixels stay readable after Close, unlike Android, where using
        /// a closed Image throws IllegalStateException.
        /// </summary>
        public void Close() => Closed = true;

        /// <summary>
        /// The picture fitted into the frame on white, as the camera would see it held in front.
        /// </summary>
        internal static Image FromPicture(string path, int width, int height)
        {
            using var picture = SKBitmap.Decode(path);
            using var frame = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
            using (var canvas = new SKCanvas(frame))
            {
                canvas.Clear(SKColors.White);
                var scale = Math.Min((float)width / picture.Width, (float)height / picture.Height);
                var (w, h) = (picture.Width * scale, picture.Height * scale);
                canvas.DrawBitmap(picture, SKRect.Create((width - w) / 2, (height - h) / 2, w, h));
            }
            var rgba = frame.Bytes;
            var luminance = new byte[width * height];
            for (var i = 0; i < luminance.Length; i++)
                luminance[i] = (byte)((rgba[i * 4] * 299 + rgba[i * 4 + 1] * 587 + rgba[i * 4 + 2] * 114) / 1000);
            return new Image(width, height, luminance);
        }
    }

    public class ImageReader : Java.Lang.Object
    {
        private static readonly List<ImageReader> Readers = new();

        private readonly Queue<Image> _images = new();
        private IOnImageAvailableListener? _listener;
        private Handler? _handler;

        private ImageReader(int maxImages) => MaxImages = maxImages;

        public int MaxImages { get; }

        public Views.Surface Surface { get; } = new(new SurfaceTexture(0));

        /// <summary>
        /// The width, height and format are ignored: frames are always 1280x720 grey levels taken
        /// from the picture.
        /// </summary>
        public static ImageReader NewInstance(int width, int height, ImageFormatType format, int maxImages)
        {
            var reader = new ImageReader(maxImages);
            lock (Readers)
                Readers.Add(reader);
            return reader;
        }

        internal static ImageReader? For(Views.Surface surface)
        {
            lock (Readers)
                return Readers.FirstOrDefault(it => it.Surface == surface);
        }

        public void SetOnImageAvailableListener(IOnImageAvailableListener? listener, Handler? handler) => (_listener, _handler) = (listener, handler);

        internal void Deliver(Image image)
        {
            lock (_images)
            {
                if (_images.Count >= MaxImages)
                    return;
                _images.Enqueue(image);
            }
            var listener = _listener;
            if (listener != null)
                (_handler ?? new Handler(Looper.MainLooper)).Post(() => listener.OnImageAvailable(this));
        }

        /// <summary>
        /// The newest frame; older ones are closed.
        /// </summary>
        public Image? AcquireLatestImage()
        {
            lock (_images)
            {
                Image? latest = null;
                while (_images.TryDequeue(out var image))
                {
                    latest?.Close();
                    latest = image;
                }
                return latest;
            }
        }

        public interface IOnImageAvailableListener
        {
            void OnImageAvailable(ImageReader? reader);
        }
    }

    /// <summary>
    /// Plays nothing: it records what it was asked to play.
    /// </summary>
    public class MediaPlayer : Java.Lang.Object
    {
        public static readonly List<string> Played = new();

        private string? _source;

        public bool Looping { get; set; }
        public void Reset() => _source = null;
        public void SetDataSource(string path) => _source = path;
        public void Prepare() { }
        public void Start() => Played.Add(_source!);
        public void Stop() { }
        public void Release() { }
        public void SetVolume(float left, float right) { }
    }
}

namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
        internal readonly System.Threading.Tasks.Task<Java.Lang.Object> Work;

        internal Task(Func<Java.Lang.Object> work) => Work = System.Threading.Tasks.Task.Run(work);
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        public static System.Runtime.CompilerServices.TaskAwaiter<Java.Lang.Object> GetAwaiter(this Gms.Tasks.Task task) => task.Work.GetAwaiter();
    }
}

namespace Xamarin.Google.MLKit.Vision.Common
{
    public class InputImage : Java.Lang.Object
    {
        internal readonly Android.Media.Image Image;

        private InputImage(Android.Media.Image image) => Image = image;

        /// <summary>
        /// The rotation is ignored; the scanner tries turned frames itself.
        /// </summary>
        public static InputImage FromMediaImage(Android.Media.Image image, int rotationDegrees) => new(image);
    }
}

namespace Xamarin.Google.MLKit.Vision.Barcode.Common
{
    public class Barcode : Java.Lang.Object
    {
        public const int FormatEan13 = 32;

        private readonly Point[] _corners;

        internal Barcode(string rawValue, Point[] corners) => (RawValue, _corners) = (rawValue, corners);

        public string? RawValue { get; }

        public Point[]? GetCornerPoints() => _corners;
    }
}

namespace Xamarin.Google.MLKit.Vision.BarCode
{
    using Xamarin.Google.MLKit.Vision.Barcode.Common;
    using Xamarin.Google.MLKit.Vision.Common;
    using ZXing;

    public class BarcodeScannerOptions : Java.Lang.Object
    {
        internal int Formats;

        public class Builder : Java.Lang.Object
        {
            private int _formats;

            public Builder SetBarcodeFormats(int format)
            {
                _formats = format;
                return this;
            }

            public BarcodeScannerOptions Build() => new() { Formats = _formats };
        }
    }

    public interface IBarcodeScanner
    {
        Android.Gms.Tasks.Task Process(InputImage image);
    }

    public static class BarcodeScanning
    {
        /// <summary>
        /// The options are ignored: every scanner looks for EAN-13 only.
        /// </summary>
        public static IBarcodeScanner GetClient(BarcodeScannerOptions options) => new Scanner();

        /// <summary>
        /// Reads EAN-13 codes from the frame's pixels, upright or turned, with ZXing.Net.
        /// </summary>
        private class Scanner : Java.Lang.Object, IBarcodeScanner
        {
            public Android.Gms.Tasks.Task Process(InputImage input) => new(() =>
            {
                var image = input.Image;
                var reader = new BarcodeReaderGeneric
                {
                    AutoRotate = true,
                    Options = { PossibleFormats = new[] { BarcodeFormat.EAN_13 }, TryHarder = true }
                };
                var source = new RGBLuminanceSource(image.Luminance, image.Width, image.Height, RGBLuminanceSource.BitmapFormat.Gray8);
                var found = new Java.Util.ArrayList();
                if (reader.Decode(source) is { } result)
                {
                    var xs = result.ResultPoints.Select(it => (int)it.X).ToList();
                    var ys = result.ResultPoints.Select(it => (int)it.Y).ToList();
                    // ZXing's points for a one-dimensional code lie along a single scan line, so
                    // the box is widened by 20 pixels above and below. For example, points at y
                    // 300 and 302 give a top of 280 and a bottom of 322. Real ML Kit gives the
                    // code's own corners instead.
                    var (left, right, top, bottom) = (xs.Min(), xs.Max(), ys.Min() - 20, ys.Max() + 20);
                    found.Add(new Barcode(result.Text, new[] { new Point(left, top), new Point(right, top), new Point(right, bottom), new Point(left, bottom) }));
                }
                return found;
            });
        }
    }
}

namespace Xamarin.Google.MLKit.Vision.Text
{
    using Xamarin.Google.MLKit.Vision.Common;

    public class Text : Java.Lang.Object
    {
        public IList<TextBlock> TextBlocks { get; } = new List<TextBlock>();

        public class TextBlock : Java.Lang.Object
        {
            public string? Text { get; init; }
            /// <summary>
            /// This is always an empty array, unlike ML Kit, which gives four corners.
            /// </summary>
            public Android.Graphics.Point[]? GetCornerPoints() => Array.Empty<Android.Graphics.Point>();
        }
    }

    public interface ITextRecognizer
    {
        Android.Gms.Tasks.Task Process(InputImage image);
    }

    public static class TextRecognition
    {
        public static ITextRecognizer GetClient(Latin.TextRecognizerOptions options) => new Recognizer();

        /// <summary>
        /// Finds no text.
        /// </summary>
        private class Recognizer : Java.Lang.Object, ITextRecognizer
        {
            public Android.Gms.Tasks.Task Process(InputImage image) => new(() => new Text());
        }
    }
}

namespace Xamarin.Google.MLKit.Vision.Text.Latin
{
    public class TextRecognizerOptions : Java.Lang.Object
    {
        public static TextRecognizerOptions DefaultOptions { get; } = new();
    }
}
