/*
 * Builds a theme of per-type styles, some keyed by StyleId, and checks which widgets under a
 * RootWidget take them.
 */
using Widgets.Core;
using Widgets.Ext;
using Xunit;

namespace CalroVio.Tests.Widgets;

public class ThemeTests
{
    private static Theme MakeTheme()
    {
        var theme = new Theme();
        theme.Add(new Style<TextWidget> { { w => w.TextSizeValue, 10f } });
        theme.Add(new Style<TextWidget>("bold") { { w => w.TextSizeValue, 20f } });
        theme.Add(new Style<ButtonWidget>("Primary") { { w => w.BorderRadiusValue, 6.0 } });
        return theme;
    }

    [Fact]
    public void ThemeStylesByStyleIdButNotPastAWidgetThatKeepsItsChildren()
    {
        var plain = new TextWidget { Text = "a" };
        var bold = new TextWidget { Text = "b", StyleId = "bold" };
        var manual = new TextWidget { Text = "c", TextSize = 33 };
        var button = new ButtonWidget { Text = "Sell", StyleId = "Primary", TextSize = 14 };
        var root = new RootWidget { Theme = MakeTheme(), Content = new OverflowWidget { Widgets = (plain, bold, manual, button) } };

        // The unkeyed style gives 10, "bold" gives 20, and an explicitly set 33 stays.
        Assert.Equal((10f, 20f, 33f), (plain.TextSize, bold.TextSize, manual.TextSize));
        Assert.Equal(6.0, button.BorderRadius);
        // The button takes the Primary radius but keeps its own TextSize of 14.
        Assert.Equal(14f, button.TextSize);

        // Changing StyleId restyles at once, and a widget added later gets the unkeyed default.
        plain.StyleId = "bold";
        Assert.Equal(20f, plain.TextSize);

        var late = new TextWidget();
        ((OverflowWidget)root.Content!).Widgets = (plain, late);
        Assert.Equal(10f, late.TextSize);
    }
}
