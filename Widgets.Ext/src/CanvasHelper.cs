/*
 * Collects drawable units for a canvas of a given size. Create wraps a drawing callback into a
 * width/height factory: each call builds a CanvasHelper, lets the callback add shapes through the
 * drawing methods, and returns the Elements list. CircleUnit builds a circle as four arcs starting
 * from its topmost point.
 */
using Widgets.Core;

namespace Widgets.Ext;

public class CanvasHelper
{
    public readonly float Width;
    public readonly float Height;
    public readonly (float X, float Y) Center;

    /// <summary>
    /// Each call of the returned function starts from a new, empty helper, so elements never carry
    /// over from one size to the next.
    /// </summary>
    public static Func<double, double, IEnumerable<AVisualUnit>> Create(Action<CanvasHelper> action)
    {
        return (w, h) =>
        {
            var canvasHelper = new CanvasHelper(w, h);
            action(canvasHelper);
            return canvasHelper.Elements;
        };
    }

    public readonly List<AVisualUnit> Elements = new();

    public CanvasHelper(double width, double height)
    {
        Width = (float)width;
        Height = (float)height;
        Center = (Width / 2, Height / 2);
    }

    public void Clear()
    {
        Elements.Clear();
    }

    public void Rectangle(float stroke, RgbaColor strokeColor)
    {
        // Insets the outline by half the stroke so the whole stroke stays inside the canvas; with
        // stroke 4 and width 100, the vertical edges run at x 2 and 98.
        var offset = stroke / 2;
        var right = Width - offset;
        var bottom = Height - offset;
        Elements.Add(new ShapeUnit(
            startPoint: (offset, offset),
            isClosed: true,
            strokeThickness: stroke,
            strokeColor: strokeColor,
            new Polyline((right, offset), (right, bottom), (offset, bottom))
        ));
    }

    public void Line(int stroke, RgbaColor strokeColor, (float X, float Y) p1, (float X, float Y) p2)
    {
        Elements.Add(new ShapeUnit(startPoint: p1, isClosed: false, strokeThickness: stroke, strokeColor: strokeColor, new Line(p2)));
    }

    public void Line(int stroke, RgbaColor strokeColor, (float X, float Y) p0, params (float X, float Y)[] pp)
    {
        // The points after p0 become the polyline's vertices, widened from float to double.
        Elements.Add(new ShapeUnit(startPoint: p0, isClosed: false, strokeThickness: stroke, strokeColor: strokeColor, new Polyline(pp.Select(it => ((double)it.X, (double)it.Y)).ToArray())));
    }

    public void Circle((float X, float Y) center, float radius, RgbaColor fillColor)
    {
        Elements.Add(new CircleUnit(center, radius, fillColor));
    }
}

public class CircleUnit : ShapeUnit
{
    public CircleUnit((double Cx, double Cy) c, double r, RgbaColor fillColor) : this(c.Cx, c.Cy, r, fillColor)
    {
    }

    /// <summary>
    /// The arcs go right, bottom, left, then back to the top: for center (10,10) and radius 5, the
    /// path starts at (10,5) and passes (15,10), (10,15) and (5,10) before returning to (10,5).
    /// </summary>
    public CircleUnit(double cx, double cy, double r, RgbaColor fillColor)
        // Position is a start of the shape so set top
        : base(startPoint: (cx, cy - r), fillColor, new Arc(cx + r, cy, r), new Arc(cx, cy + r, r), new Arc(cx - r, cy, r), new Arc(cx, cy - r, r))
    {
    }

    public CircleUnit(double cx, double cy, double r, double strokeThickness, RgbaColor strokeColor)
        // Position is a start of the shape so set top
        : base(startPoint: (cx, cy - r), strokeThickness, strokeColor, new Arc(cx + r, cy, r), new Arc(cx, cy + r, r), new Arc(cx - r, cy, r), new Arc(cx, cy - r, r))
    {
    }
}
