namespace Widgets.Core;

/// <summary>
/// Holds child widgets; placing them is left to subclasses or the caller.
/// </summary>
public class ContainerWidget : AWidget
{
    public readonly BindableValue<ImmutableList<AWidget>> WidgetsValue = new(ImmutableList<AWidget>.Empty);

    /// <summary>
    /// Null sets an empty list; null items are left out.
    /// </summary>
    public ImmutableList<AWidget> Widgets
    {
        get => WidgetsValue.Value;
        set => WidgetsValue.Value = value == null ? ImmutableList<AWidget>.Empty : value.Where(it => it != null).ToImmutableList();
    }

    private ImmutableList<AWidget> _adopted = ImmutableList<AWidget>.Empty;

    public override IEnumerable<AWidget> InnerWidgets => Widgets;

    public ContainerWidget()
    {
        WidgetsValue.Changed += () =>
        {
            foreach (var old in _adopted.Except(Widgets))
                Release(old);
            var added = Widgets.Except(_adopted).ToList();
            _adopted = Widgets;
            foreach (var child in added)
                Adopt(child);
            NotifyChanged();
        };
    }

    /// <summary>
    /// The padding the vertical LayoutChild leaves around the children.
    /// </summary>
    protected virtual Thickness LayoutPadding => Thickness.Zero;

    /// <summary>
    /// Places the child down from top at its own or fixed height, across the width by its margins;
    /// returns the height it takes with its top and bottom margins.
    /// </summary>
    protected float LayoutChild(AWidget child, float top)
        => LayoutChildAt(child, top, LayoutFixed(child.Constraints, "height", "use_actual_height", child.Height));

    /// <summary>
    /// As LayoutChild, with the height of a child that has none fixed shared by proportion.
    /// </summary>
    protected float LayoutChild(AWidget child, float top, float pixelsPerPercent)
    {
        if (!LayoutParamsUtils.TryGetHeightProportional(child.Constraints, out var proportion))
            proportion = 1f;
        return LayoutChildAt(child, top, LayoutFixed(child.Constraints, "height", "use_actual_height", child.Height) ?? proportion * pixelsPerPercent);
    }

    private float LayoutChildAt(AWidget child, float top, float? fixedHeight)
    {
        var padding = LayoutPadding;
        var constraints = child.Constraints;
        LayoutParamsUtils.TryGetTop(constraints, out var marginTop);
        LayoutParamsUtils.TryGetBottom(constraints, out var marginBottom);
        var height = fixedHeight ?? child.Height;
        var available = Width - padding.Horizontal;
        var fixedWidth = LayoutFixed(constraints, "width", "use_actual_width", child.Width);
        LayoutParamsUtils.TryGetLeft(constraints, out var left);
        float width;
        if (fixedWidth is { } w)
        {
            width = w;
            if (!LayoutParamsUtils.TryGetLeft(constraints, out left))
                left = LayoutParamsUtils.TryGetRight(constraints, out var right) ? available - right - w : (available - w) / 2;
        }
        else
        {
            LayoutParamsUtils.TryGetRight(constraints, out var right);
            width = available - left - right;
        }

        child.Size = (width, height);
        child.Position = (padding.Left + left, top + marginTop);
        return marginTop + child.Height + marginBottom;
    }

    /// <summary>
    /// The child's fixed size on one axis: its own size when the flag is set, else the constraint.
    /// </summary>
    protected static float? LayoutFixed(LayoutConstraints constraints, string key, string flagKey, float actual)
    {
        if (constraints.TryGetFloatValue(flagKey, out var flag) && flag > 0.5f)
            return actual;
        return constraints.TryGetFloatValue(key, out var value) ? value : null;
    }
}
