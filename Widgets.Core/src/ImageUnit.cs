/*
 * Drawable unit that places Image at X, Y with Width, Height and rotation Angle.
 */
namespace Widgets.Core;

public class ImageUnit : AVisualUnit
{
    public IImage Image;

    public double X;

    public double Y;

    public double Width;

    public double Height;

    public double Angle;
}
