/*
 * Collects drawing commands as visual units: each Draw or Fill call appends one unit to the list
 * the constructor received, so Units exposes that same list and the caller who passed it in sees
 * it grow. Width and Height are only stored as floats so callers can size their drawing; no call
 * checks or clips coordinates against them. Outlines and filled polygons are built as ShapeUnit
 * objects from a start point plus segments, filled circles use CircleUnit, and text and images
 * each have their own unit type.
 */
using System.Collections.Generic;
using Widgets.Core;

namespace Widgets.Ext;

public class DrawHelper(
    double width,
    double height,
    List<AVisualUnit> units)
{
    public readonly float Width = (float)width;

    public readonly float Height = (float)height;

    /// <summary>
    /// This field holds a reference to the caller's list rather than a copy, so every append is
    /// visible through the list the creator passed in.
    /// </summary>
    private readonly List<AVisualUnit> _units = units;

    public IEnumerable<AVisualUnit> Units => _units;

    /// <summary>
    /// The float and double overloads build the same unit: the start point is (x1, y1) and a single
    /// Polyline segment runs to (x2, y2).
    /// </summary>
    public void DrawLine(float x1, float y1, float x2, float y2, float thickness, RgbaColor color)
    {
        _units.Add(new ShapeUnit(
            (x1, y1),
            thickness,
            color,
            new Polyline((x2, y2))
        ));
    }

    public void DrawLine(double x1, double y1, double x2, double y2, double thickness, RgbaColor color)
    {
        _units.Add(new ShapeUnit(
            (x1, y1),
            thickness,
            color,
            new Polyline((x2, y2))
        ));
    }

    public void FillCircle(float cx, float cy, float radius, RgbaColor color)
    {
        _units.Add(new CircleUnit(cx, cy, radius, color));
    }

    public void FillCircle(double cx, double cy, float radius, RgbaColor color)
    {
        _units.Add(new CircleUnit(cx, cy, radius, color));
    }

    public void DrawCircle(double cx, double cy, float radius, float stroke, RgbaColor color)
    {
        // Starts at the top point (cx, cy - radius) and chains four Arc segments. They are given
        // the right, bottom, left and top points of the circle in turn, so the outline ends where
        // it began.
        _units.Add(new ShapeUnit(
            (cx, cy - radius),
            stroke,
            color,
            new Arc(cx + radius, cy, radius),
            new Arc(cx, cy + radius, radius),
            new Arc(cx - radius, cy, radius),
            new Arc(cx, cy - radius, radius)
        ));
    }

    /// <summary>
    /// Here radius is half the side length. For example, cx=10, cy=10 and radius=5 give the corners
    /// (5,5), (15,5), (15,15) and (5,15).
    /// </summary>
    public void FillSquare(double cx, double cy, float radius, RgbaColor color)
    {
        _units.Add(new ShapeUnit(
            (cx - radius, cy - radius),
            color,
            new Line(cx + radius, cy - radius),
            new Line(cx + radius, cy + radius),
            new Line(cx - radius, cy + radius)
        ));
    }

    public void FillRect(double x, double y, double w, double h, RgbaColor color)
    {
        _units.Add(new ShapeUnit(
            (x, y),
            color,
            new Line(x + w, y),
            new Line(x + w, y + h),
            new Line(x, y + h)
        ));
    }

    /// <summary>
    /// Uses the same four corners as FillRect, but passes them through the ShapeUnit overload that
    /// also takes true and the stroke width.
    /// </summary>
    public void DrawRect(double x, double y, double w, double h, float stroke, RgbaColor color)
    {
        _units.Add(new ShapeUnit(
            (x, y),
            true,
            stroke,
            color,
            new Line(x + w, y),
            new Line(x + w, y + h),
            new Line(x, y + h)
        ));
    }

    public void DrawText(
        double x,
        double y,
        RgbaColor color,
        string text,
        int textSize)
    {
        _units.Add(new TextUnit
        {
            Position = (x, y),
            Color = color,
            Text = text,
            TextSize = textSize
        });
    }

    /// <summary>
    /// Works like the overload above but also sets Origin; the other overload leaves Origin at the
    /// TextUnit default.
    /// </summary>
    public void DrawText(
        double x,
        double y,
        RgbaColor color,
        string text,
        int textSize,
        Vector2 origin)
    {
        _units.Add(new TextUnit
        {
            Position = (x, y),
            Color = color,
            Text = text,
            TextSize = textSize,
            Origin = origin
        });
    }

    /// <summary>
    /// X, Y, Width and Height are passed to the unit unchanged, and angle defaults to 0.
    /// </summary>
    public void DrawImage(
        IImage img,
        float x,
        float y,
        float w,
        float h,
        float angle = 0)
    {
        _units.Add(new ImageUnit
        {
            X = x, Y = y,
            Width = w, Height = h,
            Image = img,
            Angle = angle
        });
    }
}
