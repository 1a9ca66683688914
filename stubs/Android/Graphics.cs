// Stand-in for Android.Graphics: bitmaps and canvases hand on to SkiaSharp, so what the app draws
// can be measured, read and saved as PNG.
using SkiaSharp;

namespace Android.Graphics
{
    public readonly struct Color(byte r, byte g, byte b, byte a = 255)
    {
        public byte R => r;
        public byte G => g;
        public byte B => b;
        public byte A => a;

        public Color(int r, int g, int b, int a = 255) : this((byte)r, (byte)g, (byte)b, (byte)a)
        {
        }

        public int ToArgb() => a << 24 | r << 16 | g << 8 | b;

        public static implicit operator int(Color color) => color.ToArgb();

        internal SKColor ToSk() => new(r, g, b, a);
    }

    public enum ImageFormatType
    {
        Yuv420888 = 35
    }

    public class Point(int x, int y) : Java.Lang.Object
    {
        public int X => x;
        public int Y => y;
    }

    public class SurfaceTexture(int texName) : Java.Lang.Object
    {
        public (int Width, int Height) DefaultBufferSize { get; private set; }

        public void SetDefaultBufferSize(int width, int height) => DefaultBufferSize = (width, height);
    }

    public class Bitmap : Java.Lang.Object
    {
        internal readonly SKBitmap Sk;

        internal Bitmap(SKBitmap bitmap) => Sk = bitmap;

        public int Width => Sk.Width;
        public int Height => Sk.Height;

        /// <summary>
        /// The config argument is ignored, so every bitmap is RGBA 8888 with premultiplied alpha,
        /// whereas Android picks the pixel format from the Config.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new(new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul));

        public int GetPixel(int x, int y)
        {
            var color = Sk.GetPixel(x, y);
            return new Color(color.Red, color.Green, color.Blue, color.Alpha).ToArgb();
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var data = Sk.Encode(SKEncodedImageFormat.Png, quality);
            data.SaveTo(stream);
            return true;
        }

        public class Config : Java.Lang.Object
        {
            public static Config? Argb8888 { get; } = new();
        }

        public enum CompressFormat
        {
            Png = 1
        }
    }

    public class Canvas : Java.Lang.Object
    {
        internal readonly SKCanvas Sk;

        public Canvas(Bitmap bitmap)
        {
            Sk = new SKCanvas(bitmap.Sk);
            (Width, Height) = (bitmap.Width, bitmap.Height);
        }

        public int Width { get; }
        public int Height { get; }

        public void DrawColor(Color color) => Sk.DrawColor(color.ToSk());
        public int Save() => Sk.Save();
        public void Restore() => Sk.Restore();
        public void Translate(float dx, float dy) => Sk.Translate(dx, dy);
        public void Rotate(float degrees, float px, float py) => Sk.RotateDegrees(degrees, px, py);
        /// <summary>
        /// This always returns true, while Android returns false when the clip left behind is
        /// empty.
        /// </summary>
        public bool ClipRect(float left, float top, float right, float bottom)
        {
            Sk.ClipRect(new SKRect(left, top, right, bottom));
            return true;
        }
        public void DrawPath(Path path, Paint paint) => Sk.DrawPath(path.Sk, paint.Sk);
        public void DrawText(string text, float x, float y, Paint paint) => Sk.DrawText(text, x, y, paint.Font, paint.Sk);
        public void DrawBitmap(Bitmap bitmap, Rect? src, RectF dst, Paint? paint)
            => Sk.DrawBitmap(bitmap.Sk, src?.ToSk() ?? SKRect.Create(bitmap.Width, bitmap.Height), dst.ToSk(), paint?.Sk);

        public void DrawVertices(VertexMode mode, int vertexCount, float[] verts, int vertOffset, float[]? texs, int texOffset, int[]? colors, int colorOffset, short[]? indices, int indexOffset, int indexCount, Paint paint)
        {
            SKPoint[] Points(float[] values, int offset) => Enumerable.Range(0, vertexCount / 2).Select(i => new SKPoint(values[offset + i * 2], values[offset + i * 2 + 1])).ToArray();
            // The mode, colors, indices and index count are ignored, so the vertices are drawn as
            // plain triangles in array order. Android instead draws them in the order the index
            // array gives.
            Sk.DrawVertices(SKVertexMode.Triangles, Points(verts, vertOffset), texs == null ? null : Points(texs, texOffset), null, paint.Sk);
        }

        public enum VertexMode
        {
            Triangles = 0
        }
    }

    public class Rect(int left, int top, int right, int bottom) : Java.Lang.Object
    {
        internal SKRect ToSk() => new(left, top, right, bottom);
    }

