using Widgets.Core;

namespace Widgets.Camera;

public enum CameraScannerWidgetMode
{
    Barcode,
    Text
}

/// <summary>
/// Shows the camera's picture; the platform reports what each frame holds through FrameValue.
/// </summary>
public class CameraScannerWidget : AWidget
{
    public readonly BindableValue<bool> TorchValue = new(false);
    public readonly BindableValue<CameraScannerWidgetMode> ScanModeValue = new(CameraScannerWidgetMode.Barcode);
    public readonly BindableValue<FrameResult?> FrameValue = new(null);

    public bool Torch
    {
        get => TorchValue.Value;
        set => TorchValue.Value = value;
    }

    public CameraScannerWidgetMode ScanMode
    {
        set => ScanModeValue.Value = value;
    }
}

/// <summary>
/// One camera frame: the preview's size and the values read from it.
/// </summary>
public class FrameResult
{
    private readonly (int Width, int Height) _previewSize;
    private readonly IReadOnlyList<string> _values;

    public FrameResult((int Width, int Height) previewSize, IEnumerable<string> values)
    {
        _previewSize = previewSize;
        _values = values.ToList();
    }

    public (int Width, int Height) GetPreviewSize() => _previewSize;

    /// <summary>
    /// Barcodes as read; the caller keeps those that are ISBNs.
    /// </summary>
    public IEnumerable<string> GetIsbnList() => _values;
}
