/*
 * Immutable int and float rectangles holding X, Y, width and height exactly as given, with no
 * checks on sign.
 */
namespace AK;

public readonly struct Rectangle(int x, int y, int width, int height)
{
    public int X => x;
    public int Y => y;
    public int Width => width;
    public int Height => height;
}

public readonly struct RectangleF(float x, float y, float width, float height)
{
    public float X => x;
    public float Y => y;
    public float Width => width;
    public float Height => height;
}
