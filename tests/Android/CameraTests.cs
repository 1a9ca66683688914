using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Hardware.Camera2;
using Camera2View.Droid;
using SkiaSharp;
using Xunit;
using ZXing;
using ZXing.Rendering;
using Manifest = Android.Manifest;

namespace CalroVio.Tests.Android;

[Collection("android")]
public class CameraTests(AndroidFixture device)
{
    /// <summary>
    /// A PNG of the EAN-13 code for the number, as printed on a book.
    /// </summary>
    public static string BarcodePicture(string number)
    {
        var pixels = new BarcodeWriterPixelData { Format = BarcodeFormat.EAN_13, Options = { Width = 400, Height = 160, Margin = 20 } }.Write(number);
        using var bitmap = new SKBitmap(pixels.Width, pixels.Height, SKColorType.Bgra8888, SKAlphaType.Premul);
        System.Runtime.InteropServices.Marshal.Copy(pixels.Pixels, 0, bitmap.GetPixels(), pixels.Pixels.Length);
        var path = Path.Combine(Path.GetTempPath(), $"ean13-{number}.png");
        using (var file = File.Create(path))
            bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
        return path;
    }

    [Fact]
    public void CameraViewReadsTheBarcodeShownToItAndGoesOnAfterAHandlerThrows()
    {
        global::Android.Content.Permissions.Answer(Manifest.Permission.Camera, true);
        var view = new Camera2View.Droid.Camera2View(device.Activity);
        view.SetScanMode(Camera2ViewMode.BarcodeOnly);
        var read = new List<string>();
        var throwOnce = true;
        view.FrameReady += frame =>
        {
            read.AddRange(frame.DetectorResult?.Barcodes.Select(it => it.Value) ?? Enumerable.Empty<string>());
            if (frame.DetectorResult != null && throwOnce)
            {
                throwOnce = false;
                throw new System.InvalidOperationException("handler fails");
            }
        };
        view.Layout(0, 0, 720, 1280);

        Camera.Show(BarcodePicture("9780306406157"));
        AndroidFixture.RunUntil(() => read.Count == 1);
        // A phone's camera keeps sending frames of what it sees: the picture is shown again (about every 200 ms)
        // until it is read, as a frame that comes while the last one is still being handled is dropped.
        var second = BarcodePicture("9780131103627");
        var polls = 0;
        AndroidFixture.RunUntil(() =>
        {
            if (read.Count < 2 && polls++ % 20 == 0)
                Camera.Show(second);
            return read.Count >= 2;
        });

        Assert.Equal(new[] { "9780306406157", "9780131103627" }, read.Distinct());
        view.TorchEnabled = true;
        Assert.Contains(Camera.Sessions, it => it.Torch);
    }
}
