/*
 * Keeps an Android EditText and a TextInputWidget in step both ways. Each widget value is pushed
 * into the view through its own subscription. Text, hint, input type, size, font and focus are
 * also set once at construction, while text colour and selection are applied only when they
 * change. The view's edits and focus changes are written back to the widget, and ApplyFocus pairs
 * focus with showing or hiding the soft keyboard.
 */
using Android.Content;
using Android.Text;
using Android.Views.InputMethods;
using Android.Widget;
using Widgets.Core;

namespace Widgets.Droid;

/// <summary>
/// An EditText joined to a TextInputWidget both ways: text, focus (with the keyboard) and
/// selection; the widget also sets hint, input type, colour, size and font.
/// </summary>
internal class TextInputView : EditText, IDisposable
{
    private readonly TextInputWidget _widget;
    private readonly List<IDisposable> _subscriptions = new();

    public TextInputView(Context context, TextInputWidget widget) : base(context)
    {
        _widget = widget;
        // Setting Text here fires the TextChanged handler, which writes the same text back into
        // the widget and moves its selection to the end.
        _subscriptions.Add(widget.TextValue.SubscribeToChanges(() => Text = widget.Text));
        _subscriptions.Add(widget.HintValue.SubscribeToChanges(() => Hint = widget.Hint));
        _subscriptions.Add(widget.InputTypeValue.SubscribeToChanges(() => InputType = ToInputType(widget.InputType)));
        _subscriptions.Add(widget.SelectionValue.SubscribeToChanges(() => SetSelection(widget.Selection.Start, widget.Selection.End)));
        _subscriptions.Add(widget.TextColorValue.SubscribeToChanges(() => SetTextColor(new(widget.TextColorValue.Value.R, widget.TextColorValue.Value.G, widget.TextColorValue.Value.B, widget.TextColorValue.Value.A))));
        _subscriptions.Add(widget.FontSizeValue.SubscribeToChanges(() => TextSize = widget.FontSizeValue.Value));
        _subscriptions.Add(widget.FontValue.SubscribeToChanges(() => Typeface = (widget.FontValue.Value as AndroidFont)?.Typeface));
        _subscriptions.Add(widget.FocusedValue.SubscribeToChanges(ApplyFocus));
        (Text, Hint, InputType, TextSize) = (widget.Text, widget.Hint, ToInputType(widget.InputType), widget.FontSizeValue.Value);
        Typeface = (widget.FontValue.Value as AndroidFont)?.Typeface;
        // This handler is attached only after the initial values are set, so setting them does not
        // write back into the widget. Every edit puts Selection at the end of the text: "abc"
        // gives (3, 3) wherever the caret is.
        TextChanged += (_, _) =>
        {
            widget.Text = Text;
            widget.Selection = (Text?.Length ?? 0, Text?.Length ?? 0);
        };
        FocusChange += (_, e) => widget.Focused = e.HasFocus;
        ApplyFocus();
    }

    private void ApplyFocus()
    {
        var keyboard = (InputMethodManager)Context.GetSystemService(Context.InputMethodService)!;
        if (_widget.Focused)
        {
            RequestFocus();
            keyboard.ShowSoftInput(this, ShowFlags.Implicit);
        }
        else if (IsFocused)
        {
            // Reached only when the widget is not focused but the view still holds focus. An
            // unfocused view is left alone.
            ClearFocus();
            keyboard.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
        }
    }

    private static InputTypes ToInputType(TextInputWidget.InputTypes type) => type switch
    {
        TextInputWidget.InputTypes.Digits => InputTypes.ClassNumber,
        TextInputWidget.InputTypes.Decimal => InputTypes.ClassNumber | InputTypes.NumberFlagDecimal,
        TextInputWidget.InputTypes.Phone => InputTypes.ClassPhone,
        TextInputWidget.InputTypes.None => InputTypes.Null,
        _ => InputTypes.ClassText
    };

    public new void Dispose()
    {
        _subscriptions.ForEach(it => it.Dispose());
        if (IsFocused)
            ClearFocus();
    }
}
