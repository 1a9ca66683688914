using Widgets.Core;

namespace Widgets.Ext;

public partial class HorizontalStackWidget
{
    /// <summary>
    /// Places the child right of left at its own or fixed width, down the height by its margins;
    /// returns the width it takes with its left and right margins.
    /// </summary>
    private float LayoutChild(AWidget child, float left)
    {
        var (margin, width) = CalculateSize(OverflowWidget.GetterForWidth(child),
            (out float value) => LayoutParamsUtils.TryGetLeft(child.Constraints, out value), child.Width);
        var (top, height) = OverflowWidget.CalculateVerticalSize(Height - Padding.Vertical, child);
        LayoutParamsUtils.TryGetRight(child.Constraints, out var right);
        child.Size = (width, height);
        child.Position = (left + margin, Padding.Top + top);
        return margin + child.Width + right;
    }
}
