/*
 * Wraps a DrawHelper so callers can draw in their own width-by-height coordinates, which are
 * scaled uniformly and shifted before reaching the wrapped helper. InnerCenter picks the largest
 * scale at which that space fits inside the helper, and centres it.
 */
using System;
using Widgets.Core;

namespace Widgets.Ext;

public class TransformedDrawHelper(
    DrawHelper dh,
    float shiftX,
    float shiftY,
    float scale,
    float width,
    float height
)
{
    private readonly DrawHelper _dh = dh;

    private readonly float _shiftX = shiftX;

    private readonly float _shiftY = shiftY;

    private readonly float _scale = scale;

    public readonly float Width = width;

    public readonly float Height = height;

    public static TransformedDrawHelper InnerCenter(DrawHelper dh, float width, float height)
    {
        // Example: a helper of 200x100 and a space of 100x100 give ratios 2 and 1, so the scale is
        // 1 and the shift is (50, 0).
        var scaleX = dh.Width / width;
        var scaleY = dh.Height / height;
        var scale = MathF.Min(scaleX, scaleY);
        var shiftX = (dh.Width - width * scale) / 2.0f;
        var shiftY = (dh.Height - height * scale) / 2.0f;
        return new TransformedDrawHelper(dh, shiftX, shiftY, scale, width, height);
    }

    private Vector2 TransformPoint(Vector2 vector)
    {
        return (
            vector.X * _scale + _shiftX,
            vector.Y * _scale + _shiftY);
    }

    /// <summary>
    /// Sizes are scaled but not shifted.
    /// </summary>
    private Vector2 TransformSize(Vector2 vector)
    {
        return (
            vector.X * _scale,
            vector.Y * _scale);
    }

    public void DrawImage(
        IImage img,
        float x,
        float y,
        float w,
        float h,
        float angle = 0)
    {
        // Only the position and size are transformed; angle is passed through unchanged.
        var (tx, ty) = TransformPoint((x, y));
        var (tw, th) = TransformSize((w, h));
        _dh.DrawImage(img, tx, ty, tw, th, angle);
    }

    /// <summary>
    /// Only the position and size are transformed; stroke is passed through unscaled.
    /// </summary>
    public void DrawRect(double x, double y, double w, double h, float stroke, RgbaColor color)
    {
        var (tx, ty) = TransformPoint((x, y));
        var (tw, th) = TransformSize((w, h));
        _dh.DrawRect(tx, ty, tw, th, stroke, color);
    }
}
