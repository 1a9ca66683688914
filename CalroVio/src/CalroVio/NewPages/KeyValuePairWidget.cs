/*
 * A one-line "label: value" pair. The label is drawn in lighter black (alpha 102) and the value in
 * darker black (alpha 204), both sized to their content in a horizontal stack pinned to the left.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
    internal class KeyValuePairWidget : OverflowWidget
    {
        private readonly TextWidget _label;
        private readonly TextWidget _value;

        /// <summary>
        /// This setter is write-only and appends a colon and a space, so "ISBN13" is shown as
        /// "ISBN13: ".
        /// </summary>
        public string LabelText { set { _label.Text = value + ": "; } }
        public string ValueText { get { return _value.Text; } set { _value.Text = value; } }

        public KeyValuePairWidget()
        {
            _label = new TextWidget
            {
                Text = ": ",
                HorizontalTextAlignment = TextAlignment.Near,
                FontSize = 14,
                TextColor = new RgbaColor(0, 0, 0, 102),
            }.AutoHug();
            _value = new TextWidget
            {
                HorizontalTextAlignment = TextAlignment.Near,
                FontSize = 14,
                TextColor = new RgbaColor(0, 0, 0, 204),
            }.AutoHug();
            var content = new HorizontalStackWidget
            {
                Widgets = [_label, _value],
                Constraints = { Left = 0, },
            };
            Widgets = content;
        }
    }
}
