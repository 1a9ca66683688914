/*
 * An immutable pair of floats with tuple conversions in and out, subtraction and scaling.
 */
namespace Widgets.Core;

public readonly struct Vector2
{
    public readonly float X;
    public readonly float Y;

    public Vector2(float x, float y)
    {
        X = x;
        Y = y;
    }

    public void Deconstruct(out float x, out float y)
    {
        x = X;
        y = Y;
    }

    public override string ToString() => $"Vector2({X}, {Y})";

    /// <summary>
    /// Doubles are narrowed to float, so a double tuple can be assigned where a Vector2 is
    /// expected.
    /// </summary>
    public static implicit operator Vector2((double X, double Y) t) => new((float)t.X, (float)t.Y);

    public static explicit operator (float, float)(Vector2 v) => (v.X, v.Y);

    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.X - b.X, a.Y - b.Y);

    public static Vector2 operator *(Vector2 a, float k) => new(a.X * k, a.Y * k);
}
