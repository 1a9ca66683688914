/*
 * Shows the empty-cart state: an illustration, a title, a short message, a "Sell now" button, and
 * the buyback help panel underneath. Both the button and the help panel's scanner action call the
 * same SellNowClick callback. The callback is read at click time, so it can be assigned after
 * construction.
 */
using System;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class EmptyCartContentWidget : OverflowWidget
{
    /// <summary>
    /// Null until a caller sets it. Clicks before then do nothing.
    /// </summary>
    public Action? SellNowClick { get; internal set; }

    public EmptyCartContentWidget(ImageRepository imageRepository)
    {
        var emptyCardImage = new ContainerWidget();

        var emptyCartIcon = new ImageWidget
        {
            Constraints =
            {
                Height = 147
            },
            Image = imageRepository.GetImage("ui2.img_cart_empty.png"),
            ImageAlignment = ImageAlignment.Stretch,
        };

        // The text colour's fourth component is alpha: 0xcc for the title here, and 0x99 for the
        // lighter info line.
        var emptyCartTitle = new TextWidget
        {
            Constraints =
            {
                Height = 30,
                TopBottom = 10
            },
            Text = "Your cart is empty",
            Font = imageRepository.SemiBold,
            FontSize = 20,
            TextColor = (0, 0, 0, 0xcc)
        };

        var emptyCartInfo = new TextWidget
        {
            Constraints =
            {
                Height = 24,
                TopBottom = 10
            },
            Text = "Selling on MisaLio is easy & secure.",
            Font = imageRepository.Normal,
            FontSize = 16,
            TextColor = (0, 0, 0, 0x99)
        };

        var sellButton = new ButtonWidget
        {
            Constraints =
            {
                LeftRight = 16,
                Height = 46,
                TopBottom = 8
            },
            Text = "Sell now",
            StyleId = MisalioTheme.PrimaryStyle,
            ClickAction = () => SellNowClick?.Invoke()
        };

        var scanShelfContainer = new ContainerWidget();

        // Routed to SellNowClick so that opening the scanner from the help panel behaves the same
        // as the button.
        var scanShelfWithDescription = new HowDoesBuybackWorkWidget(imageRepository)
        {
            OpenScannerCallback = () => SellNowClick?.Invoke()
        };

        var main = new VerticalGridWidget
        {
            Widgets = new AWidget[]
                {
                    emptyCardImage,
                    emptyCartIcon,
                    emptyCartTitle,
                    emptyCartInfo,
                    sellButton,
                    scanShelfContainer,
                    scanShelfWithDescription
                }
                .ToImmutableList()
        };

        // The vertical grid is the only child, in the order the items appear on screen.
        Widgets = main;
    }
}
