/*
 * Textured mesh unit: Points is a growing list in which each vertex pairs a position with texture
 * coordinates into Image.
 */
using System.Collections.Generic;

namespace Widgets.Core;

public class MeshUnit : AVisualUnit
{
    public readonly List<MeshUnitPoint> Points = new();

    public IImage Image;

    public void AddPoint( float x, float y, float tx, float ty )
    {
        Points.Add( new MeshUnitPoint( x, y, tx, ty ) );
    }

    /// <summary>
    /// Narrows each double to float, so any precision beyond float is lost.
    /// </summary>
    public void AddPoint( double x, double y, double tx, double ty )
    {
        Points.Add( new MeshUnitPoint( (float)x, (float)y, (float)tx, (float)ty ) );
    }
}

/// <summary>
/// Immutable mesh vertex that holds position X, Y and texture coordinates TX, TY.
/// </summary>
public class MeshUnitPoint
{
    public readonly float X;

    public readonly float Y;

    public readonly float TX;

    public readonly float TY;

    public MeshUnitPoint( float x, float y, float tx, float ty )
    {
        X = x;
        Y = y;
        TX = tx;
        TY = ty;
    }
}
