/*
 * A labelled text entry with the same 68-unit geometry as the checkout dropdown. A 12-point label
 * sits at the top, a rounded fill starts at 22, and the input lies over that fill, inset by 10 on
 * each side. Text, hint and focus properties pass straight through to the inner TextInputWidget.
 * Its bindable values are exposed too, so callers can react to edits and focus changes.
 */
using Widgets.Core;
using Widgets.Ext;
using Widgets.Maui.Controls;

namespace CalroVio.NewPages
{
    internal class CheckoutInputWidget : OverflowWidget
    {
        private readonly TextWidget _label;
        private readonly TextInputWidget _input;

        public string Label { get { return _label.Text; } set { _label.Text = value; } }
        public string Hint { get { return _input.Hint; } set { _input.Hint = value; } }
        public string Text { get { return _input.Text; } set { _input.Text = value; } }
        /// <summary>
        /// This returns the input's own bindable, so a subscriber sees every edit the user makes.
        /// </summary>
        public BindableValue<string> TextValue { get { return _input.TextValue; } }
        public bool Focused { get { return _input.Focused; } set { _input.Focused = value; } }
        public BindableValue<bool> FocusedValue { get { return _input.FocusedValue; } }

        public CheckoutInputWidget(ImageRepository imageRepository)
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

            var border = new BorderWidget
            {
                Radius = 6,
                FillColor = ImageRepository.ColorBlue_f2f5fa,
                Constraints = { Top = 22 },
            };
            // Top 22 matches the border, so the input sits inside the filled area.
            _input = new TextInputWidget
            {
                TextColor = ImageRepository.ColorBlackText80,
                FontSize = 16,
                Font = imageRepository.OpenSans400,
                Constraints = { LeftRight = 10, Top = 22, },
            };

            Widgets = [border, _label, _input];
            Constraints.Height = 68;
        }
    }
}
