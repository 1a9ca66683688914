/*
 * Works out a child's offset and size along one axis of the available length. It passes the shared
 * CalculateSize the child's width or height getter and the constraint lookups for that axis's two
 * margins.
 */
using Widgets.Core;

namespace Widgets.Ext;

public partial class OverflowWidget
{
    internal static (float Left, float Width) CalculateHorizontalSize(float available, AWidget child)
        => CalculateSize(available, GetterForWidth(child),
            (out float value) => LayoutParamsUtils.TryGetLeft(child.Constraints, out value),
            (out float value) => LayoutParamsUtils.TryGetRight(child.Constraints, out value));

    internal static (float Top, float Height) CalculateVerticalSize(float available, AWidget child)
        => CalculateSize(available, GetterForHeight(child),
            (out float value) => LayoutParamsUtils.TryGetTop(child.Constraints, out value),
            (out float value) => LayoutParamsUtils.TryGetBottom(child.Constraints, out value));
}
