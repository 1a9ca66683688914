/*
 * Draws a filled, stroked rectangle with optional rounded corners and a stack of faint shadow
 * copies, inside a padded area. Each of the four bindable values and the two plain properties
 * calls InvalidateVisual on change. OnVisual yields the shadow shapes first and the main shape
 * last, and BuildShape builds each of them.
 */
using Widgets.Core;

namespace Widgets.Ext;

public class BorderWidget : CanvasWidget
{
    public RgbaColor FillColor
    {
        get => FillColorValue.Value;
        set => FillColorValue.Value = value;
    }

    public RgbaColor StrokeColor
    {
        get => StrokeColorValue.Value;
        set => StrokeColorValue.Value = value;
    }

    public double StrokeThickness
    {
        get => StrokeThicknessValue.Value;
        set => StrokeThicknessValue.Value = value;
    }

    public double Radius
    {
        get => RadiusValue.Value;
        set => RadiusValue.Value = value;
    }

    public int Shadow
    {
        get => _shadow;
        set
        {
            _shadow = value;
            InvalidateVisual();
        }
    }

    public Thickness Padding
    {
        get => _padding;
        set
        {
            _padding = value;
            InvalidateVisual();
        }
    }

    private Thickness _padding = 0;
    private int _shadow;

    public readonly StyledBindableValue<RgbaColor> FillColorValue = new(default);
    public readonly StyledBindableValue<RgbaColor> StrokeColorValue = new(default);
    public readonly StyledBindableValue<double> StrokeThicknessValue = new(0);
    public readonly StyledBindableValue<double> RadiusValue = new(0);

    public BorderWidget()
    {
        FillColorValue.Subscribe(InvalidateVisual);
        StrokeColorValue.Subscribe(InvalidateVisual);
        StrokeThicknessValue.Subscribe(InvalidateVisual);
        RadiusValue.Subscribe(InvalidateVisual);
    }

    public override IEnumerable<AVisualUnit> OnVisual(double width, double height)
    {
        // The stroke is centred on the outline, so the rectangle is inset by half its thickness to
        // keep it inside the widget. For example, thickness 2, width 100 and no padding give x1 =
        // 1 and x2 = 99.
        var strokeOffset = StrokeThickness * 0.5;
        var x1 = strokeOffset + _padding.Left;
        var y1 = strokeOffset + _padding.Top;
        var x2 = width - strokeOffset - _padding.Right;
        var y2 = height - strokeOffset - _padding.Bottom;
        // Nothing is drawn when padding and stroke leave no room.
        if (x2 < x1 || y2 < y1)
            yield break;

        for (var i = 0; i < _shadow; i++)
        {
            // Shadow copy i is shifted i down and widened by i/2 on each side. It is filled with
            // low-alpha black and has no stroke.
            var shadow = BuildShape(x1 - i * 0.5, y1 + i, x2 + i * 0.5, y2 + i, (RgbaColor)((byte)0, (byte)0, (byte)0, (byte)12), 0, (RgbaColor)0u);
            yield return shadow;
        }

        yield return BuildShape(x1, y1, x2, y2, FillColor, StrokeThickness, StrokeColor);
    }

    private ShapeUnit BuildShape(double x1, double y1, double x2, double y2, RgbaColor fillColor,
        double strokeThickness, RgbaColor strokeColor)
    {
        if (Radius > 0)
        {
            var width = x2 - x1;
            var height = y2 - y1;
            var radius = Radius;
            // The radius is capped at half the smaller side, so width 40, height 20 and Radius 15
            // give 10.
            if (radius > width / 2)
                radius = width / 2;
            if (radius > height / 2)
                radius = height / 2;

            // The path starts where the top edge meets the top-right corner and runs clockwise,
            // alternating corner arcs and edge lines, and ends at the top-left corner's end on the
            // top edge.
            return new ShapeUnit((x2 - radius, y1), fillColor, true, strokeThickness, strokeColor,
                new Arc(x2, y1 + radius, radius),
                new Line(x2, y2 - radius),
                new Arc(x2 - radius, y2, radius),
                new Line(x1 + radius, y2),
                new Arc(x1, y2 - radius, radius),
                new Line(x1, y1 + radius),
                new Arc(x1 + radius, y1, radius));
        }
        else
        {
            // With square corners, a polyline runs from the top-left start through the other three
            // corners.
            return new ShapeUnit((x1, y1), fillColor, true, strokeThickness, strokeColor,
                new Polyline([(x2, y1), (x2, y2), (x1, y2)])
            );
        }
    }
}
