/*
 * A bottom sheet for typing an ISBN by hand, which reports the cleaned text to the callback given
 * to its constructor. Each edit reaches OnTextChanged, which keeps only digits and x/X, caps the
 * result at 13 characters, writes it back into the input while keeping the selection in range, and
 * then calls the callback. The clear button appears only while there is text. The "978" and "X"
 * buttons insert their text into the input, and that text goes through the same filtering path.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Services;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class EnterManuallyWidget : OverflowWidget
{
    private readonly Action<string> _textChanged;
    private readonly TextInputWidget _input;
    private readonly ButtonWidget _clear;
    public bool Focused { get => _input.Focused; set => _input.Focused = value; }

    public EnterManuallyWidget(ImageRepository imageRepository, Action<string> textChanged)
    {
        _textChanged = textChanged;

        // Extends 6 units below the sheet, which equals its corner radius, so only the top corners
        // show as rounded.
        var back = new BorderWidget
        {
            FillColor = (RgbaColor)(0xFF, 0xFF, 0xFF),
            Constraints =
            {
                Bottom = -6,
            },
            Radius = 6,
        };
        var border = new BorderWidget
        {
            FillColor = (RgbaColor)51u,
            Constraints =
            {
                Size = (48, 5),
                Top = 8,
            },
            Radius = 3,
        };
        var text = new TextWidget
        {
            Text = "Enter ISBN manually",
            StyleId = "600",
            FontSize = 20,
            Constraints =
            {
                Height = 27,
            },
        };
        var inputBack = new BorderWidget
        {
            FillColor = ImageRepository.ColorBlueSecondary,
            Radius = 6,
        };
        _input = new TextInputWidget
        {
            Hint = "Enter ISBN",
            FontSize = 16,
            InputType = TextInputWidget.InputTypes.Decimal,
            Constraints =
            {
                LeftRight = 10,
            },
        };
        _input.TextValue.Add(OnTextChanged);

        // Stays hidden until OnTextChanged sees non-empty text.
        _clear = new ButtonWidget
        {
            Visible = false,
            TextColor = (RgbaColor)(0xFF, 0xFF, 0xFF),
            Icon = imageRepository.GetImage("clear_all_text.png"),
            IconSize = (40, 40),
            BorderRadius = 6,
            Command =
            {
                OnClearTextCommand,
            },
            Constraints =
            {
                Right = 0,
                Size = (40, 40),
            },
        };
        var inputGrid = new OverflowWidget
        {
            Widgets = (
                inputBack,
                _input,
                _clear),
        };
        var button978 = new ButtonWidget
        {
            Text = "978",
            TextColor = ImageRepository.ColorBlueMain,
            BorderRadius = 6,
            BorderStrokeThickness = 2,
            BorderStrokeColor = ImageRepository.ColorBlue_d4e8fe,
            Command = { () => _input.InsertText("978") },
        };
        var buttonX = new ButtonWidget
        {
            Text = "X",
            TextColor = ImageRepository.ColorBlueMain,
            BorderRadius = 6,
            BorderStrokeThickness = 2,
            BorderStrokeColor = ImageRepository.ColorBlue_d4e8fe,
            Command = { () => _input.InsertText("X") },
        };
        var buttonsGrid = new HorizontalGridWidget
        {
            Widgets = (
                button978,
                buttonX),
            Spacing = 8,
        };

        var contentArea = new VerticalGridWidget
        {
            Widgets = (
                text,
                inputGrid,
                buttonsGrid
            ),
            Spacing = 16,
            Padding = (24, 29, 24, 24),
        };
        
        Gestures.Add(new SwipeDownGesture(this));
       
        Widgets = (
            back,
            border,
            contentArea);
        
        Constraints.Bottom = 0;
        // Fixed sheet height, anchored to the bottom edge of the parent.
        Constraints.Height = 204;
        VisibleValue.Subscribe(OnVisibleChanged);
    }
    /// <summary>
    /// Puts the sheet back at Bottom 0 on every visibility change, so any offset from an earlier
    /// position is cleared.
    /// </summary>
    void OnVisibleChanged()
    {
        Constraints.Bottom = 0;
    }
    
    void OnClearTextCommand()
    {
        // Setting the text goes through OnTextChanged, which then hides this button.
        _input.Text = "";
    }

    /// <summary>
    /// async void, so callers cannot await this method, and any exception after the await is not
    /// returned to them.
    /// </summary>
    async void OnTextChanged(string text)
    {
        // Yields so that the rest of the method runs after the current text-change notification
        // has returned, rather than writing Text from inside it.
        await Task.Delay(1);
        if (string.IsNullOrEmpty(text))
        {
            _clear.Visible = false;
            return;
        }
        _clear.Visible = true;
        // Drops every character other than digits and x/X, then keeps the first 13. For example,
        // "97-8X12a" becomes "978X12".
        var cleaned = new string(text.Where(c => char.IsDigit(c) || c == 'x' || c == 'X').Take(13).ToArray());
        if (cleaned != text)
        {
            // The selection is clamped to the shorter text. For example, a caret at 8 in
            // "97-8X12a" ends at 6 in "978X12".
            var (start, end) = _input.Selection;
            _input.Text = cleaned;
            _input.Selection = (Math.Min(start, cleaned.Length), Math.Min(end, cleaned.Length));
        }
        // Receives the cleaned text even when the input itself was left unchanged.
        _textChanged(cleaned);
    }

    class SwipeDownGesture : AGesture
    {
        /// <summary>
        /// The sheet this gesture acts on. The constructor stores only this field, and the other
        /// fields start at their defaults.
        /// </summary>
        readonly EnterManuallyWidget _owner;
        bool _down;
        float _downY;
        float _bottom;

        public SwipeDownGesture(EnterManuallyWidget owner)
        {
            _owner = owner;
        }
    }
}
