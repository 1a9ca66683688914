/*
 * Shows a fixed-size popup card with a header and a scrollable list of selectable, multiline text
 * rows, drawn over the fog and white backing of PopupWidget3Base. The card's stack is created
 * before the base constructor runs and is then filled in the constructor body. SetItems rebuilds
 * the rows and records each row's text widget by name, so HighlightItem can recolor them later.
 * Picking a row calls SelectItemAction with its name and hides the popup.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class PopupChooseOneWithScrollWidget : PopupWidget3Base
{
    public string Header
    {
        get => _headerText.Text;
        set => _headerText.Text = value;
    }

    public Action<string> SelectItemAction;
    
    readonly TextWidget _headerText;
    readonly HorizontalGridWidget _headerHost;
    readonly VerticalStackWidget _verticalStack;
    readonly ScrollWidget _scroll;

    /// <summary>
    /// The out parameter hands the same stack to the base constructor, as its foreground, and to
    /// the derived constructor, which configures it after the base call.
    /// </summary>
    private static VerticalStackWidget CreateFG(out VerticalStackWidget stack)
    {
        stack = new VerticalStackWidget();
        return stack;
    }
    
    public PopupChooseOneWithScrollWidget(ImageRepository imageRepository) : base(CreateFG(out var frame))
    {
        _headerText = new TextWidget()
        {
            TextColor = 0x000000CCu,
            HorizontalTextAlignment = TextAlignment.Left,
            Font = imageRepository.SemiBold,
            FontSize = 18,
        };
        _headerHost = new HorizontalGridWidget()
        {
            Constraints = { Left = 5, Height = 30, Bottom = 10 },
            Widgets = (
                _headerText,
                new ButtonWidget()
                {
                    Constraints = { Size = (30, 30), },
                    Icon = imageRepository.GetImage("close_dialog_cross.png"),
                    ClickAction = OnClose
                }
            )
        };
        _verticalStack = new VerticalStackWidget();
        // The list scrolls inside a card of fixed height, under the header.
        _scroll = new ScrollWidget() { Content = _verticalStack, Constraints = { Height = 360 } };
        // The card is 300 by 420 and holds the 30-high header above the 360-high scroll area.
        frame.Padding = 10;
        frame.Constraints.Size = (300, 420);
        frame.Widgets = (_headerHost, _scroll);
        // Shown when asked for.
        Visible = false;
    }

    void OnClose()
    {
        // SelectItemAction is kept after closing, so it fires again on the next pick unless the
        // caller replaces it.
        Visible = false;
    }

    void OnSelectItem(string name)
    {
        SelectItemAction?.Invoke(name);
        OnClose();
    }
    
    public void SetItems(IReadOnlyList<string> value)
    {
        SetItems(value.Select(it => (it, false)).ToList());
    }

    /// <summary>
    /// Lookup from name to text widget for HighlightItem, rebuilt on each SetItems; with duplicate
    /// names only the last row for that name is kept here.
    /// </summary>
    private readonly Dictionary<string, TextWidget> _texts = new();
    
    public void SetItems(IReadOnlyList<(string name, bool selected)> value)
    {
        _texts.Clear();
        
        List<AWidget> widgets = [];
        // Dividers go only between rows: n items give n rows and n − 1 dividers, and this list has
        // no header.
        var needsDivider = false;
        foreach (var (name, selected) in value)
        {
            if (needsDivider)
            {
                widgets.Add(new BorderWidget()
                {
                    Constraints =
                    {
                        Height = 1,
                        LeftRight = 5,
                    },
                    FillColor = ImageRepository.ColorBlueSecondary
                });
            }
            needsDivider = true;
            // The button supplies the row's click action, and the text widget sits above it inside
            // the same 47-high row.
            var button = new ButtonWidget()
            {
                ClickAction = () => OnSelectItem(name),
            };
            var text = new TextWidget()
            {
                Text = name,
                TextColor = selected ? ImageRepository.ColorBlueMain : 0x000000CCu,
                Multiline = true,
                HorizontalTextAlignment = TextAlignment.Left,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 16,
                Constraints =
                {
                    UseActualHeight = true
                }
            };
            text.AutoWrap();
            var picked = new OverflowWidget()
            {
                Constraints =
                {
                    Height = 47,
                    Left = 5,
                },
                Widgets = (button, text),
            };
            _texts[name] = text;
            widgets.Add(picked);
        }

        _verticalStack.Widgets = widgets.ToImmutableList();
    }

    internal void HighlightItem(string text)
    {
        foreach (var (name, textWidget) in _texts)
        {
            // Only a row whose name equals the given text turns blue. Every other row, including
            // any earlier highlight, resets to the default color, and an unknown text leaves all
            // rows in the default color.
            textWidget.TextColor = name == text ? ImageRepository.ColorBlueMain : 0x000000CCu; 
        } 
    }
}
