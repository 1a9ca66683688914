/*
 * Immutable float rectangle given by X, Y, width and height. The parameterless constructor leaves
 * all four at zero, and a tuple of four floats converts implicitly.
 */
namespace Widgets.Core
{
    public class Rectangle2
    {
        public readonly float X;
        public readonly float Y;
        public readonly float Width;
        public readonly float Height;

        public Rectangle2()
        {
        }

        public Rectangle2(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public static implicit operator Rectangle2((float x, float y, float w, float h) r)
        {
            return new Rectangle2(r.x, r.y, r.w, r.h);
        }
    }
}
