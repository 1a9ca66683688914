/*
 * Implements the image factory with Android types. Images are decoded and saved through Bitmap,
 * visual units are drawn into a new bitmap by VisualDrawer, and fonts wrap a Typeface. Pixel-level
 * loading and saving throw NotSupportedException, and a font asked for by name is the default one.
 */
using Android.Graphics;
using Widgets.Core;

namespace Widgets.Droid;

/// <summary>
/// Images are Bitmaps and fonts are Typefaces measured with a Paint.
/// </summary>
public class AndroidImageFactory : IImageFactory
{
    /// <summary>
    /// BitmapFactory returns null for data it cannot decode, which becomes an ArgumentException.
    /// </summary>
    public IImage FromStream(Stream stream) => new AndroidImage(BitmapFactory.DecodeStream(stream) ?? throw new ArgumentException("not an image"));

    /// <summary>
    /// Typeface reads fonts from files, so the stream is copied to the cache folder first.
    /// </summary>
    public IFont LoadFont(Stream stream)
    {
        var path = System.IO.Path.Combine(Android.App.Application.Context.CacheDir.AbsolutePath, "font-" + Guid.NewGuid().ToString("N") + ".ttf");
        // The using block closes the file before Typeface reads it, so all bytes are written.
        using (var file = File.Create(path))
            stream.CopyTo(file);
        return new AndroidFont(Typeface.CreateFromFile(path) ?? Typeface.Default);
    }

    public IFont GetDefaultFont() => AndroidFont.Default;

    public IFont LoadFontByName(string name) => AndroidFont.Default;

    public IImage FromVisualUnits(int pixelWidth, int pixelHeight, double dpi, IEnumerable<AVisualUnit> units)
    {
        var bitmap = Bitmap.CreateBitmap(pixelWidth, pixelHeight, Bitmap.Config.Argb8888!);
        VisualDrawer.Draw(new Canvas(bitmap), units);
        return new AndroidImage(bitmap);
    }

    /// <summary>
    /// The cast needs an image made by this factory; PNG is lossless, so the quality of 100 has no
    /// effect.
    /// </summary>
    public bool SaveImage(IImage image, Stream stream) => ((AndroidImage)image).Bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);

    public ImagePixels LoadImagePixels(Stream stream) => throw new NotSupportedException();

    public bool SaveImagePixels(ImagePixels image, Stream stream) => throw new NotSupportedException();
}

public class AndroidImage(Bitmap bitmap) : IImage
{
    public Bitmap Bitmap => bitmap;
    public int PixelWidth => bitmap.Width;
    public int PixelHeight => bitmap.Height;
}

public class AndroidFont(Typeface typeface) : IFont
{
    public static readonly AndroidFont Default = new(Typeface.Default);

    public Typeface Typeface => typeface;

    public Paint Paint(float size)
    {
        var paint = new Paint(PaintFlags.AntiAlias) { TextSize = size };
        paint.SetTypeface(typeface);
        return paint;
    }

    /// <summary>
    /// The widest line, and the line spacing once per line.
    /// </summary>
    public (float Width, float Height) MeasureText(string text, float size)
    {
        var paint = Paint(size);
        // Null counts as empty. An empty string is one empty line, so it measures 0 wide and one
        // line spacing high; 'ab\ncd' is two spacings high.
        var lines = (text ?? "").Split('\n');
        return (lines.Max(paint.MeasureText), lines.Length * paint.FontSpacing);
    }
}
