/*
 * A labelled field, 68 units tall, that looks like a dropdown. A rounded button fills the area
 * below the label and forwards its clicks to the public Command, and an arrow image sits at its
 * right. The widget opens no list itself, so callers respond to Command. The selected text lives
 * in _value. A subscription runs UpdateText on each change, which shows _text when the value is
 * non-null and the hint when it is null.
 */
using System;
using System.Net.Http;
using Widgets.Core;
using Widgets.Ext;
using Widgets.Maui.Controls;

namespace CalroVio.NewPages
{
    internal class CheckoutDropdownWidget : OverflowWidget
    {
        private readonly TextWidget _label;
        private readonly TextWidget _hint;
        private readonly TextWidget _text;
        /// <summary>
        /// Null means nothing is selected, and in that case the hint is shown.
        /// </summary>
        private readonly BindableValue<string> _value = new BindableValue<string>(null);
        public readonly BindableCallback Command = new BindableCallback();

        public string Label { get { return _label.Text; } set { _label.Text = value; } }
        public string Hint { get { return _hint.Text; } set { _hint.Text = value; } }
        /// <summary>
        /// Setting Text goes through _value rather than _text, so the subscription can switch
        /// between hint and text.
        /// </summary>
        public string Text { get { return _value.Value; } set { _value.Value = value; } }

        public CheckoutDropdownWidget(ImageRepository imageRepository)
        {
            _label = new TextWidget
            {
                TextColor = ImageRepository.Color7d8d97,
                FontSize = 12,
                Font = imageRepository.OpenSans600,
                HorizontalTextAlignment = TextAlignment.Near,
                VerticalTextAlignment = TextAlignment.Near,
                Constraints = { Top = 0, Height = 20 },
            };

            // Top 22 leaves the label row (0 to 20) plus a gap of 2, so the clickable area starts
            // just below the label.
            var button = new ButtonWidget
            {
                Constraints = { Top = 22 },
                BorderRadius = 6,
                BorderFillColor = ImageRepository.ColorBlue_f2f5fa,
            };
            // Button clicks are forwarded to Command.Fire, so anything added to Command runs on
            // each tap.
            button.Command.Add(Command.Fire);

            var image = new ImageWidget
            {
                Image = imageRepository.GetImage("arrow_down.png"),
                Constraints = { Size = (20, 20), Right = 10, Bottom = 14 },
            };

            _hint = new TextWidget
            {
                TextColor = ImageRepository.ColorBlackText40,
                FontSize = 16,
                Font = imageRepository.OpenSans400,
                HorizontalTextAlignment = TextAlignment.Near,
                Ellipsize = true,
                Constraints = { Left = 10, Right = 40, Top = 22, },
            };
            // Hint and text use the same position, and only one of them is visible at a time. The
            // inset Right = 40 keeps the text clear of the 20-wide arrow placed at Right = 10,
            // since 10 + 20 = 30, leaving a gap of 10.
            _text = new TextWidget
            {
                TextColor = ImageRepository.ColorBlackText80,
                FontSize = 16,
                Font = imageRepository.OpenSans400,
                HorizontalTextAlignment = TextAlignment.Near,
                Ellipsize = true,
                Constraints = { Left = 10, Right = 40, Top = 22, },
            };

            Widgets = [button, image, _label, _hint, _text];
            Constraints.Height = 68;
            WidgetUtils.Subscribe(_value, UpdateText);
        }

        private void UpdateText()
        {
            // An empty string is non-null, so it shows an empty _text rather than the hint.
            if (_value.Value != null)
            {
                _text.Text = _value.Value;
                _text.Visible = true;
                _hint.Visible = false;
            }
            else
            {
                // _text keeps its last string while hidden, and the next non-null value overwrites
                // it.
                _text.Visible = false;
                _hint.Visible = true;
            }
        }
    }
}
