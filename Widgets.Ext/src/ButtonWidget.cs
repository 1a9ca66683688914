/*
 * A clickable widget built from a background border, an overlay border shown while pressed, an
 * optional text and an optional icon. A DefaultButtonGesture drives it: a press shows the overlay
 * when AnimateInteractions is on, a release hides it, and a click invokes ClickAction and then
 * fires Command. Subscriptions forward the Border* bindable values to the child borders.
 * UpdateWidgets rebuilds the child list whenever Text or Icon changes, leaving out empty parts.
 */
using Widgets.Core;

namespace Widgets.Ext;

public class ButtonWidget : OverflowWidget
{
    public readonly BindableCallback Command = new();
    public Action? ClickAction;

    private readonly TextWidget _textWidget;
    private readonly ImageWidget _imageWidget;
    private readonly BorderWidget _border;
    /// <summary>
    /// Overlay shown while pressed. Its fill follows the text colour at low alpha and its radius
    /// follows BorderRadius.
    /// </summary>
    private readonly BorderWidget _animationBorder;

    public string Text
    {
        get => _textWidget.Text;
        set
        {
            _textWidget.Text = value;
            UpdateWidgets();
        }
    }

    public StyledBindableValue<RgbaColor> TextColorValue => _textWidget.TextColorValue;

    public RgbaColor TextColor
    {
        get => _textWidget.TextColor;
        set => _textWidget.TextColor = value;
    }

    public StyledBindableValue<float> TextSizeValue => _textWidget.TextSizeValue;

    public float TextSize
    {
        get => _textWidget.TextSize;
        set => _textWidget.TextSize = value;
    }
    public float FontSize
    {
        get => _textWidget.TextSize;
        set => _textWidget.TextSize = value;
    }

    public StyledBindableValue<IFont> FontValue => _textWidget.FontValue;

    public IFont? Font
    {
        get => _textWidget.Font;
        set => _textWidget.Font = value;
    }

    public TextAlignment HorizontalTextAlignment
    {
        get => _textWidget.HorizontalTextAlignment;
        set => _textWidget.HorizontalTextAlignment = value;
    }

    public TextAlignment VerticalTextAlignment
    {
        get => _textWidget.VerticalTextAlignment;
        set => _textWidget.VerticalTextAlignment = value;
    }

    public IImage? Icon
    {
        get => _imageWidget.Image;
        set
        {
            _imageWidget.Image = value;
            UpdateWidgets();
        }
    }

    public Vector2 IconSize
    {
        // Reports the constrained size when both width and height constraints are set, and the
        // image's current size otherwise.
        get => _imageWidget.Constraints.TryGetWidth(out var width) && _imageWidget.Constraints.TryGetHeight(out var height)
            ? (width, height)
            : _imageWidget.Size;
        set
        {
            // Sets both constraints, then lays out again so the new size takes effect.
            _imageWidget.Constraints.Size = (value.X, value.Y);
            Layout();
        }
    }

    public readonly StyledBindableValue<double> BorderStrokeThicknessValue = new StyledBindableValue<double>(0);

    public double BorderStrokeThickness
    {
        get => BorderStrokeThicknessValue.Value;
        set => BorderStrokeThicknessValue.Value = value;
    }

    public readonly StyledBindableValue<RgbaColor> BorderStrokeColorValue = new StyledBindableValue<RgbaColor>(default);

    public RgbaColor BorderStrokeColor
    {
        get => BorderStrokeColorValue.Value;
        set => BorderStrokeColorValue.Value = value;
    }

    public readonly StyledBindableValue<RgbaColor> BorderFillColorValue = new StyledBindableValue<RgbaColor>(default);

    public RgbaColor BorderFillColor
    {
        get => BorderFillColorValue.Value;
        set => BorderFillColorValue.Value = value;
    }

    public readonly StyledBindableValue<double> BorderRadiusValue = new StyledBindableValue<double>(0);

    public double BorderRadius
    {
        get => BorderRadiusValue.Value;
        set => BorderRadiusValue.Value = value;
    }

    public readonly StyledBindableValue<bool> AnimateInteractionsValue = new StyledBindableValue<bool>(true);

    public bool AnimateInteractions
    {
        get => AnimateInteractionsValue.Value;
        set => AnimateInteractionsValue.Value = value;
    }

    protected override bool PropagateTheme => false;

    public ButtonWidget()
    {
        // The gesture callbacks use fields assigned below. They only run on later input, after the
        // constructor has finished.
        Gestures.Add(new DefaultButtonGesture(this)
        {
            AnimateDown = () => { _animationBorder.Visible = AnimateInteractions; },
            AnimateUp = () => { _animationBorder.Visible = false; },
            Click = () =>
            {
                ClickAction?.Invoke();
                Command.Fire();
            }
        });
        _border = new BorderWidget();
        _animationBorder = new BorderWidget { Visible = false };
        _textWidget = new TextWidget
        {
            HorizontalTextAlignment = TextAlignment.Stretch,
            VerticalTextAlignment = TextAlignment.Stretch
        };
        // Whenever the text colour changes, the overlay fill becomes that colour with alpha 32, so
        // the press highlight matches the text.
        _textWidget.TextColorValue.Add(v => _animationBorder.FillColor = v.WithAlpha(32));

        _imageWidget = new ImageWidget
        {
            ImageAlignment = ImageAlignment.InnerCenter
        };
        // Radius goes to both borders so the overlay matches the background's shape. Fill, stroke
        // colour and thickness go only to the background.
        BorderRadiusValue.Subscribe(v => _border.Radius = _animationBorder.Radius = v);
        BorderFillColorValue.Subscribe(v => _border.FillColor = v);
        BorderStrokeColorValue.Subscribe(v => _border.StrokeColor = v);
        BorderStrokeThicknessValue.Subscribe(v => _border.StrokeThickness = v);
        // Builds the initial child list from the current text and image.
        UpdateWidgets();
    }

    private void UpdateWidgets()
    {
        // Both borders are present in every case. Text is included only when non-empty and the
        // icon only when an image is set, giving four combinations.
        if (string.IsNullOrEmpty(_textWidget.Text))
        {
            if (_imageWidget.Image == null)
            {
                Widgets = (_border, _animationBorder);
            }
            else
            {
                Widgets = (_border, _animationBorder, _imageWidget);
            }
        }
        else
        {
            if (_imageWidget.Image == null)
            {
                Widgets = (_border, _animationBorder, _textWidget);
            }
            else
            {
                Widgets = (_border, _animationBorder, _textWidget, _imageWidget);
            }
        }
    }
}
