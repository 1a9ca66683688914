/*
 * Arranges children top to bottom inside the padding and shares height among proportionally sized
 * children. LayoutInternal gets a pixels-per-percent rate from HorizontalGridWidget and passes it
 * to each LayoutChild call, advancing y by the returned amount plus Spacing.
 */
using Widgets.Core;

namespace Widgets.Ext;

public class VerticalGridWidget : ContainerWidget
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

    public VerticalGridWidget()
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

        // The rate is computed on the vertical axis, using heights, proportional heights and
        // top/bottom values, against the height left after vertical padding.
        var hPerPercent = HorizontalGridWidget.CalculatePixelsPerPercent(widgets, Spacing, Height, Padding.Vertical,
            OverflowWidget.GetterForHeight,
            LayoutParamsUtils.TryGetHeightProportional,
            LayoutParamsUtils.TryGetTop,
            LayoutParamsUtils.TryGetBottom);

        foreach (var w in widgets)
        {
            y += LayoutChild(w, y, hPerPercent);
            y += Spacing;
        }
    }
}
