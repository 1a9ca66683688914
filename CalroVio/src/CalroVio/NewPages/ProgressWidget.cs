/*
 * Draws a solid blue bar filling the given percentage of the widget's width, and redraws only when
 * the value actually changes.
 */
using System;
using System.Collections.Generic;
using Misalio;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
    public class ProgressWidget : CanvasWidget
    {
        private int _progress = 0;

        public int Progress
        {
            get => _progress;
            set
            {
                // Setting an equal value skips InvalidateVisual and so avoids a redraw.
                if (_progress != value)
                {
                    _progress = value;
                    InvalidateVisual();
                }
            }
        }

        public override IEnumerable<AVisualUnit> OnVisual(double width, double height)
        {
            RgbaColor back = (82, 190, 255);
            // For example, a width of 300 and a Progress of 40 give end = 300 * 40 / 100 = 120.
            var end = width * Progress / 100;
            yield return new ShapeUnit((0, 0), back,
                new Line(end, 0),
                new Line(end, height),
                new Line(0, height));
        }
    }
}