    public class RectF(float left, float top, float right, float bottom) : Java.Lang.Object
    {
        internal SKRect ToSk() => new(left, top, right, bottom);
    }

    public class Path : Java.Lang.Object
    {
        internal readonly SKPath Sk = new();

        public void MoveTo(float x, float y) => Sk.MoveTo(x, y);
        public void LineTo(float x, float y) => Sk.LineTo(x, y);
        public void ArcTo(RectF oval, float startAngle, float sweepAngle, bool forceMoveTo) => Sk.ArcTo(oval.ToSk(), startAngle, sweepAngle, forceMoveTo);
        public void Close() => Sk.Close();
    }

    public class Typeface : Java.Lang.Object
    {
        internal readonly SKTypeface Sk;

        private Typeface(SKTypeface typeface) => Sk = typeface;

        /// <summary>
        /// DejaVu Sans where the machine has it, as on a device that has no font of the app's.
        /// </summary>
        public static Typeface Default { get; } = new(File.Exists("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf")
            ? SKTypeface.FromFile("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf")
            : SKTypeface.Default);

        public static Typeface? CreateFromFile(string path) => SKTypeface.FromFile(path) is { } typeface ? new Typeface(typeface) : null;
    }

    public class Paint : Java.Lang.Object
    {
        internal readonly SKPaint Sk = new() { IsAntialias = true };
        internal readonly SKFont Font = new(Typeface.Default.Sk, 12);

        public Paint()
        {
        }

        public Paint(PaintFlags flags) => AntiAlias = flags.HasFlag(PaintFlags.AntiAlias);

        public bool AntiAlias { get => Sk.IsAntialias; set => Sk.IsAntialias = value; }
        public Color Color { set => Sk.Color = value.ToSk(); }
        public float StrokeWidth { get => Sk.StrokeWidth; set => Sk.StrokeWidth = value; }
        public float TextSize { get => Font.Size; set => Font.Size = value; }

        public void SetStyle(Style style) => Sk.Style = style == Style.Stroke ? SKPaintStyle.Stroke : SKPaintStyle.Fill;
        public Typeface? SetTypeface(Typeface? typeface)
        {
            Font.Typeface = (typeface ?? Typeface.Default).Sk;
            return typeface;
        }

        public Shader? SetShader(Shader? shader)
        {
            Sk.Shader = shader?.Sk;
            return shader;
        }

        public float MeasureText(string text) => Font.MeasureText(text);

        /// <summary>
        /// Ascent is negative: above the baseline.
        /// </summary>
        public FontMetrics GetFontMetrics()
        {
            Font.GetFontMetrics(out var metrics);
            return new FontMetrics { Ascent = metrics.Ascent, Descent = metrics.Descent, Leading = metrics.Leading };
        }

        public float FontSpacing => Font.Spacing;

        public class FontMetrics : Java.Lang.Object
        {
            public float Ascent;
            public float Descent;
            public float Leading;
        }

        public enum Style
        {
            Fill = 0,
            Stroke = 1
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1
    }

    public class Shader : Java.Lang.Object
    {
        internal virtual SKShader? Sk => null;

        public enum TileMode
        {
            Clamp = 0
        }
    }

    public class BitmapShader(Bitmap bitmap, Shader.TileMode tileX, Shader.TileMode tileY) : Shader
    {
        /// <summary>
        /// Both tile modes are ignored and clamp is always used, unlike Android. A new Skia shader
        /// is also built each time this is read.
        /// </summary>
        internal override SKShader Sk => SKShader.CreateBitmap(bitmap.Sk, SKShaderTileMode.Clamp, SKShaderTileMode.Clamp);
    }

    public static class BitmapFactory
    {
        public static Bitmap? DecodeStream(Stream stream) => SKBitmap.Decode(stream) is { } bitmap ? new Bitmap(bitmap) : null;
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        private (int Left, int Top, int Right, int Bottom) _bounds;

        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;

        public void SetBounds(int left, int top, int right, int bottom) => _bounds = (left, top, right, bottom);

        public virtual void Draw(Canvas canvas)
        {
        }
    }

    /// <summary>
    /// BitmapDrawable does not override Draw, so drawing it paints nothing and its bounds are never
    /// used. On Android it draws its bitmap into those bounds.
    /// </summary>
    public class BitmapDrawable(Bitmap bitmap) : Drawable
    {
        public Bitmap Bitmap => bitmap;
        public override int IntrinsicWidth => bitmap.Width;
        public override int IntrinsicHeight => bitmap.Height;
    }

    public class AdaptiveIconDrawable : Drawable
    {
    }
}
