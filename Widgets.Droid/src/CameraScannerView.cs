using Android.Content;
using Camera2View.Droid;
using Widgets.Camera;

namespace Widgets.Droid;

/// <summary>
/// Camera2View.Droid's Camera2View joined to a CameraScannerWidget: torch and scan mode from the widget, each
/// frame back to it as a FrameResult with the preview's size as shown (turned) and the barcodes
/// read.
/// </summary>
internal class CameraScannerView : Camera2View.Droid.Camera2View, IDisposable
{
    private readonly List<IDisposable> _subscriptions = new();

    public CameraScannerView(Context context, CameraScannerWidget widget) : base(context)
    {
        _subscriptions.Add(widget.TorchValue.SubscribeToChanges(() => TorchEnabled = widget.Torch));
        _subscriptions.Add(widget.ScanModeValue.SubscribeToChanges(() => SetScanMode(ToMode(widget.ScanModeValue.Value))));
        TorchEnabled = widget.Torch;
        SetScanMode(ToMode(widget.ScanModeValue.Value));
        FrameReady += frame =>
        {
            var turned = frame.Rotation % 180 != 0;
            widget.FrameValue.Value = new FrameResult(
                turned ? (frame.Height, frame.Width) : (frame.Width, frame.Height),
                frame.DetectorResult?.Barcodes.Select(it => it.Value) ?? Enumerable.Empty<string>());
        };
    }

    private static Camera2ViewMode ToMode(CameraScannerWidgetMode mode)
        => mode == CameraScannerWidgetMode.Text ? Camera2ViewMode.TextOnly : Camera2ViewMode.BarcodeOnly;

    public void Dispose() => _subscriptions.ForEach(it => it.Dispose());
}
