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
