/*
 * Stacks a list of widgets vertically with padding and spacing, but puts into the scrolled
 * container only those that overlap the current scroll window. SetRecycledWidgets stores the list,
 * sizes the container to the whole stack, and clamps the scroll offset. SyncVisibleWidgets then
 * places every widget and selects the visible ones. It reruns when the size, scroll offset,
 * Spacing or Padding changes.
 */
using System.Collections.Generic;
using System.Linq;
using Widgets.Core;

namespace Widgets.Ext;

/// <summary>
/// ListView аналог: виджеты из RecycledWidgets располагаются вертикально,
/// в контейнер попадают только видимые при текущей прокрутке.
/// </summary>
public class RecycledListWidget : ScrollWidget
{
    private readonly ContainerWidget _containerWidget;

    private ImmutableList<AWidget> _recycledWidgets;

    public ImmutableList<AWidget> RecycledWidgets
    {
        set => SetRecycledWidgets(value);
    }

    public BindableValue<float> SpacingValue;

    public float Spacing
    {
        get => SpacingValue.Value;
        set => SpacingValue.Value = value;
    }

    public BindableValue<Thickness> PaddingValue;

    public Thickness Padding
    {
        get => PaddingValue.Value;
        set => PaddingValue.Value = value;
    }

    public RecycledListWidget()
    {
        _recycledWidgets = ImmutableList<AWidget>.Empty;
        SpacingValue = new BindableValue<float>(0);
        PaddingValue = new BindableValue<Thickness>(0);
        Content = _containerWidget = new();
        SizeValue.Changed += SyncVisibleWidgets;
        ScrollYValue.Changed += SyncVisibleWidgets;

        SpacingValue.Changed += SyncVisibleWidgets;
        PaddingValue.Changed += SyncVisibleWidgets;
    }

    private void SetRecycledWidgets(ImmutableList<AWidget> value)
    {
        _recycledWidgets = value ?? ImmutableList<AWidget>.Empty;
        // The body height is the sum of the heights plus one Spacing between neighbours. For
        // example, heights 30 and 40 with spacing 5 give 75, and padding of 5 at top and bottom
        // makes the container 85.
        var bodyHeight = _recycledWidgets.Count == 0
            ? 0
            : _recycledWidgets
                .Select(it => it.Height + Spacing)
                .Sum() - Spacing;

        _containerWidget.Height = bodyHeight + Padding.Vertical;

        // Clamps the scroll offset between 0 and content height minus viewport height. For
        // example, offset 100, content 85 and viewport 50 give 35; content shorter than the
        // viewport pins the offset to 0.
        var scrollY = float.Max(0, float.Min(ScrollYValue.Value, _containerWidget.Height - Height));

        ScrollYValue.Value = scrollY;

        SyncVisibleWidgets();
    }

    private void SyncVisibleWidgets()
    {
        var buffer = new List<AWidget>();
        var scrollY = ScrollYValue.Value;
        var scrollYEnd = scrollY + Height;

        var padding = Padding;
        // The running vertical position, starting at the top padding.
        var top = padding.Top;
        // Every widget is positioned and stretched to the padded width, even when it is
        // off-screen, so the running top stays correct for the widgets after it.
        foreach (var item in _recycledWidgets)
        {
            item.X = padding.Left;
            item.Y = top;
            item.Width = Width - padding.Horizontal;
            top += item.Height + Spacing;

            // A widget counts as visible when it overlaps the range from scrollY to scrollY +
            // Height, with the edges included.
            if (scrollY <= item.Y + item.Height && item.Y <= scrollYEnd)
            {
                buffer.Add(item);
            }
        }

        _containerWidget.Widgets = buffer.ToImmutableList();
        var bodyHeight = _recycledWidgets.Count == 0
            ? 0
            : _recycledWidgets.Select(it => it.Height + Spacing).Sum() - Spacing;

        _containerWidget.Height = bodyHeight + Padding.Vertical;
    }
}
