/*
 * Alignment flags that combine bitwise, so placement bits Start, Center and End can pair with
 * sizing bits such as Minimize.
 */
namespace Widgets.Core;

public enum AlignmentType
{
    Default = 0,

    Start = 1 << 0,

    Center = 1 << 1,

    End = 1 << 2,

    Maximize = 1 << 4,

    Minimize = 1 << 5,

    Fixed = 1 << 6,

    MinimizeStart = Minimize | Start,

    MinimizeCenter = Minimize | Center,

    MinimizeEnd = Minimize | End
}
