using System.IO;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;

namespace AK;

/// <summary>
/// What a CssView's Draw handler paints with: a MAUI canvas.
/// </summary>
public class Graphics
{
    private readonly ICanvas _canvas;

    public Graphics(ICanvas canvas)
    {
        _canvas = canvas;
    }

    public Image LoadImageFromStream(Stream stream) => new(PlatformImage.FromStream(stream));

    /// <summary>
    /// Draws the whole image into dst; src is taken as the whole image.
    /// </summary>
    public void DrawImage(Image image, Rectangle dst, Rectangle src, GraphicsUnit unit)
        => _canvas.DrawImage(image.Source, dst.X, dst.Y, dst.Width, dst.Height);

    /// <summary>
    /// Fills with the brush's colour, then strokes with the pen, either of which may be null.
    /// </summary>
    public void DrawRoundedRectangle(float x, float y, float width, float height, float topLeft, float topRight, float bottomLeft, float bottomRight, Pen pen, Brush brush)
    {
        if (brush is SolidColorBrush solid)
        {
            _canvas.FillColor = solid.Color;
            _canvas.FillRoundedRectangle(x, y, width, height, topLeft, topRight, bottomLeft, bottomRight);
        }
        if (pen != null)
        {
            _canvas.StrokeColor = pen.Color;
            _canvas.StrokeSize = pen.Width;
            _canvas.DrawRoundedRectangle(x, y, width, height, topLeft, topRight, bottomLeft, bottomRight);
        }
    }
}

public class Image
{
    public readonly Microsoft.Maui.Graphics.IImage Source;

    public Image(Microsoft.Maui.Graphics.IImage source)
    {
        Source = source;
    }

    public int Width => (int)Source.Width;
    public int Height => (int)Source.Height;
}
