/*
 * Draws a shadow-like strip that fades from TopColor to BottomColor, one horizontal band per unit
 * of height.
 */
using System.Collections.Generic;
using Widgets.Core;

namespace CalroVio.NewPages
{
    public class GradientWidget : CanvasWidget
    {
        public RgbaColor TopColor = (RgbaColor)(0, 0, 0, 10);
        public RgbaColor BottomColor = (RgbaColor)(0, 0, 0, 0);

        public GradientWidget()
        {
            Constraints.Height = 15;
            Constraints.Top = 0;
            // Bottom = -15 lets the 15-unit strip hang below its slot over whatever follows.
            Constraints.Bottom = -15;
        }
        
        public override IEnumerable<AVisualUnit> OnVisual(double width, double height)
        {
            var h = Height;
            for (var i = 0; i < h; ++i)
            {
                // The first row gets TopColor and the last row BottomColor.
                var c = TopColor.Lerp(BottomColor, i / (h - 1));
                yield return new ShapeUnit(
                    (0, i),
                    c,
                    new Line(width, i),
                    new Line(width, i + 1),
                    new Line(0, i + 1)
                );
            }
        }
    }
}
