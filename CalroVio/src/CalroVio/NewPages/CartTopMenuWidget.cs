/*
 * Draws the cart page header as a filled bar with the page title. Its height is 44 plus the
 * safe-area inset. The title is anchored to the bottom 44 units, so it clears the inset while the
 * fill covers the whole area. With an inset of 47 the bar is 91 high.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class CartTopMenuWidget : TopMenuBaseWidget
{
    public const float ContentHeight = 44;

    public CartTopMenuWidget(ImageRepository imageRepository, string title, float safeAreaTop)
    {
        BorderWidget border = new BorderWidget
        {
            FillColor = ImageRepository.ColorBlueMain
        };
        TextWidget textWidget = new TextWidget
        {
            Text = title,
            TextColor = AKUtils2.RgbColor(255, 255, 255),
            FontSize = 17,
            Font = imageRepository.OpenSans600
        }.Set(x => x.Constraints.Height = ContentHeight)!
        .Set(x => x.Constraints.Bottom = 0)!;
        Widgets = [border, textWidget];

        Constraints.Height = ContentHeight + safeAreaTop;
    }
}
