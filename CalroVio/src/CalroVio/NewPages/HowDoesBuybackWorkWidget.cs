/*
 * Shows the buyback explanation image with a row on top whose button calls OpenScannerCallback.
 * The widget sets its own fixed height of 168 with margins of 24 above and 21 below.
 * ScrollableCartItemsWidget reads these values to size its filler.
 */
using System;
using Widgets.Ext;
using Widgets.Core;

namespace CalroVio.NewPages;

internal class HowDoesBuybackWorkWidget : OverflowWidget
{
    /// <summary>
    /// A public field read when the button is clicked, so it can be assigned after construction.
    /// While it is null, clicks do nothing.
    /// </summary>
    public Action? OpenScannerCallback;

    public HowDoesBuybackWorkWidget(
        ImageRepository imageRepository)
    {
        var scanShelfImage = new ImageWidget
        {
            Image = imageRepository.GetImage("img_how_does_buyback_work.png"),
            ImageAlignment = ImageAlignment.Stretch
        };

        var scanShelfRowWidget = new HorizontalGridWidget
        {
            Widgets = new AWidget[]
            {
                new ButtonWidget
                {
                    ClickAction = () => OpenScannerCallback?.Invoke(),
                },
                new TextWidget
                {
                },
                new TextWidget
                {
                },
            }.ToImmutableList()
        };

        Widgets = new AWidget[]
        {
            scanShelfImage,
            scanShelfRowWidget
        }.ToImmutableList();

        Constraints.Top = 24;
        Constraints.Bottom = 21;
        Constraints.Height = 168;
    }
}
