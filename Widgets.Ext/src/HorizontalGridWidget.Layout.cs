using Widgets.Core;

namespace Widgets.Ext;

public partial class HorizontalGridWidget
{
    /// <summary>
    /// Places the child right of left at its fixed width or its share by proportion; returns the
    /// width it takes with its left and right margins.
    /// </summary>
    private float LayoutChild(AWidget child, float left, float pixelsPerPercent)
    {
        var (margin, width) = CalculateSize(OverflowWidget.GetterForWidth(child),
            (out float value) => LayoutParamsUtils.TryGetWidthProportional(child.Constraints, out value),
            pixelsPerPercent,
            (out float value) => LayoutParamsUtils.TryGetLeft(child.Constraints, out value));
        var (top, height) = OverflowWidget.CalculateVerticalSize(Height - Padding.Vertical, child);
        LayoutParamsUtils.TryGetRight(child.Constraints, out var right);
        child.Size = (width, height);
        child.Position = (left + margin, Padding.Top + top);
        return margin + width + right;
    }
}
