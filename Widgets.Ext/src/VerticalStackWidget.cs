/*
 * Stacks children vertically in order, then resizes itself to fit them. Unlike the grid, it passes
 * no proportional rate to LayoutChild, and it writes its own Height from the final y position.
 */
using Widgets.Core;

namespace Widgets.Ext;

public class VerticalStackWidget : ContainerWidget
{
    private readonly LayouterByChildren _layouter;

    /// <summary>
    /// Value in pixels
    /// </summary>
    public float Spacing { get => SpacingValue.Value; set => SpacingValue.Value = value; }

    /// <summary>
    /// Value in pixels
    /// </summary>
    public Thickness Padding { get => PaddingValue.Value; set => PaddingValue.Value = value; }

    public readonly BindableValue<float> SpacingValue = new BindableValue<float>(0);
    public readonly BindableValue<Thickness> PaddingValue = new BindableValue<Thickness>(Thickness.Zero);

    public VerticalStackWidget()
    {
        // Changing Padding or Spacing reruns the layout.
        this._layouter = new LayouterByChildren(this, this.LayoutInternal);
        PaddingValue.Subscribe(_layouter.Layout);
        SpacingValue.Subscribe(_layouter.Layout);
    }

    public void Layout() => _layouter.Layout();

    protected override Thickness LayoutPadding => Padding;

    private void LayoutInternal()
    {
        var widgets = HorizontalGridWidget.Ordered(Widgets);

        var y = Padding.Top;

        foreach (var w in widgets)
        {
            y += LayoutChild(w, y);
            y += Spacing;
        }

        // height with padding is: Y after last + bottom padding
        var totalHeight = (widgets.Count > 0 ? y - Spacing : y) // -Spacing is to remove spacing after last child
            + Padding.Bottom;

        Height = totalHeight;

        if (Math.Abs(totalHeight - Height) > 0.1)
        {
            Height = totalHeight;
        }
    }
}
