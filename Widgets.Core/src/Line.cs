/*
 * Straight path segment ending at Point; both constructors store the same tuple.
 */
namespace Widgets.Core;

public class Line : AShapeSegment
{
    public readonly ( double X, double Y ) Point;

    public Line( double x, double y )
    {
        Point = (x, y);
    }

    public Line( ( double X, double Y ) point )
    {
        Point = point;
    }
}
