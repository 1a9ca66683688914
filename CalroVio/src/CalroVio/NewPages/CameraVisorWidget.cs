/*
 * Shows a full-screen barcode camera under a dark overlay that leaves a square scan frame clear,
 * and passes frame results on to subscribers. The camera reports each result to OnBarcodeScanned,
 * which first resizes the preview so the video covers the screen at its own aspect ratio, then
 * republishes non-null results through FrameValue. The frame widget's size, position and
 * visibility handlers repaint the canvas, whose OnVisual reads the frame's current bounds to cut
 * its window out of the shade.
 */
using System.Collections.Generic;
using Widgets.Core;
using Widgets.Ext;
using Widgets.Camera;
using Services;

namespace CalroVio.NewPages;

class CameraVisorWidget : OverflowWidget
{
    public bool Torch {
        get => _camera.Torch;
        set => _camera.Torch = value;
    }
    private readonly IPlatformInfo _platformInfo;
    private readonly CameraScannerWidget _camera;
    private readonly OverflowWidget _rect;
    public bool RectVisible {
        get => _rect.Visible;
        set => _rect.Visible = value;
    }
    /// <summary>
    /// Starts as null; only non-null camera results are written here.
    /// </summary>
    public readonly BindableValue<FrameResult?> FrameValue = new BindableValue<FrameResult?>(null);

    public CameraVisorWidget(ImageRepository imageRepository, IPlatformInfo platformInfo)
    {
        _platformInfo = platformInfo;

        // Begins at screen size; UpdateCameraSize replaces this once the video size is known.
        _camera = new CameraScannerWidget {
            ScanMode = CameraScannerWidgetMode.Barcode,
            Constraints = {
                Top = 0,
                Size = (platformInfo.ScreenWidth, platformInfo.ScreenHeight),
            },
        };
        _camera.FrameValue.Add(OnBarcodeScanned);

        var canvas = new CanvasWidget {
            OnVisualFunc = OnVisual,
        };

        // Four 20×20 corner images pinned to the frame's corners, plus a 2-unit red line spanning
        // its width.
        _rect = new OverflowWidget {
            Widgets = (
                new ImageWidget {
                    Image = imageRepository.GetImage("camera_frame_1.png"),
                    Constraints = {
                        Size = (20, 20),
                        Right = 0,
                        Bottom = 0,
                    },
                },
                new ImageWidget {
                    Image = imageRepository.GetImage("camera_frame_2.png"),
                    Constraints = {
                        Size = (20, 20),
                        Left = 0,
                        Bottom = 0,
                    },
                },
                new ImageWidget {
                    Image = imageRepository.GetImage("camera_frame_3.png"),
                    Constraints = {
                        Size = (20, 20),
                        Right = 0,
                        Top = 0,
                    },
                },
                new ImageWidget {
                    Image = imageRepository.GetImage("camera_frame_4.png"),
                    Constraints = {
                        Size = (20, 20),
                        Left = 0,
                        Top = 0,
                    },
                },
                new BorderWidget {
                    FillColor = (RgbaColor)(0xDB, 0x44, 0x37),
                    Constraints = {
                        Height = 2,
                        Left = 0,
                        Right = 0,
                    },
                    Radius = 1,
                }),
            Constraints = {
                Left = 15,
                Right = 15,
                UseActualHeight = true,
            },
            SizeValue = { _ => canvas?.InvalidateVisual() },
            PositionValue = { _ => canvas?.InvalidateVisual() },
            VisibleValue = { _ => canvas?.InvalidateVisual() },
        };

        // Forces the frame square: with 15 units of margin on each side, the width follows the
        // parent and the height is then copied from it.
        _rect.SizeValue.Subscribe(() =>
        {
            if (!_rect.Height.EqualsEpsilon(_rect.Width))
            {
                _rect.Height = _rect.Width;
            }
        });

        Widgets = (
            _camera,
            canvas,
            _rect);
    }

    IEnumerable<AVisualUnit> OnVisual(double width, double height)
    {
        // Without a visible frame, the shade is drawn with no window in it.
        if (_rect?.Visible != true)
        {
            yield return new ShapeUnit((0, 0), (RgbaColor)(0, 0, 0, 63), 
                new Polyline((width, 0), (width, height), (0, height)));
            yield break;
        }

        // The window sits 5 units inside the frame on every side.
        var x = _rect.X + 5;
        var y = _rect.Y + 5;
        var x1 = _rect.X + _rect.Width - 5;
        var y1 = _rect.Y + _rect.Height - 5;
            
        // The path follows the screen edge back to (0,0), then goes around the inset window, which
        // cuts the window out of the dark fill.
        yield return new ShapeUnit((0, 0), (RgbaColor)(0, 0, 0, 63), 
            new Polyline((width, 0), (width, height), (0, height), (0, 0), (x, y), (x, y1), (x1, y1), (x1, y), (x, y)));
    }
    
    void OnBarcodeScanned(FrameResult? value)
    {
        UpdateCameraSize(value);
        // Only frames are published; the null the camera starts with is not.
        if (value != null)
            FrameValue.Value = value;
    }

    void UpdateCameraSize(FrameResult? value)
    {
        if (value == null || _camera == null)
        {
            return;
        }

        float width = _platformInfo.ScreenWidth;
        float height = _platformInfo.ScreenHeight;
        if (width == 0 || height == 0)
        {
            return;
        }

        // Either video dimension at zero would make the scale factors below infinite, so no resize
        // is attempted.
        var (videoWidth, videoHeight) = value.GetPreviewSize();
        if (videoWidth == 0 || videoHeight == 0)
        {
            return;
        }

        // Scaling by the larger factor makes the preview cover the whole screen and crop the other
        // axis. For example, on a 400×800 screen with 480×640 video, kw≈0.83 and kh=1.25, so the
        // preview becomes 600×800 and is 200 units wider than the screen.
        var kw = width / videoWidth;
        var kh = height / videoHeight;
        float previewWidth, previewHeight;
        if (kw > kh)
        {
            previewWidth = width;
            previewHeight = kw * videoHeight;
        }
        else
        {
            previewWidth = kh * videoWidth;
            previewHeight = height;
        }

        _camera.Constraints.TryGetWidth(out var widthValue);
        _camera.Constraints.TryGetHeight(out var heightValue);

        // Skips Layout when the size is unchanged, because this runs for every frame the camera
        // reports.
        if (widthValue == previewWidth && 
            heightValue == previewHeight)
        {
            return;
        }

        if (float.IsNaN(previewWidth) || float.IsNaN(previewHeight))
        {
            return;
        }
        
        _camera.Constraints.Size = (previewWidth, previewHeight);
        Layout();
    }
}
