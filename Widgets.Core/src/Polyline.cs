/*
 * Multi-point segment; the params array is stored itself, so later edits to a passed array show
 * here.
 */
using System.Collections.Generic;

namespace Widgets.Core;

public class Polyline : AShapeSegment
{
    public IReadOnlyList<( double X, double Y )> Points;

    public Polyline( params ( double X, double Y )[] points )
    {
        Points = points;
    }
}
