/*
 * Top bar of the account page: a light-blue background, a white title, and a bell button at the
 * right. Both the title and the bell sit below the safe-area inset and are 44 points tall. The
 * page sets this widget's height from outside, so the background can extend below the bar.
 * NeedRequestNotifications only toggles the bell's visibility, and tapping the bell calls the
 * action passed in.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
    class MyAccountTopMenuWidget : OverflowWidget
    {
        public const float ContentHeight = 44f;

        private readonly ButtonWidget _button;

        public bool NeedRequestNotifications
        {
            get => _button.Visible;
            set => _button.Visible = value;
        }

        public MyAccountTopMenuWidget(ImageRepository imageRepository, string title, float safeAreaTop, Action rightAction)
        {
            var background = new BorderWidget { FillColor = (RgbaColor)(82, 190, 255) };

            var label = new TextWidget
            {
                Text = title,
                TextColor = (RgbaColor)(255, 255, 255),
                FontSize = 17,
                Font = imageRepository.OpenSans600,
                Constraints = { Height = ContentHeight, Top = safeAreaTop }
            };
            // A square 44-point tap area holding a 24-point icon.
            _button = new ButtonWidget
            {
                Icon = imageRepository.GetImage("myaccount_bell.png"),
                IconSize = (24, 24),
                Constraints = { Size = (ContentHeight, ContentHeight), Right = 0, Top = safeAreaTop },
                ClickAction = rightAction
            };
            Widgets = (background, label, _button);
        }
    }
}
