/*
 * Draws a white rounded shape at the top of the page content, just below the top menu. The inner
 * shape is 40 tall with a 20 radius and Bottom -20, so its lower half reaches past the widget's
 * 21-point height. Bottom -1 makes the widget overlap the next one by one point.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
    class MyAccountSeparatorWidget : OverflowWidget
    {
        public const float DefaultHeight = 20f;

        public MyAccountSeparatorWidget()
        {
            var views = new AWidget[]
            {
                new BorderWidget
                {
                    FillColor = (RgbaColor)(255, 255, 255),
                    Radius = DefaultHeight,
                    Constraints = { Height = DefaultHeight * 2, Bottom = -DefaultHeight }
                }
            };

            Widgets = views.ToImmutableList();
            Constraints.Height = DefaultHeight + 1f;
            Constraints.Bottom = -1f;
        }
    }
}
