/*
 * Arc path segment that ends at Point with the given Radius; two flags pick the side and whether
 * the large sweep is used.
 */
namespace Widgets.Core;

public class Arc : AShapeSegment
{
    public readonly ( double X, double Y ) Point;

    public readonly double Radius;

    public readonly bool IsRightSide;

    public readonly bool IsLargeArc;

    public Arc( double x, double y, double radius, bool isRightSide, bool isLargeArc )
    {
        Point = (x, y);
        Radius = radius;
        IsRightSide = isRightSide;
        IsLargeArc = isLargeArc;
    }

    /// <summary>
    /// Shorthand constructor that leaves both IsRightSide and IsLargeArc false.
    /// </summary>
    public Arc( double x, double y, double radius ) :
        this( x, y, radius, false, false )
    {
    }
}
