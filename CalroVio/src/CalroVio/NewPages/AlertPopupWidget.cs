/*
 * A modal alert overlay that starts hidden and is shown by DisplayAlert with a message and a
 * button caption. Clicking the button runs OnClose, which hides the overlay again. Three layers
 * are stacked: a translucent black backdrop, a white rounded card, and a vertical stack holding
 * the wrapped text and the button. The card does not size itself to its content, so a subscription
 * keeps its height in step with the stack.
 */
using System.Net.Http;
using Utils;
using Widgets.Core;
using Widgets.Ext;
using Widgets.Maui.Controls;

namespace CalroVio.NewPages
{
    internal class AlertPopupWidget : OverflowWidget
    {
        readonly TextWidget _text;
        readonly ButtonWidget _button;
        VerticalStackWidget _vertical;


        public AlertPopupWidget()
        {
            Visible = false;
            Gestures.Add(SimpleClickGesture.Empty);

            var blackBackground = new BorderWidget { FillColor = new RgbaColor(0, 0, 0, 89) }; // 0.35

            _text = new TextWidget { Multiline = true }.AutoWrap();
            _button = new ButtonWidget { StyleId = "Primary", Constraints = { Height = 46 }, ClickAction = OnClose };
            _vertical = new VerticalStackWidget
            {
                Padding = 24,
                Spacing = 16,
                Widgets = [_text, _button],
                Constraints =
                {
                    LeftRight = 15,
                    UseActualHeight = true,
                }
            };
            var white = new BorderWidget
            {
                Radius = 6.0,
                FillColor = new RgbaColor(255, 255, 255),
                Constraints = { LeftRight = 15, UseActualHeight = true }
            };
            // The card and the stack share the same LeftRight inset of 15, but only the stack
            // measures its content. Copying the stack's height on every size change keeps the
            // white card exactly behind the text and button, even after longer text wraps to more
            // lines.
            WidgetUtils.Subscribe(_vertical.SizeValue, () => white.Height = _vertical.Height);

            Widgets = [blackBackground, white, _vertical];
        }

        void OnClose()
        {
            Visible = false;
        }

        public void DisplayAlert(string text, string button)
        {
            _text.Text = text;
            _button.Text = button;
            Visible = true;
        }
    }
}
