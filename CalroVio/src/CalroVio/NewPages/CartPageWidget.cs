/*
 * Lays out the cart page on top of the shared page base. It has a top menu, a summary line, two
 * red alerts, the scrolling item rows, a checkout button, the bottom menu, a choose-one popup and
 * the base's loading, offline and alert layers. The controller in Listener drives it. SetBooks
 * switches _content between the empty-cart layout and the full layout. The keyboard handlers swap
 * the full layout for one without the checkout button and bottom menu while the keyboard is open.
 * User actions are sent back to Listener.
 */
using Misalio;
using Misalio.Model;
using Services;
using Utils;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class CartPageWidget : DefaultPageWidgetBase
{
    private readonly CartTopMenuWidget _topMenu;
    private readonly BottomMenuWidget _bottomMenu;

    private readonly ButtonWidget _checkout;
    private readonly RedAlertWidget _minPriceAlert;
    private readonly RedAlertWidget _orderLimitAlert;
    private readonly CartDetailsWidget _cartDetails;
    private readonly ScrollableCartItemsWidget _scroll;
    private readonly EmptyCartContentWidget _emptyCartContent;
    private readonly VerticalGridWidget _content;

    private readonly PopupChooseOneWidget _popup;

    public required CartPageController Listener { get; init; }

    public CartPageWidget(ImageRepository imageRepository, IPlatformInfo platformInfo)
        : base(imageRepository, platformInfo)
    {
        _loading.ShowMessages = true;

        // The top menu grows by this inset, so its title sits below the system area.
        float topOffset = (float)platformInfo.SafeAreaInsetsTop;

        var background = new BorderWidget
        {
            FillColor = AKUtils2.RgbColor(255, 255, 255)
        };

        _minPriceAlert = new RedAlertWidget();
        _orderLimitAlert = new RedAlertWidget();
        _cartDetails = new CartDetailsWidget();
        _scroll = new ScrollableCartItemsWidget(imageRepository)
        {
            Help =
            {
                OpenScannerCallback = () => Listener?.OpenHome()
            }
        };

        _topMenu = new CartTopMenuWidget(imageRepository,
                        "Seller cart",
                        topOffset);
        _bottomMenu = new BottomMenuWidget(imageRepository,
                        platformInfo,
                        () => Listener?.OpenHome(),
                        null,
                        () => Listener?.OpenProfile());


        _checkout = new ButtonWidget
        {
            StyleId = "Primary",
            Text = "Checkout",
        }
            .Set(x => x.Constraints.LeftRight = 15)!
            .Set(x => x.Constraints.TopBottom = 8)!
            .Set(x => x.Constraints.Height = 48)!
            .Set(x => x.ClickAction = () => Listener.OpenCheckout())!;

        _emptyCartContent = new EmptyCartContentWidget(imageRepository)
        {
            SellNowClick = () => Listener?.OpenHome()
        };

        _content = new VerticalGridWidget
        {
            Widgets =
            [
                _topMenu,
                _emptyCartContent,
                _bottomMenu
            ],
            Gestures =
            {
                new SimpleClickGesture(DropdownWidget.Unfocus)
            },
        };

        _popup = new PopupChooseOneWidget(imageRepository)
        {
            Visible = false
        };

        // The popup, loading, offline and alert layers come after _content in the list, in that
        // order.
        Widgets = new ImmutableList<AWidget>
        {
            background,
            _content,
            _popup,
            _loading,
            _noInternet,
            _alert
        };
    }

    protected override void OnKeyboardHide()
    {
        // Changes only the full layout. The empty-cart layout has no _scroll, so it is left as it
        // is.
        if (_content.Widgets.Contains(_scroll))
        {
            _content.Widgets = new ImmutableList<AWidget>
            {
                _topMenu,
                _cartDetails,
                _minPriceAlert,
                _orderLimitAlert,
                new ImmutableList<AWidget> { _scroll, _checkout, _bottomMenu }
            };
        }
    }

    protected override void OnKeyboardShow()
    {
        if (_content.Widgets.Contains(_scroll))
        {
            // Leaves out _checkout and _bottomMenu while the keyboard is open. OnKeyboardHide puts
            // them back.
            _content.Widgets = new ImmutableList<AWidget>()
            {
                _topMenu,
                _cartDetails,
                _minPriceAlert,
                _orderLimitAlert,
                _scroll,
            };
        }
    }

    /// <summary>
    /// Rebuilds _content on every call. An empty list shows the empty-cart content, which is why
    /// the keyboard handlers test for _scroll.
    /// </summary>
    internal void SetBooks(IReadOnlyList<CartItem2> items, TorlaToContainer servicesContainer)
    {
        if (items.Count == 0)
        {
            _content.Widgets = new ImmutableList<AWidget>
            {
                _topMenu,
                _emptyCartContent,
                _bottomMenu
            };
            return;
        }
        _content.Widgets = new ImmutableList<AWidget>
        {
            _topMenu,
            _cartDetails,
            _minPriceAlert,
            _orderLimitAlert,
            new ImmutableList<AWidget> { _scroll, _checkout, _bottomMenu }
        };
        _scroll.SetBookItems(items, servicesContainer, Listener);
    }

    internal void ShowPopup(string title, Action<string> action, params (string, bool)[] items)
    {
        // Closes any focused dropdown first. The action is set before the popup becomes visible,
        // so a selection always has a handler.
        DropdownWidget.Unfocus();
        _popup.SelectItemAction = action;
        _popup.Visible = true;
        _popup.Header = title;
        _popup.SetItems(items);
    }

    internal void EditQuantity(CartItem2 item)
    {
        // Does nothing when no row shows the item.
        _scroll.GetWidgetFor(item)?.EditQuantity();
    }

    internal void UpdateCartInfo(double totalPrice, int totalQuantity)
    {
        _cartDetails.SetInfo(totalPrice, totalQuantity);

        // Example: 104 items shows a request to remove 4. At 100 or fewer the alert is hidden.
        if (totalQuantity > 100)
        {
            int extra = totalQuantity - 100;
            _orderLimitAlert.Show(GetAlertForMaxItems(extra));
        }
        else
        {
            _orderLimitAlert.Hide();
        }
        _bottomMenu.CartInfo = totalQuantity;
    }

    public string GetAlertForMaxItems(int m)
    {
        return "Order limit of " + 100 + " items reached." +
                                "\r\nPlease remove " + m + " items and create a new order.";
    }

    internal void UpdateMiniTotal(double minPrice, bool show)
    {
        if (show)
        {
            // The non-breaking space keeps "be" and the amount on the same line.
            _minPriceAlert.Show("Minimum order amount must be\u00A0" + minPrice.ToUsdString());
        }
        else
        {
            _minPriceAlert.Hide();
        }
    }
}
