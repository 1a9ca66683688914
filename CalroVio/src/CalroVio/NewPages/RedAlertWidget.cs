using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

/// <summary>
/// Displays an error message in red on a rounded red-tinted background. It starts hidden. When
/// hidden it collapses to zero height so it takes no space in the layout.
/// </summary>
internal class RedAlertWidget : OverflowWidget
{
    readonly TextWidget _text;

    public RedAlertWidget()
    {
        var border = new BorderWidget
        {
            Constraints =
            {
                Top = 0,
                Bottom = 8
            },
            FillColor = ImageRepository.ColorRed30,
            Radius = 6
        };

        _text = new TextWidget
        {
            Constraints =
            {
                UseActualHeight = true,
                UseActualWidth = true,
                Top = 4
            },
            Multiline = true,
            TextColor = ImageRepository.ColorRed,
            FontSize = 12,
        };
        _text.AutoHug();

        Widgets = new AWidget[]
        {
            border,
            _text
        }.ToImmutableList();

        Visible = false;
        Constraints.LeftRight = 15;
        Constraints.UseActualHeight = true;

        // Height is recomputed whenever the text resizes or visibility changes, so a new message
        // or Show/Hide updates the layout.
        _text.SizeValue.Subscribe(CollapseInvisible);
        VisibleValue.Subscribe(CollapseInvisible);
    }

    /// <summary>
    /// Adds the text's top offset (4), 4 more, and the border's bottom margin (8). For example,
    /// text 30 high gives a height of 46. Hidden gives 0.
    /// </summary>
    void CollapseInvisible() => Height = Visible ? _text.Height + 4 + 4 + 8 : 0;

    public void Show(string text)
    {
        _text.Text = text;
        Visible = true;
    }

    public void Hide() => Visible = false;
}
