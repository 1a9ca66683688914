/*
 * Turns visual units into Canvas calls, in list order, so later units cover earlier ones. Draw
 * sends each unit by type to a helper and skips any other kind. A shape becomes one Path, with
 * each SVG-style arc converted from its end points to the centre and angles that Path.ArcTo takes,
 * then filled and stroked with fresh paints. Text is placed line by line from its measured block,
 * images are rotated about their centres, and meshes are drawn as textured triangles.
 */
using Android.Graphics;
using Widgets.Core;
using Path = Android.Graphics.Path;

namespace Widgets.Droid;

/// <summary>
/// Draws visual units on a Canvas, in the widget's own coordinates.
/// </summary>
internal static class VisualDrawer
{
    public static void Draw(Canvas canvas, IEnumerable<AVisualUnit> units)
    {
        foreach (var unit in units)
        {
            switch (unit)
            {
                case ShapeUnit shape:
                    DrawShape(canvas, shape);
                    break;
                case TextUnit text:
                    DrawText(canvas, text);
                    break;
                // An image unit whose image is not an AndroidImage matches no case and draws
                // nothing; the same holds for meshes.
                case ImageUnit { Image: AndroidImage image } picture:
                    DrawImage(canvas, image.Bitmap, picture);
                    break;
                case MeshUnit { Image: AndroidImage image } mesh:
                    DrawMesh(canvas, image.Bitmap, mesh);
                    break;
            }
        }
    }

    private static Color ToColor(RgbaColor color) => new(color.R, color.G, color.B, color.A);

    private static void DrawShape(Canvas canvas, ShapeUnit shape)
    {
        var path = new Path();
        // (x, y) tracks the current point, which AddArc needs as its start, so every segment case
        // keeps it up to date.
        var (x, y) = shape.StartPoint;
        path.MoveTo((float)x, (float)y);
        foreach (var segment in shape.Segments)
        {
            switch (segment)
            {
                case Line line:
                    (x, y) = line.Point;
                    path.LineTo((float)x, (float)y);
                    break;
                case Polyline polyline:
                    foreach (var point in polyline.Points)
                    {
                        (x, y) = point;
                        path.LineTo((float)x, (float)y);
                    }
                    break;
                case Arc arc:
                    AddArc(path, (x, y), arc);
                    (x, y) = arc.Point;
                    break;
                // A StartPoint segment carries no point of its own: it begins a new contour at the
                // current point.
                case StartPoint:
                    path.MoveTo((float)x, (float)y);
                    break;
            }
        }
        if (shape.IsClosed)
            path.Close();

        if (shape.FillColor.A > 0)
        {
            var fill = new Paint(PaintFlags.AntiAlias) { Color = ToColor(shape.FillColor) };
            fill.SetStyle(Paint.Style.Fill);
            canvas.DrawPath(path, fill);
        }
        // Zero thickness is skipped, since a Paint with stroke width 0 draws a hairline rather
        // than nothing.
        if (shape.StrokeThickness > 0 && shape.StrokeColor.A > 0)
        {
            var stroke = new Paint(PaintFlags.AntiAlias) { Color = ToColor(shape.StrokeColor), StrokeWidth = (float)shape.StrokeThickness };
            stroke.SetStyle(Paint.Style.Stroke);
            canvas.DrawPath(path, stroke);
        }
    }

