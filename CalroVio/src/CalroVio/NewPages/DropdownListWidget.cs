/*
 * A popup list of string options. SetItems rebuilds it with one 30-high button per item and a
 * 1-high separator between neighbouring items. Clicking a row invokes Command with that row's
 * string. The height starts at 0 and is updated by SetItems.
 */
using System;
using System.Collections.Generic;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
    internal class DropdownListWidget : OverflowWidget
    {
        private readonly BorderWidget _bg;
        private readonly VerticalStackWidget _host;
        public Action<string> Command;

        public DropdownListWidget()
        {
            _bg = new BorderWidget
            {
                FillColor = (RgbaColor)0xFFFFFFFFu,
                StrokeColor = (RgbaColor)0xDDDDDDFFu,
                StrokeThickness = 1,
                Radius = 3,
            };
            _host = new VerticalStackWidget { Constraints = { Top = 0, UseActualHeight = true } };
            Widgets = [_bg, _host];
            Constraints.Height = 0;
            Constraints.Bottom = 0;
        }

        internal void SetItems(IReadOnlyList<string> items)
        {
            // Separators go only between items, so an empty input leaves the list with no rows.
            var list = new List<AWidget>();
            foreach (var item in items)
            {
                if (list.Count > 0)
                {
                    list.Add(new BorderWidget { FillColor = (RgbaColor)0xEEEEEEFFu, Height = 1 });
                }
                // Each row captures its own string, so every button reports the item it shows.
                var it = item;
                list.Add(new ButtonWidget
                {
                    Padding = (10, 0),
                    Constraints = { Height = 30},
                    Text = item,
                    HorizontalTextAlignment = TextAlignment.Near,
                    Command = { () => Command?.Invoke(it) },
                });
            }
            _host.Widgets = list.ToImmutableList();
            // This reads the stack's height right after the new rows are assigned. For three items
            // the rows are 30, 1, 30, 1 and 30.
            Constraints.Height = _host.Height;
            // A negative Bottom equal to the height places the list below its anchor's bottom edge
            // instead of inside it.
            Constraints.Bottom = -_host.Height;
        }
    }
}
