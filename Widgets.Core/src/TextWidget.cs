/*
 * Builds a single text unit from the text and its style. Each setter or bound value that affects
 * the result calls InvalidateVisual, and the next read of Visual runs OnVisual again. Single-line
 * mode and ellipsizing rewrite the string before the two alignments place it.
 */
namespace Widgets.Core;

/// <summary>
/// Draws its text in one font, colour and size, aligned inside its bounds.
/// </summary>
public class TextWidget : CanvasWidget
{
    public readonly BindableValue<string> TextValue = new(null);
    public readonly StyledBindableValue<RgbaColor> TextColorValue = new(RgbaColors.Black);
    public readonly StyledBindableValue<float> TextSizeValue = new(14);
    public readonly StyledBindableValue<IFont> FontValue = new(null);

    /// <summary>
    /// Both alignments start at the enum's default value; Place puts every value other than Center,
    /// Stretch and End at the start.
    /// </summary>
    private TextAlignment _horizontalTextAlignment;
    private TextAlignment _verticalTextAlignment;
    private bool _multiline = true;
    private bool _ellipsize;

    public string Text
    {
        get => TextValue.Value;
        set => TextValue.Value = value;
    }

    public RgbaColor TextColor
    {
        get => TextColorValue.Value;
        set => TextColorValue.Value = value;
    }

    public float TextSize
    {
        get => TextSizeValue.Value;
        set => TextSizeValue.Value = value;
    }

    public float FontSize
    {
        get => TextSize;
        set => TextSize = value;
    }

    public IFont? Font
    {
        get => FontValue.Value;
        set => FontValue.Value = value;
    }

    public TextAlignment HorizontalTextAlignment
    {
        get => _horizontalTextAlignment;
        set
        {
            _horizontalTextAlignment = value;
            InvalidateVisual();
        }
    }

    public TextAlignment VerticalTextAlignment
    {
        get => _verticalTextAlignment;
        set
        {
            _verticalTextAlignment = value;
            InvalidateVisual();
        }
    }

    /// <summary>
    /// False draws line breaks as spaces.
    /// </summary>
    public bool Multiline
    {
        set
        {
            _multiline = value;
            InvalidateVisual();
        }
    }

    /// <summary>
    /// True cuts text wider than the widget and ends it with "…".
    /// </summary>
    public bool Ellipsize
    {
        set
        {
            _ellipsize = value;
            InvalidateVisual();
        }
    }

    public TextWidget()
    {
        TextValue.SubscribeToChanges(InvalidateVisual);
        TextColorValue.SubscribeToChanges(InvalidateVisual);
        TextSizeValue.SubscribeToChanges(InvalidateVisual);
        FontValue.SubscribeToChanges(InvalidateVisual);
    }

    public override IEnumerable<AVisualUnit> OnVisual(double width, double height)
    {
        var text = Text;
        // Null or empty text yields no unit at all.
        if (string.IsNullOrEmpty(text))
            yield break;
        // Only '\n' is replaced, so a '\r' before it stays in the text.
        if (!_multiline)
            text = text.Replace('\n', ' ');
        // Without a font no cut is made. If each character and the ellipsis were 10 wide and the
        // width 50, 'Hello world' loses characters until 'Hell…' at 50 fits; if not even '…' fits,
        // '…' alone is drawn.
        if (_ellipsize && Font != null && Font.MeasureText(text, TextSize).Width > width)
        {
            while (text.Length > 0 && Font.MeasureText(text + "…", TextSize).Width > width)
                text = text[..^1];
            text += "…";
        }

        // With width 200 and Center, the anchor is x = 100 with origin 0.5, so half the text lies
        // on each side.
        var (x, originX) = Place(HorizontalTextAlignment, width);
        var (y, originY) = Place(VerticalTextAlignment, height);
        // Measuring uses the float size, but the unit gets it rounded: 14.6 is drawn at 15.
        yield return new TextUnit
        {
            Text = text,
            Position = (x, y),
            Origin = (originX, originY),
            Font = Font,
            Color = TextColor,
            TextSize = (int)Math.Round(TextSize)
        };
    }

    /// <summary>
    /// The anchor on one axis and the share of the text's size that lies before it.
    /// </summary>
    private static (double Anchor, double Origin) Place(TextAlignment alignment, double extent) => alignment switch
    {
        TextAlignment.Center or TextAlignment.Stretch => (extent / 2, 0.5),
        TextAlignment.End => (extent, 1),
        _ => (0, 0)
    };
}
