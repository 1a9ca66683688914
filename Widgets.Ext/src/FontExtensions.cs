/*
 * Sizes a text widget to its measured text through both constraints and size. With no font, the
 * widget is left unchanged.
 */
using Widgets.Core;

namespace Widgets.Ext;

public static class FontExtensions
{
    public static TextWidget ResizeByText(this TextWidget self)
    {
        if (self.Font is { } font)
        {
            var size = font.MeasureText(self.Text, self.TextSize);
            self.Constraints.Size = size;
            self.Size = (Vector2)size;
        }

        return self;
    }
}
