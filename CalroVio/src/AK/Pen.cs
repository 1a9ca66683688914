/*
 * A pen's colour and width, and a solid brush, read by Graphics.DrawRoundedRectangle.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace AK;

public class Pen(Color color, float width)
{
    public Color Color => color;
    public float Width { get; set; } = width;
}

public class SolidBrush(Color color) : SolidColorBrush(color)
{
}
