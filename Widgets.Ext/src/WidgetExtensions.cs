/*
 * Helpers for text widgets: inserting text at the selection, wrapping text to the widget width,
 * sizing a widget to its text, and keeping the wrap or the size current through subscriptions.
 * Small fluent and float-comparison helpers are included too.
 */
using Widgets.Core;

namespace Widgets.Ext;

public static class WidgetExtensions
{
    public static void InsertText(this TextInputWidget input, string enter)
    {
        var (selectionStart, selectionEnd) = input.Selection;
        var text = input.Text ?? "";
        // Indices past the end count as the end. For example, "abcdef" with selection (2,4) and
        // enter "X" gives "abXef" with the caret at 3.
        var firstHalf = selectionStart < text.Length ? text.Substring(0, selectionStart) : text;
        var secondHalf = selectionEnd < text.Length ? text.Substring(selectionEnd) : "";
        input.Text = firstHalf + enter + secondHalf;
        var newSelection = firstHalf.Length + enter.Length;
        input.Selection = (newSelection, newSelection);
    }


    public static void WrapText(this TextWidget widget)
    {
        var (text, (width, height)) = BuildWrappedText(widget, widget.Text);
        if (text != widget.Text)
        {
            widget.Text = text;
        }

        // The height follows the wrapped text only when no height constraint is set and it differs
        // beyond the epsilon.
        if (!LayoutParamsUtils.TryGetHeight(widget.Constraints, out _) &&
            !widget.Size.Y.EqualsEpsilon(height))
        {
            widget.Height = height;
        }
    }

    public static void Hug(this TextWidget text)
    {
        if (text.Font is not { } font)
            return;

        var size = (Vector2)font.MeasureText(text.Text, text.TextSize);
        var mySize = text.Size;
        // Skips the assignment when the size already matches within 1e-5.
        if (mySize.X.EqualsEpsilon(size.X) && mySize.Y.EqualsEpsilon(size.Y))
            return;
        text.Size = size;
    }

    /// <summary>
    /// Hug now and again whenever the text, font or size changes.
    /// </summary>
    public static TextWidget AutoHug(this TextWidget text)
    {
        text.TextValue.Subscribe(text.Hug);
        text.FontValue.SubscribeToChanges(text.Hug);
        text.TextSizeValue.SubscribeToChanges(text.Hug);
        return text;
    }

    /// <summary>
    /// WrapText now and again whenever the text, font, text size or width changes.
    /// </summary>
    public static TextWidget AutoWrap(this TextWidget text)
    {
        text.TextValue.Subscribe(text.WrapText);
        text.FontValue.SubscribeToChanges(text.WrapText);
        text.TextSizeValue.SubscribeToChanges(text.WrapText);
        // Size is watched as well because the wrap width is the widget's width.
        text.SizeValue.SubscribeToChanges(text.WrapText);
        return text;
    }

    /// <summary>
    /// Runs action on the object and returns it, for use inside an expression.
    /// </summary>
    public static T Set<T>(this T self, Action<T> action)
    {
        action(self);
        return self;
    }

    public static T Do<T>(this T self, Action<T> action) => self.Set(action);

    public static bool EqualsEpsilon(this float x, float y, float epsilon = 1e-5f)
    {
        return Math.Abs(x - y) < epsilon;
    }

    public static (string Text, (float Width, float Height) Size) BuildWrappedText(this TextWidget widget,
        string text)
    {
        // With no font or null text, the current text and size come back unchanged.
        if (widget.Font == null || text == null)
            return (widget.Text, ((float, float))widget.Size);

        var fontSize = widget.FontSize;
        var maxWidth = widget.Width;

        // Runs of whitespace collapse, so existing line breaks are not kept.
        var words = text.Split(new[] { ' ', '\r', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        var lines = new List<List<string>>
        {
            new()
        };

        foreach (var word in words)
        {
            // Each word is trial-joined onto the last line and measured. It stays there if the
            // line is narrower than the widget; otherwise it starts a new line. A line's first
            // word is always accepted, so an overlong word gets its own line.
            var currentLine = string.Join(" ", lines.Last().Concat(new[] { word }));

            var lineWidth = widget.Font.MeasureText(currentLine, fontSize).Item1;

            if (lineWidth < maxWidth || lines.Last().Count == 0)
            {
                lines.Last().Add(word);
            }
            else
            {
                lines.Add([word]);
            }
        }

        var resultText = string.Join("\n", lines.Select(line => string.Join(" ", line)));
        var size = widget.Font.MeasureText(resultText, fontSize);
        return (resultText, size);
    }
}
