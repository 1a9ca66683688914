/*
 * Describes a rectangular view onto a flat array of packed pixels, where element (x, y) lives at
 * Offset + x*StrideX + y*StrideY. The first constructor allocates a row-major buffer. SubImage
 * returns a new view over the same array, so a write through either view is visible in both.
 */
using System;

namespace Widgets.Core
{
    public sealed class ImagePixels
    {
        public readonly int Width;
        public readonly int Height;
        public readonly PixelFormat Format;
        public readonly uint[] Pixels;
        public readonly int Offset;
        public readonly int StrideX;
        public readonly int StrideY;

        public ImagePixels(int width, int height, PixelFormat format)
        {
            Width = width;
            Height = height;
            Format = format;
            Pixels = new uint[Width * Height];
            Offset = 0;
            StrideX = 1;
            StrideY = Width;
        }

        public ImagePixels(int width, int height, PixelFormat format, uint[] pixels, int offset, int strideX,
            int strideY)
        {
            Width = width;
            Height = height;
            Format = format;
            StrideX = strideX;
            StrideY = strideY;
            Pixels = pixels;
            Offset = offset;
        }

        public override string ToString()
        {
            return $"ImagePixels({Width}, {Height}, {Format})";
        }

        public ImagePixels SubImage(int x, int y, int w, int h)
        {
            // Rejects regions that start outside the image or extend past its bounds; e.g. on a
            // 10×10 image, SubImage(8, 0, 3, 1) throws because 8 + 3 exceeds 10.
            if (x < 0 || x >= Width || y < 0 || y > Height || w <= 0 || (x + w) > Width || h <= 0 || (y + h) > Height)
            {
                throw new Exception($"RgbaImage({Width}, {Height}).SubImage({x}, {y}, {w}, {h})");
            }

            // The strides are kept and only the offset moves; e.g. SubImage(2, 3, ...) on a fresh
            // 10-wide image starts at 0 + 2*1 + 3*10 = 32.
            return new ImagePixels(w, h, Format, Pixels, Offset + StrideX * x + StrideY * y, StrideX, StrideY);
        }

        public uint this[int x, int y]
        {
            get => Pixels[Offset + x * StrideX + y * StrideY];
            set => Pixels[Offset + x * StrideX + y * StrideY] = value;
        }
    }
}
