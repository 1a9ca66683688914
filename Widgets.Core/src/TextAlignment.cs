/*
 * Text alignment; Near, Left and Beginning alias Start, and Right aliases End.
 */
namespace Widgets.Core;

public enum TextAlignment
{
    Start,
    Center,
    End,
    Stretch,
    Near = Start,
    Left = Start,
    Beginning = Start,
    Right = End
}