    /// <summary>
    /// An SVG-like arc from the current point to the arc's point: the circle of the radius (grown
    /// to half the distance when too small) whose small, or large, arc runs clockwise on the
    /// y-down screen unless IsRightSide.
    /// </summary>
    private static void AddArc(Path path, (double X, double Y) from, Arc arc)
    {
        // Example: from (0, 0) to (2, 0) with radius 1 and neither flag set gives distance 2, h 0,
        // side 1, centre (1, 0), start 180° and end 0°. The sweep of −180° is turned into 180°
        // clockwise, which on the y-down screen runs over the top.
        var (toX, toY) = arc.Point;
        var (dx, dy) = (toX - from.X, toY - from.Y);
        var distance = Math.Sqrt(dx * dx + dy * dy);
        if (distance < 1e-9)
            return;
        // A radius below half the chord can't reach the end point: radius 0.5 over distance 2
        // becomes 1, a half circle.
        var radius = Math.Max(arc.Radius, distance / 2);
        var clockwise = !arc.IsRightSide;
        // h is the distance from the chord's midpoint to the centre; Max keeps rounding from
        // giving the root of a negative.
        var h = Math.Sqrt(Math.Max(0, radius * radius - distance * distance / 4));
        var side = arc.IsLargeArc == clockwise ? -1 : 1;
        var (cx, cy) = ((from.X + toX) / 2 - side * h * dy / distance, (from.Y + toY) / 2 + side * h * dx / distance);
        var start = Math.Atan2(from.Y - cy, from.X - cx) * 180 / Math.PI;
        var sweep = Math.Atan2(toY - cy, toX - cx) * 180 / Math.PI - start;
        if (clockwise && sweep < 0)
            sweep += 360;
        if (!clockwise && sweep > 0)
            sweep -= 360;
        // Angles are in degrees, as ArcTo wants. With forceMoveTo false, a line joins the arc to
        // the current point if they differ slightly.
        path.ArcTo(new RectF((float)(cx - radius), (float)(cy - radius), (float)(cx + radius), (float)(cy + radius)), (float)start, (float)sweep, false);
    }

    /// <summary>
    /// Origin is the share of the text's size that lies before Position: (0.5, 0.5) centres it.
    /// </summary>
    private static void DrawText(Canvas canvas, TextUnit text)
    {
        if (string.IsNullOrEmpty(text.Text))
            return;
        var font = text.Font as AndroidFont ?? AndroidFont.Default;
        var paint = font.Paint(text.TextSize);
        paint.Color = ToColor(text.Color);
        // Example: a 100 by 40 block at (200, 100) with Origin (0.5, 0.5) starts at left 150, top
        // 80.
        var (width, height) = font.MeasureText(text.Text, text.TextSize);
        var left = text.Position.X - text.Origin.X * width;
        var top = text.Position.Y - text.Origin.Y * height;
        // Android's Ascent is negative; negated, it is the drop from a line's top to the baseline
        // that DrawText expects.
        var ascent = -paint.GetFontMetrics().Ascent;
        foreach (var line in text.Text.Split('\n'))
        {
            canvas.DrawText(line, left, top + ascent, paint);
            top += paint.FontSpacing;
        }
    }

    private static void DrawImage(Canvas canvas, Bitmap bitmap, ImageUnit image)
    {
        canvas.Save();
        if (image.Angle != 0)
            canvas.Rotate((float)image.Angle, (float)(image.X + image.Width / 2), (float)(image.Y + image.Height / 2));
        canvas.DrawBitmap(bitmap, null, new RectF((float)image.X, (float)image.Y, (float)(image.X + image.Width), (float)(image.Y + image.Height)), new Paint(PaintFlags.AntiAlias));
        canvas.Restore();
    }

    /// <summary>
    /// Triangles of three points each, textured from the image by TX, TY as shares of its size.
    /// </summary>
    private static void DrawMesh(Canvas canvas, Bitmap bitmap, MeshUnit mesh)
    {
        // Points past the last whole triangle are dropped: 7 points draw 6.
        var count = mesh.Points.Count / 3 * 3;
        var verts = mesh.Points.Take(count).SelectMany(it => new[] { it.X, it.Y }).ToArray();
        var texs = mesh.Points.Take(count).SelectMany(it => new[] { it.TX * bitmap.Width, it.TY * bitmap.Height }).ToArray();
        var paint = new Paint(PaintFlags.AntiAlias);
        paint.SetShader(new BitmapShader(bitmap, Shader.TileMode.Clamp, Shader.TileMode.Clamp));
        // The vertex count is the number of floats, two per point, as drawVertices counts it.
        canvas.DrawVertices(Canvas.VertexMode.Triangles, verts.Length, verts, 0, texs, 0, null, 0, null, 0, 0, paint);
    }
}
