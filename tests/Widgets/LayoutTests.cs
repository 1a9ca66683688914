/*
 * Checks how overflow, stack and grid containers place and size children from their Constraints,
 * and how wrapping and scrolling feed back into layout. Frame builds a 200 × 100 overflow with
 * padding 10 across and 5 down, leaving a 180 × 90 area from (10, 5). Changing a constraint, size
 * or text relays out at once.
 */
using System.Linq;
using Widgets.Core;
using Widgets.Ext;
using Xunit;

namespace CalroVio.Tests.Widgets;

public class LayoutTests
{
    private static OverflowWidget Frame(params AWidget[] children)
        => new() { Size = (200, 100), Padding = (10, 5), Widgets = children };

    [Fact]
    public void OverflowPlacesFixedChildByLeftThenRightElseCentre()
    {
        // byLeft sets both Left and Right; Left wins, giving (13, 6).
        var byLeft = new CanvasWidget { Constraints = { Width = 40, Height = 20, Left = 3, Right = 50, Top = 1 } };
        var byRight = new CanvasWidget { Constraints = { Width = 40, Height = 20, Right = 10, Bottom = 5 } };
        var centred = new CanvasWidget { Constraints = { Size = (40, 20) } };
        Frame(byLeft, byRight, centred);

        Assert.Equal((10 + 3f, 5 + 1f), (byLeft.X, byLeft.Y));
        Assert.Equal((40f, 20f), (byLeft.Width, byLeft.Height));
        // byRight: 10 + 180 − 10 − 40 = 140 and 5 + 90 − 5 − 20 = 70. centred takes half the free
        // space: (180 − 40) / 2 = 70 and (90 − 20) / 2 = 35.
        Assert.Equal((10 + 180 - 10 - 40f, 5 + 90 - 5 - 20f), (byRight.X, byRight.Y));
        Assert.Equal((10 + 70f, 5 + 35f), (centred.X, centred.Y));
    }

    [Fact]
    public void OverflowStretchesChildBetweenMarginsAndKeepsActualSizeWhenAsked()
    {
        var fill = new CanvasWidget { Constraints = { LeftRight = 20, Top = 10 } };
        var actual = new CanvasWidget { Size = (30, 12), Constraints = { UseActualWidth = true, UseActualHeight = true, Left = 0, Top = 0 } };
        var frame = Frame(fill, actual);

        // LeftRight = 20 leaves 180 − 40 = 140 wide. With no Bottom the child runs to the area's
        // bottom, 90 − 10 = 80 high, while actual keeps 30 × 12.
        Assert.Equal((30f, 15f, 140f, 80f), (fill.X, fill.Y, fill.Width, fill.Height));
        Assert.Equal((30f, 12f), (actual.Width, actual.Height));

        fill.Constraints.Bottom = 30;
        // Bottom = 30 shrinks it to 90 − 10 − 30 = 50.
        Assert.Equal(50f, fill.Height);

        frame.Size = (100, 100);
        Assert.Equal(40f, fill.Width);
    }

    [Fact]
    public void VerticalStackPlacesByOrderWithMarginsAndSpacingAndTakesTheirHeight()
    {
        var first = new CanvasWidget { Constraints = { Height = 10, Order = 2 } };
        var second = new CanvasWidget { Constraints = { Height = 20, Top = 4, Bottom = 6, Order = 1 } };
        var stack = new VerticalStackWidget { Width = 100, Spacing = 2, Padding = (8, 3), Widgets = (first, second) };

        // Order = 1 places second first, at 3 + 4, with width 100 − 2 × 8 = 84. first follows at
        // 35, and the stack height is 48. InnerWidgets still keeps the given order.
        Assert.Equal((8f, 3 + 4f, 84f), (second.X, second.Y, second.Width));
        Assert.Equal(3 + 4 + 20 + 6 + 2f, first.Y);
        Assert.Equal(3 + 30 + 2 + 10 + 3f, stack.Height);
        Assert.Equal(new AWidget[] { first, second }, stack.InnerWidgets);
    }

