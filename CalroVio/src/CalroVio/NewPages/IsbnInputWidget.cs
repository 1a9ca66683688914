/*
 * Wraps a text input with a rounded background, a search button on the left and a clear button on
 * the right, and passes the cleaned-up text to the owner. Every text change goes through
 * OnTextChanged, which shows or hides the clear button. In digits mode it also strips the text
 * down to digits and X before reporting it through the textChanged callback. The search button
 * passes the current text to the search callback, EnterText lets other code type at the caret, and
 * focus toggles a border on the background.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class IsbnInputWidget : OverflowWidget
{
    public string Text { get => _input.Text; set => _input.Text = value; }
    public string Hint { get => _input.Hint; set => _input.Hint = value; }
    public bool Focused { get => _input.Focused; set => _input.Focused = value; }
    public TextInputWidget.InputTypes InputType { get => _input.InputType; set => _input.InputType = value; }
    
    readonly BorderWidget _inputBg;
    readonly TextInputWidget _input;
    readonly Action<string> _textChanged;
    readonly Action<string> _search;
    readonly ButtonWidget _clear;

    public IsbnInputWidget(ImageRepository imageRepository, Action<string> textChanged, Action<string> search)
    {
        _textChanged = textChanged;
        _search = search;
        _inputBg = new BorderWidget()
        {
            FillColor = (242, 245, 250),
            Radius = 6,
            StrokeColor = ImageRepository.ColorBlueMain
        };
        _input = new TextInputWidget()
        {
            Hint = "Enter ISBN manually",
            Constraints = { Left = 42 },
            InputType = TextInputWidget.InputTypes.Digits,
        };
        _input.TextValue.Add(OnTextChanged);
        _input.FocusedValue.Add(OnFocusChanged);
        var searchButton = new ButtonWidget()
        {
            Icon = imageRepository.GetImage("search.png"),
            IconSize = (24, 24),
            BorderRadius = 6,
            Command = { OnSearchCommand },
            Constraints = { Left = 0, Size = (40, 40) }
        };
        _clear = new ButtonWidget()
        {
            Visible = false,
            TextColor = (255, 255, 255),
            Icon = imageRepository.GetImage("clear_all_text.png"),
            IconSize = (40, 40),
            BorderRadius = 6,
            Command = { OnClearTextCommand },
            Constraints = { Right = 0, Size = (40, 40) }
        };
        
        
        Widgets = (_inputBg, searchButton, _input, _clear);
    }

    private void OnClearTextCommand()
    {
        // Only the text is cleared here; hiding the clear button is left to the empty-text branch
        // of OnTextChanged once the change is reported.
        _input.Text = "";
    }

    private void OnSearchCommand()
    {
        // A null field text is sent as an empty string, so the search callback never receives
        // null.
        _search?.Invoke(_input.Text ?? "");
    }

    private async void OnTextChanged(string v)
    {
        // The rest of the handler runs in a later continuation rather than inside the text change
        // notification itself.
        await Task.Delay(1);
        if (string.IsNullOrEmpty(v))
        {
            _clear.Visible = false;
            _textChanged(string.Empty);            
            return;
        }

        _clear.Visible = true;
        if (InputType == TextInputWidget.InputTypes.Digits)
        {
            const int maxIsbnLenWithX = 13; // 978-xxx-xxx-xxx-x
            // Example: "97A8-X" becomes "978X"; anything past 13 kept characters is dropped.
            var filtered = string.Concat(v.Where(c => char.IsDigit(c) || c == 'x' || c == 'X').Take(maxIsbnLenWithX));
            // If writing the filtered text back raises another change, that text already passes
            // the filter, so this branch does not repeat.
            if (filtered != v)
            {
                var (s, e) = _input.Selection;
                _input.Text = filtered;
                // The old selection is clamped to the shorter text; a caret at 6 in "97A8-X" ends
                // at 4 in "978X".
                _input.Selection = (Math.Min(s, filtered.Length), Math.Min(e, filtered.Length));
            }
            _textChanged(filtered);
        }
        else
        {
            _textChanged(v);
        }
    }

    void OnFocusChanged(bool value)
    {
        // The background border shows only while the field has focus.
        _inputBg.StrokeThickness = value ? 1 : 0;
    }

    public void EnterText(string enter)
    {
        var (start, end) = _input.Selection;
        var text = _input.Text ?? "";
        // Replaces the selected range with the entered text and puts the caret after it. Text
        // "12345" with selection (1,3) and entry "9" gives "1945" with the caret at 2, and a start
        // past the end keeps the whole text as the part before.
        var before = start < text.Length ? text[..start] : text;
        var after = end < text.Length ? text[end..] : "";
        _input.Text = before + enter + after;
        var caret = before.Length + enter.Length;
        _input.Selection = (caret, caret);
    }
}
