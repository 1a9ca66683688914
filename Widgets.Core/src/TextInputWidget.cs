/*
 * Holds the state of a one-line text box as bindable values for the platform to render and edit.
 * Its built-in focus gesture sets Focused on a finger or mouse release. Setting Focused to true
 * asks the root to unfocus the input that was focused before. Changes to the text and the hint
 * raise NotifyChanged.
 */
namespace Widgets.Core;

/// <summary>
/// An editable line of text; the platform draws it and shows the keyboard while it is focused.
/// A tap focuses it.
/// </summary>
public class TextInputWidget : AWidget
{
    public enum InputTypes
    {
        None,
        Text,
        Digits,
        Decimal,
        Phone
    }

    /// <summary>
    /// Text and Hint start as null, not empty, until set.
    /// </summary>
    public readonly BindableValue<string> TextValue = new(null);
    public readonly BindableValue<bool> FocusedValue = new(false);
    public readonly BindableValue<string> HintValue = new(null);
    public readonly BindableValue<InputTypes> InputTypeValue = new(InputTypes.Text);
    public readonly BindableValue<(int Start, int End)> SelectionValue = new((0, 0));
    public readonly BindableValue<RgbaColor> TextColorValue = new(RgbaColors.Black);
    public readonly BindableValue<float> FontSizeValue = new(14);
    public readonly BindableValue<IFont?> FontValue = new(null);

    public string Text
    {
        get => TextValue.Value;
        set => TextValue.Value = value;
    }

    public bool Focused
    {
        get => FocusedValue.Value;
        set => FocusedValue.Value = value;
    }

    public string Hint
    {
        get => HintValue.Value;
        set => HintValue.Value = value;
    }

    public InputTypes InputType
    {
        get => InputTypeValue.Value;
        set => InputTypeValue.Value = value;
    }

    public (int Start, int End) Selection
    {
        get => SelectionValue.Value;
        set => SelectionValue.Value = value;
    }

    public RgbaColor TextColor { set => TextColorValue.Value = value; }

    public float FontSize { set => FontSizeValue.Value = value; }

    public IFont? Font { set => FontValue.Value = value; }

    public TextInputWidget()
    {
        // Having a gesture makes the root capture presses on this input.
        Gestures.Add(new FocusGesture(this));
        // One input is focused at a time: the root takes the focus from the one before.
        FocusedValue.SubscribeToChanges(() =>
        {
            // Outside a tree Root is null, so no other input is unfocused.
            if (Focused)
                Root?.Focus(this);
        });
        TextValue.SubscribeToChanges(NotifyChanged);
        HintValue.SubscribeToChanges(NotifyChanged);
    }

    private class FocusGesture(TextInputWidget input) : AGesture
    {
        public override void OnEvent(AGestureEvent gestureEvent)
        {
            // Focus comes on release, not on press, so a press that turns into a scroll drag does
            // not focus: that press gets a cancel instead of an up.
            if (gestureEvent is FingerUpEvent or MouseUpEvent)
                input.Focused = true;
        }
    }
}