    [Fact]
    public void HorizontalStackTakesTheWidthOfItsChildren()
    {
        var a = new CanvasWidget { Constraints = { Width = 30 } };
        var b = new CanvasWidget { Size = (20, 0), Constraints = { Left = 5, Right = 7, TopBottom = 2 } };
        var stack = new HorizontalStackWidget { Height = 40, Spacing = 4, Padding = 1, Widgets = (a, b) };

        // b starts after a, the spacing and its left margin at 40. Its height is 40 − 2 − 2 − 2 =
        // 34, and the stack's width reaches 68.
        Assert.Equal((1f, 30f), (a.X, a.Width));
        Assert.Equal((1 + 30 + 4 + 5f, 3f, 34f), (b.X, b.Y, b.Height));
        Assert.Equal(1 + 30 + 4 + 5 + 20 + 7 + 1f, stack.Width);
    }

    [Fact]
    public void GridsShareLeftoverSpaceByProportionAfterFixedSizes()
    {
        var fixedOne = new CanvasWidget { Constraints = { Width = 70 } };
        var share = new CanvasWidget();
        var grid = new HorizontalGridWidget { Size = (300, 50), Padding = (10, 0), Spacing = 10, Widgets = (fixedOne, share) };

        // Padding and spacing take 30 of 300 and the fixed child 70, leaving share 200, starting
        // at 10 + 70 + 10 = 90.
        Assert.Equal((10f, 70f), (fixedOne.X, fixedOne.Width));
        Assert.Equal((90f, 200f, 50f), (share.X, share.Width, share.Height));

        var top = new CanvasWidget { Constraints = { Height = 20, Bottom = 10 } };
        var rest = new CanvasWidget();
        var column = new VerticalGridWidget { Size = (50, 130), Widgets = (top, rest) };
        // top uses 20 plus its 10 bottom margin, so rest starts at 30 and takes the other 100.
        Assert.Equal((30f, 100f, 50f), (rest.Y, rest.Height, rest.Width));
        Assert.Equal(130f, column.Height);
    }

    /// <summary>
    /// Each character is half the size wide; each line is the size high.
    /// </summary>
    private class HalfWidthFont : IFont
    {
        /// <summary>
        /// Width is the longest line's length times half the size and height is the line count
        /// times the size. A null text measures as one empty line.
        /// </summary>
        public (float Width, float Height) MeasureText(string text, float size)
        {
            var lines = (text ?? "").Split('\n');
            return (lines.Max(it => it.Length) * size / 2, lines.Length * size);
        }
    }

    [Fact]
    public void WrappedTextGrowsItsStackWhenTextChanges()
    {
        var text = new TextWidget { Font = new HalfWidthFont(), TextSize = 10, Text = "one two" }.AutoWrap();
        var stack = new VerticalStackWidget { Width = 50, Widgets = text };

        Assert.Equal(10f, stack.Height);

        text.Text = "one two three four";
        // At 5 per character a 50-wide line holds 10 characters. "one two three" would need 13, so
        // the text breaks into three lines, 30 high, and the stack grows.
        Assert.Equal("one two\nthree\nfour", text.Text);
        Assert.Equal(30f, stack.Height);
    }

    [Fact]
    public void ScrollMovesContentWithinItsHeight()
    {
        var content = new VerticalStackWidget { Widgets = new CanvasWidget { Constraints = { Height = 500 } } };
        var scroll = new ScrollWidget { Size = (100, 200), Content = content };
        var root = new RootWidget { Size = (100, 200), Content = scroll };

        Assert.Equal(100f, content.Width);
        root.OnEvent(new FingerDownEvent(50, 150, 0));
        root.OnEvent(new FingerMoveEvent(50, 100, 0));
        root.OnEvent(new FingerMoveEvent(50, 50, 0));
        root.OnEvent(new FingerUpEvent(50, 50, 0));

        Assert.Equal(100f, scroll.ScrollYValue.Value);
        Assert.Equal(-100f, content.Y);

        scroll.ScrollBy(1000);
        // Scrolling is clamped at content height minus viewport, 500 − 200 = 300.
        Assert.Equal(300f, scroll.ScrollYValue.Value);
    }
}
