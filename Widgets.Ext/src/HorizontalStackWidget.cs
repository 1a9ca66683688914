/*
 * Places children side by side at their own widths and then sizes itself to fit them.
 * LayoutInternal orders the children the same way HorizontalGridWidget does, and advances a cursor
 * by each LayoutChild result plus Spacing. It then writes the total into Width and into the width
 * constraint. Relayouts are driven by LayouterByChildren and by changes to Padding and Spacing.
 */
using Widgets.Core;

namespace Widgets.Ext;

public partial class HorizontalStackWidget : ContainerWidget
{
    private readonly LayouterByChildren _layouter;

    public float Spacing
    {
        get => SpacingValue.Value;
        set => SpacingValue.Value = value;
    }

    public Thickness Padding
    {
        get => PaddingValue.Value;
        set => PaddingValue.Value = value;
    }

    public readonly BindableValue<float> SpacingValue = new(0f);

    public readonly BindableValue<Thickness> PaddingValue = new(0f);

    public HorizontalStackWidget()
    {
        _layouter = new LayouterByChildren(this, LayoutInternal);
        PaddingValue.Subscribe(_layouter.Layout);
        SpacingValue.Subscribe(_layouter.Layout);
    }

    public void Layout() => _layouter.Layout();

    private void LayoutInternal()
    {
        // упорядочить дочерние элементы по выставленному атрибуту Order
        var widgets = HorizontalGridWidget.Ordered(Widgets);

        var left = Padding.Left;
        foreach (var child in widgets)
        {
            left += LayoutChild(child, left);
            left += Spacing;
        }

        // The last loop pass added one Spacing too many, so it is taken off before adding the
        // right padding; with no children none was added.
        var extendedWidth = left - (Widgets.Count > 0 ? Spacing : 0) + Padding.Right;

        // Example: padding 5 on both sides, spacing 4, and children advancing 10 and 20. The
        // cursor reaches 43; subtracting 4 and adding 5 gives 44.
        Width = extendedWidth;

        Constraints.WithWidth(extendedWidth);
        // Width is written again only if, after the constraint update, it ended up more than 0.1
        // away from the computed value.
        if (!Width.EqualsEpsilon(extendedWidth, 0.1f))
            Width = extendedWidth;
    }

    /// <summary>
    /// A fixed width constraint wins over defaultWidth. The left margin is whatever tryGetLeft
    /// writes.
    /// </summary>
    internal static (float Left, float Width) CalculateSize(
        OverflowWidget.TryGetValueDelegate tryGetWidth,
        OverflowWidget.TryGetValueDelegate tryGetLeft,
        float defaultWidth)
    {
        if (!tryGetWidth(out var width))
            width = defaultWidth;

        tryGetLeft(out var left);
        return (left, width);
    }
}
