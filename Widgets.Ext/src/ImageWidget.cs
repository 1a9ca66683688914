/*
 * Draws one image into the widget's area, placed according to ImageAlignment. Changing Image or
 * ImageAlignment calls InvalidateVisual. OnVisual then yields a single ImageUnit, or nothing while
 * Image is null. Inner modes scale by the smaller of the two axis ratios so the whole image fits;
 * Outer modes scale by the larger so the image covers the area and may extend past its edges.
 */
using System.Collections.Generic;
using Widgets.Core;

namespace Widgets.Ext;

/// Виджет, отображающий изображение
public class ImageWidget : CanvasWidget
{
    private IImage _image;
    public IImage Image
    {
        get => _image;
        set
        {
            _image = value;
            InvalidateVisual();
        }
    }

    private ImageAlignment _imageAlignment;
    public ImageAlignment ImageAlignment
    {
        get => _imageAlignment;
        set
        {
            _imageAlignment = value;
            InvalidateVisual();
        }
    }

    /// <summary>
    /// width and height describe the area to fill, and the unit's coordinates are relative to that
    /// area.
    /// </summary>
    public override IEnumerable<AVisualUnit> OnVisual(double width, double height)
    {
        if (Image == null)
            yield break;

        double x, y, w, h;
        switch (ImageAlignment)
        {
            case ImageAlignment.Stretch:
                x = 0;
                y = 0;
                w = width;
                h = height;
                break;
            // Example: an area of 200x100 and an image of 50x50 give ratios 4 and 2 and a scale of
            // 2, so the image is drawn at 100x100 at (50, 0).
            case ImageAlignment.InnerCenter:
                var scaleX1 = width / Image.PixelWidth;
                var scaleY1 = height / Image.PixelHeight;
                var scale1 = double.Min(scaleX1, scaleY1);
                w = Image.PixelWidth * scale1;
                h = Image.PixelHeight * scale1;
                x = width / 2 - w / 2;
                y = height / 2 - h / 2;
                break;
            // Fits like InnerCenter but sits on the top edge, centred horizontally.
            case ImageAlignment.Top:
                var scale0 = double.Min(width / Image.PixelWidth, height / Image.PixelHeight);
                w = Image.PixelWidth * scale0;
                h = Image.PixelHeight * scale0;
                x = width / 2 - w / 2;
                y = 0;
                break;
            // Fits the image like InnerCenter, then y = height - h pins it to the bottom edge.
            case ImageAlignment.InnerBottom:
                var scaleX2 = width / Image.PixelWidth;
                var scaleY2 = height / Image.PixelHeight;
                var scale2 = double.Min(scaleX2, scaleY2);
                w = Image.PixelWidth * scale2;
                h = Image.PixelHeight * scale2;
                x = width / 2 - w / 2;
                y = height - h;
                break;
            // With the same area and image as above, the scale is 4, so the image is drawn at
            // 200x200 at (0, -50) and extends 50 past both the top and the bottom.
            case ImageAlignment.OuterCenter:
                var scaleX3 = width / Image.PixelWidth;
                var scaleY3 = height / Image.PixelHeight;
                var scale3 = double.Max(scaleX3, scaleY3);
                w = Image.PixelWidth * scale3;
                h = Image.PixelHeight * scale3;
                x = width / 2 - w / 2;
                y = height / 2 - h / 2;
                break;
            // Covers the area like OuterCenter but aligns the bottom edges, so any vertical
            // overflow lies above the area.
            case ImageAlignment.OuterBottom:
                var scaleX4 = width / Image.PixelWidth;
                var scaleY4 = height / Image.PixelHeight;
                var scale4 = double.Max(scaleX4, scaleY4);
                w = Image.PixelWidth * scale4;
                h = Image.PixelHeight * scale4;
                x = width / 2 - w / 2;
                y = height - h;
                break;
            // Any other alignment value is drawn like Stretch.
            default:
                x = 0;
                y = 0;
                w = width;
                h = height;
                break;
        }

        yield return new ImageUnit
        {
            X = x,
            Y = y,
            Width = w,
            Height = h,
            Image = Image
        };
    }
}
