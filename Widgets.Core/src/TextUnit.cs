/*
 * Drawable text at Position with Origin; defaults are color (0, 0, 0), size 10 and weight 400.
 */
namespace Widgets.Core;

public class TextUnit : AVisualUnit
{
    public string Text;
    public Vector2 Position;
    public Vector2 Origin;
    public IFont? Font;

    public RgbaColor Color = ( 0, 0, 0 );
    public int TextSize = 10;
    public int TextWeight = 400;
}
