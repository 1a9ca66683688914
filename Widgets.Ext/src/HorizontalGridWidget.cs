/*
 * Lays out children in one row, where each child without a fixed width gets a share of the width
 * left over. LayoutInternal orders the children, then asks CalculatePixelsPerPercent how many
 * pixels one unit of proportion is worth. It then walks the row, advancing a left cursor by each
 * LayoutChild result plus Spacing. LayouterByChildren reruns this when the child list, a child's
 * size or constraints, or the container's size changes, and the constructor's subscriptions do the
 * same for Padding and Spacing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Widgets.Core;

namespace Widgets.Ext;

/// Виджет, процентный контейнер: одна строка.
/// PPP - pixels per percent(процент), соотношение пикселей на проценты, конкретный размер ребёнка вычисляется как: PPP * WidthProportional.
public partial class HorizontalGridWidget : ContainerWidget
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

    /// <summary>
    /// These are bound values; the constructor subscribes to them, so each change triggers a
    /// relayout.
    /// </summary>
    public readonly BindableValue<float> SpacingValue = new(0);
    public readonly BindableValue<Thickness> PaddingValue = new(0);

    public HorizontalGridWidget()
    {
        _layouter = new LayouterByChildren(this, LayoutInternal);
        PaddingValue.Subscribe(_layouter.Layout);
        SpacingValue.Subscribe(_layouter.Layout);
    }

    public void Layout() => _layouter.Layout();

    private void LayoutInternal()
    {
        // упорядочить дочерние элементы по выставленному атрибуту Order
        var widgets = Ordered(Widgets);

        var left = Padding.Left;
        var pixelsPerPercent = CalculatePixelsPerPercent(
            widgets, Spacing,
            Width, Padding.Horizontal,
            OverflowWidget.GetterForWidth,
            LayoutParamsUtils.TryGetWidthProportional,
            LayoutParamsUtils.TryGetLeft,
            LayoutParamsUtils.TryGetRight);

        // The cursor starts at Padding.Left. A Spacing is added after every child, including the
        // last, and the leftover value is not used afterwards.
        foreach (var child in widgets)
        {
            left += LayoutChild(child, left, pixelsPerPercent);
            left += Spacing;
        }
    }

    /// <summary>
    /// Reads one numeric constraint; the bool result says whether the value was present.
    /// </summary>
    internal delegate bool TryGetConstraintDelegate(LayoutConstraints constraints, out float value);

    /// <summary>
    /// A fixed width wins. Otherwise the width is the proportion, defaulting to 1, times
    /// pixelPerPercent. The left margin is whatever tryGetLeft writes, whether or not it finds a
    /// value.
    /// </summary>
    internal static (float Left, float Width) CalculateSize(
        OverflowWidget.TryGetValueDelegate tryGetWidth,
        OverflowWidget.TryGetValueDelegate tryGetWidthProportional,
        float pixelPerPercent,
        OverflowWidget.TryGetValueDelegate tryGetLeft)
    {
        if (!tryGetWidth(out var width))
        {
            if (!tryGetWidthProportional(out var proportion))
                proportion = 1f;
            width = proportion * pixelPerPercent;
        }

        tryGetLeft(out var left);
        return (left, width);
    }

    /// <summary>
    /// The padded parent width is reduced by the fixed-width children, every child's left and right
    /// margins, and the gaps between children. The rest is divided by the sum of proportions,
    /// counting 1 for a child without one. Example: width 300, padding 20, spacing 10, and three
    /// children with a fixed 60, proportion 2, and no constraint. Pixels = 20 + 60 = 80,
    /// proportions = 3, and available = 200, so the result is about 66.7. The proportional children
    /// then get 133.3 and 66.7.
    /// </summary>
    internal static float CalculatePixelsPerPercent(
        IReadOnlyList<AWidget> widgets,
        float spacing,
        float parentWidth, float parentPaddingHorizontal,
        Func<AWidget, OverflowWidget.TryGetValueDelegate> tryGetWidth,
        TryGetConstraintDelegate tryGetWidthProportional,
        TryGetConstraintDelegate tryGetLeft,
        TryGetConstraintDelegate tryGetRight)
    {
        var percentTotal = 0f;
        var pixelTotal = widgets.Count > 1 ? (widgets.Count - 1) * spacing : 0f;
        foreach (var child in widgets)
        {
            var constraints = child.Constraints;
            tryGetLeft(constraints, out var left);
            tryGetRight(constraints, out var right);
            pixelTotal += left + right;

            if (tryGetWidth(child)(out var width))
            {
                pixelTotal += width;
                continue;
            }

            if (!tryGetWidthProportional(constraints, out var proportion))
                proportion = 1f;
            percentTotal += proportion;
        }

        var availableWidth = parentWidth - parentPaddingHorizontal - pixelTotal;

        // When no room is left the result is 0, which gives every proportional child zero width.
        return availableWidth <= 0
            ? 0f
            : availableWidth / percentTotal;
    }

    /// <summary>
    /// The sort key is the child's Order constraint or, without one, its own index, and ties keep
    /// list order. For example, indexes 0, 1, 2 with Order 0 on the third give keys 0, 1, 0, so the
    /// result is first, third, second.
    /// </summary>
    internal static IReadOnlyList<AWidget> Ordered(IReadOnlyList<AWidget> widgets) => widgets
        .Select((item, index) => (Widget: item, Index: index, Order: item.Constraints.TryGetOrder(out var order) ? order : index))
        .OrderBy(it => it.Order)
        .ThenBy(it => it.Index)
        .Select(it => it.Widget)
        .ToList();
}
