using System;
using Misalio.Pages2;
using Services;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

/// <summary>
/// The tab bar at the bottom: scan, cart (with the count of books in it) and account. The tab of
/// the page it sits on has no action and is shown as the current one.
/// </summary>
internal class BottomMenuWidget : OverflowWidget
{
    private readonly TextWidget _badge;
    private readonly BorderWidget _badgeBackground;

    public int CartInfo
    {
        get => int.TryParse(_badge.Text, out var count) ? count : 0;
        set
        {
            _badge.Text = value.ToString();
            _badge.FontSize = MenuViewModel.GetFontSize(value);
            _badge.Visible = _badgeBackground.Visible = value > 0;
        }
    }

    public const float ContentHeight = 49;

    /// <summary>
    /// Sits at the bottom of its parent, above the safe area, unless the parent places it.
    /// </summary>
    public BottomMenuWidget(ImageRepository imageRepository, IPlatformInfo platformInfo, Action? openCamera, Action? openCart, Action? openProfile)
    {
        Constraints.Height = ContentHeight + platformInfo.SafeAreaInsetsBottom;
        Constraints.Bottom = 0;
        ButtonWidget Tab(string text, Action? open) => new()
        {
            Text = text,
            Font = imageRepository.SemiBold,
            FontSize = 12,
            TextColor = open == null ? ImageRepository.ColorBlueMain : ImageRepository.Color7d8d97,
            ClickAction = open,
            AnimateInteractions = open != null
        };

        _badge = new TextWidget
        {
            Font = imageRepository.SemiBold,
            TextColor = RgbaColors.White,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            Visible = false,
            Constraints = { Size = (18, 18), Top = 4, Right = 10 }
        };
        _badgeBackground = new BorderWidget { FillColor = ImageRepository.ColorRed, Radius = 9, Visible = false, Constraints = { Size = (18, 18), Top = 4, Right = 10 } };
        var cart = new OverflowWidget { Widgets = (Tab("Cart", openCart), _badgeBackground, _badge) };
        Widgets = (
            new BorderWidget { FillColor = RgbaColors.White, Radius = DefaultContentPageLayoutWidget.FixMenuRadius, Shadow = 3 },
            new HorizontalGridWidget
            {
                Widgets = (Tab("Scan", openCamera), cart, Tab("Account", openProfile)),
                Constraints = { Top = DefaultContentPageLayoutWidget.FixMenuRadius, Bottom = platformInfo.SafeAreaInsetsBottom }
            });
    }
}
