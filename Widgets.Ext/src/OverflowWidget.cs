/*
 * Places each child independently inside the padded area and lets children extend outside it. For
 * each child, LayoutInternal computes horizontal and vertical placement from the child's
 * constraints, applies the size, and then sets the position offset by the padding. The static
 * CalculateSize holds the placement rules for one axis. The Getter helpers read a child's fixed
 * size either from a numeric constraint or from the child's current size.
 */
using System;
using Utils;
using Widgets.Core;

namespace Widgets.Ext;

/// Виджет, аналогичный FrameLayout в Android. Ребёнок может выходить за пределы этого контейнера.
public partial class OverflowWidget : ContainerWidget
{
    private readonly LayouterByChildren _layouter;

    public Thickness Padding
    {
        get => PaddingValue.Value;
        set => PaddingValue.Value = value;
    }

    public readonly BindableValue<Thickness> PaddingValue = new(0);

    public OverflowWidget()
    {
        _layouter = new LayouterByChildren(this, LayoutInternal);
        PaddingValue.Subscribe(_layouter.Layout);
    }

    public void Layout() => _layouter.Layout();

    private void LayoutInternal()
    {
        // в конструкторе может буть 0, и тогда деление на ноль летает
        if (Width < 0.01 || Height < 0.01)
            return;

        var padding = Padding;
        foreach (var child in Widgets)
        {
            var (left, width) = CalculateHorizontalSize(Width - padding.Horizontal, child);
            var (top, height) = CalculateVerticalSize(Height - padding.Vertical, child);

            // If the child ends up with a different size than it was given, both axes are computed
            // once more from its current state and applied again before positioning.
            child.Size = (width, height);
            if (child.Width.EqualsEpsilon(width, 0.00001f) == false
                || child.Height.EqualsEpsilon(height, 0.00001f) == false)
            {
                (left, width) = CalculateHorizontalSize(Width - padding.Horizontal, child);
                (top, height) = CalculateVerticalSize(Height - padding.Vertical, child);

                child.Size = (width, height);
            }
            child.Position = (padding.Left + left, padding.Top + top);
        }
    }

    internal delegate bool TryGetValueDelegate(out float value);


    /// <summary>
    /// With a fixed width, left wins, then right, and otherwise the child is centred. For example,
    /// with 100 available and width 30, a right of 10 gives margin 60, and neither gives 35.
    /// Without a width the child stretches between its margins: left 10 and right 20 give margin 10
    /// and extent 70.
    /// </summary>
    internal static (float Margin, float Extent) CalculateSize(
        float parentAvailableWidth,
        TryGetValueDelegate tryGetWidth,
        TryGetValueDelegate tryGetLeft,
        TryGetValueDelegate tryGetRight)
    {
        // Если width присутствует – выравнивание по left или right.
        // Если нет ни left, ни right – по центру.
        float left, width;
        if (tryGetWidth(out width))
        {
            if (tryGetLeft(out var givenLeft))
            {
                left = givenLeft;
            }
            else if (tryGetRight(out var right))
            {
                left = parentAvailableWidth - right - width;
            }
            else
            {
                left = (parentAvailableWidth - width) / 2;
            }
        }
        // ребёнок занимает всё свободное пространство
        else
        {
            tryGetLeft(out var leftValue);
            tryGetRight(out var rightValue);

            left = leftValue;
            width = parentAvailableWidth - leftValue - rightValue;
        }

        return (left, width);
    }

    internal static TryGetValueDelegate GetterForWidth(AWidget child) => Getter(child, w => w.Width, "use_actual_width", "width");

    internal static TryGetValueDelegate GetterForHeight(AWidget child) => Getter(child, w => w.Height, "use_actual_height", "height");

    /// <summary>
    /// A flag constraint above 0.5 makes the child's current size count as fixed. Otherwise the
    /// result comes from the numeric width or height constraint.
    /// </summary>
    private static TryGetValueDelegate Getter(AWidget child, Func<AWidget, float> getter, string flagKey, string valueKey) => (out float value) =>
    {
        if (child.Constraints.TryGetFloatValue(flagKey, out var flag) && flag > 0.5f)
        {
            value = getter.Invoke(child);
            return true;
        }

        return child.Constraints.TryGetFloatValue(valueKey, out value);
    };
}
