/*
 * Immutable path shape: a start point followed by segments, with optional fill and stroke. Four
 * constructors cover fill plus stroke, fill only, stroke only, and stroke with explicit closing;
 * any field a constructor does not set keeps its default value.
 */
using System.Collections.Generic;

namespace Widgets.Core;

public class ShapeUnit : AVisualUnit
{
    public readonly ( double X, double Y ) StartPoint;

    public readonly IReadOnlyCollection<AShapeSegment> Segments;

    public readonly bool IsClosed;

    public readonly RgbaColor FillColor;

    public readonly double StrokeThickness;

    public readonly RgbaColor StrokeColor;

    public ShapeUnit( ( double X, double Y ) startPoint, RgbaColor fillColor, bool isClosed, double strokeThickness, RgbaColor strokeColor, params AShapeSegment[] segments )
    {
        StartPoint = startPoint;
        IsClosed = isClosed;
        FillColor = fillColor;
        StrokeThickness = strokeThickness;
        StrokeColor = strokeColor;
        // Segments holds the params array itself, so edits to an array passed in directly appear
        // here.
        Segments = segments;
    }

    /// <summary>
    /// Fill only: IsClosed stays false, StrokeThickness stays 0 and StrokeColor stays default.
    /// </summary>
    public ShapeUnit( ( double X, double Y ) startPoint, RgbaColor fillColor, params AShapeSegment[] segments )
    {
        StartPoint = startPoint;
        FillColor = fillColor;
        Segments = segments;
    }

    /// <summary>
    /// Stroke only: FillColor stays default and IsClosed stays false, so the path is left open.
    /// </summary>
    public ShapeUnit( ( double X, double Y ) startPoint, double strokeThickness, RgbaColor strokeColor, params AShapeSegment[] segments )
    {
        StartPoint = startPoint;
        StrokeThickness = strokeThickness;
        StrokeColor = strokeColor;
        Segments = segments;
    }

    /// <summary>
    /// Stroke with a chosen IsClosed; FillColor stays default.
    /// </summary>
    public ShapeUnit( ( double X, double Y ) startPoint, bool isClosed, double strokeThickness, RgbaColor strokeColor, params AShapeSegment[] segments )
    {
        StartPoint = startPoint;
        IsClosed = isClosed;
        StrokeThickness = strokeThickness;
        StrokeColor = strokeColor;
        Segments = segments;
    }
}
