/*
 * Builds a white top bar whose title and back button sit in a ContentHeight row placed below
 * safeAreaTop, with a soft shadow under that row. The shadow is five translucent black strips that
 * all start at the row's bottom edge with heights 1 to 5. Because they overlap, the edge looks
 * darkest right under the row and fades out over ShadowHeight. The widget's own height covers the
 * safe area, the row and the shadow.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
    class WhiteTopMenuWidget : OverflowWidget
    {
        public const float ContentHeight = 44;
        public const float ShadowHeight = 5;
 
        private readonly ButtonWidget _button;

        /// <summary>
        /// Maps straight onto the back button's visibility; the title and the shadow are not
        /// affected.
        /// </summary>
        public bool NeedRequestNotifications
        {
            get => _button.Visible;
            set => _button.Visible = value;
        }

        public WhiteTopMenuWidget(
            ImageRepository imageRepository,
            string title,
            float safeAreaTop,
            Action backAction
        )
        {
            // Bottom = ShadowHeight keeps the white fill out of the lowest ShadowHeight band, so
            // the strips drawn there stay uncovered.
            var shadowWidget = new BorderWidget
            {
                FillColor = (255, 255, 255),
                Constraints =
                {
                    Bottom = ShadowHeight
                }
            };

            var titleWidget = new TextWidget
            {
                Text = title,
                TextColor = (0, 0, 0),
                FontSize = 17,
                Font = imageRepository.OpenSans600,
                Constraints =
                {
                    Height = ContentHeight,
                    Top = safeAreaTop
                }
            };

            // Square hit area of ContentHeight by ContentHeight at the left edge, level with the
            // title; the 24 by 24 icon sits inside it, and a click runs backAction.
            _button = new ButtonWidget
            {
                Icon = imageRepository.GetImage("view_arrow_back.png"),
                IconSize = (24, 24),
                Constraints =
                {
                    Size = (ContentHeight, ContentHeight),
                    Left = 0,
                    Top = safeAreaTop
                },
                ClickAction = backAction
            };
                
            // Each strip has alpha 8 out of 255. All five share this Top, so the first pixel row
            // under the bar is covered by five strips and the fifth row by only one, giving a
            // shadow that fades downward.
            var shadowStrip1 = new BorderWidget
            {
                FillColor = (0, 0, 0, 8),
                Constraints =
                {
                    Height = 1,
                    Top = safeAreaTop + ContentHeight
                }
            };

            var shadowStrip2 = new BorderWidget
            {
                FillColor = (0, 0, 0, 8),
                Constraints =
                {
                    Height = 2,
                    Top = safeAreaTop + ContentHeight
                }
            };
            
            var shadowStrip3 = new BorderWidget
            {
                FillColor = (0, 0, 0, 8),
                Constraints =
                {
                    Height = 3,
                    Top = safeAreaTop + ContentHeight
                }
            };
            
            var shadowStrip4 = new BorderWidget
            {
                FillColor = (0, 0, 0, 8),
                Constraints =
                {
                    Height = 4,
                    Top = safeAreaTop + ContentHeight
                }
            };
            
            var shadowStrip5 = new BorderWidget
            {
                FillColor = (0, 0, 0, 8),
                Constraints =
                {
                    Height = 5,
                    Top = safeAreaTop + ContentHeight
                }
            };

            // The height must equal the sum of the bands the children use. For example,
            // safeAreaTop 20 gives 20 + 44 + 5 = 69, so the tallest strip ends exactly at the
            // bottom edge.
            Constraints.Height = safeAreaTop + ContentHeight + ShadowHeight;
            Constraints.Top = 0;
            Constraints.Bottom = -ShadowHeight;

            Widgets = (
                shadowWidget, titleWidget, _button,
                (
                    shadowStrip1,
                    shadowStrip2,
                    shadowStrip3,
                    shadowStrip4,
                    shadowStrip5
                )
                );
        }
    }
}
