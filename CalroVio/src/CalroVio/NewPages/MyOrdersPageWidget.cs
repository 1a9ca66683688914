/*
 * Builds the orders page: a white background, a text filter input, a status dropdown, a scrolling
 * stack of order items, and a popup for choosing a status. The two bindable filter values are the
 * page's outputs; the controller subscribes to them and reloads orders when they change. SetOrders
 * rebuilds the list from the controller's data. Item taps, recalculation, back and Show more are
 * forwarded to Listener, which the controller sets after construction.
 */
using System.Collections.Generic;
using System.Linq;
using Misalio;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
  internal class MyOrdersPageWidget: DefaultPageWidgetBase
  {
    private readonly PopupChooseOneWidget _statusesPopup;
    private readonly IsbnInputWidget _input;
    private readonly VerticalStackWidget _items;
    private readonly ImageRepository _imageRepository;
    
    /// <summary>
    /// Starts null and is rewritten from the input on every text change.
    /// </summary>
    public readonly BindableValue<string> FilterText = new(null);
    /// <summary>
    /// Starts as AllStatuses; the dropdown text follows it through the subscription at the end of
    /// the constructor.
    /// </summary>
    public readonly BindableValue<OrderStatus> FilterStatus = new(OrderStatus.AllStatuses);

    /// <summary>
    /// Every forwarded action uses ?. so nothing happens while no controller is attached.
    /// </summary>
    public MyOrdersPageController? Listener { get; internal set; }

    public MyOrdersPageWidget(ImageRepository imageRepository, Services.IPlatformInfo platformInfo) : base(imageRepository)
    {
      _imageRepository = imageRepository;
      
      var background = new BorderWidget
      {
        FillColor = (255, 255, 255)
      };
      // Both callbacks go to OnTextChanged, which reads _input.Text rather than the value passed
      // in.
      _input = new IsbnInputWidget(imageRepository, OnTextChanged, OnTextChanged)
      {
        InputType = TextInputWidget.InputTypes.None,
        Constraints =
        {
          LeftRight = 15,
          Height = 40
        }
      };
      var dropdown = new DropdownWidget(imageRepository)
      {
        HorizontalTextAlignment = TextAlignment.Beginning,
        Constraints =
        {
          LeftRight = 15,
          Height = 46
        }
      };
      dropdown.Command.Add(OnShowStatusesPopup);
      // Tapping the list area removes focus from the filter input.
      _items = new VerticalStackWidget
      {
        Spacing = 16,
        Padding = 16,
        Gestures =
        {
          new UnfocusGesture(UnfocusAll)
        }
      };
      var scroll = new ScrollWidget
      {
        Content = _items,
      };
      var grid = new VerticalGridWidget
      {
        Padding = (0, 16, 0, 0),
        Spacing = 16,
        Widgets = (_input, dropdown, scroll),
      };
      var topMenu = new DefaultTopMenuWidget(imageRepository)
      {
        Title = "My buyback orders",
        BackArrowAction = () => Listener?.OnClose(),
      };
      _statusesPopup = new PopupChooseOneWidget(imageRepository)
      {
        Header = "Statuses",
        Visible = false
      };
      var layoutWidget = new DefaultContentPageLayoutWidget(platformInfo, topMenu, grid, null);
      Widgets = (background, layoutWidget, _statusesPopup, _loading, _alert, _noInternet);
      
      FilterStatus.Subscribe(status => dropdown.Text = status.ToHumanString());
    }

    private void UnfocusAll()
    {
      _input.Focused = false;
    }

    private void OnShowStatusesPopup()
    {
      UnfocusAll();
      // Every status is offered unselected, so the current filter is not marked in the popup.
      var allStatuses = OrderStatusUtils.All
        .Select(it => (it.str, false))
        .ToList();
      _statusesPopup.SetItems(allStatuses);
      _statusesPopup.SelectItemAction = OnStatusChanged;
      _statusesPopup.Visible = true;
    }

    private void OnStatusChanged(string item)
    {
      var status = OrderStatusUtils.ToOrderStatus(item);
      // Setting the value notifies subscribers, which makes the controller reload orders.
      FilterStatus.Value = status;
    }

    private void OnTextChanged(string value)
    {
      FilterText.Value = _input.Text;
    }

    public void SetOrders(List<Misalio.OrderListResponse.Result.OrderData> orders, bool showMore)
    {
      var items = new List<AWidget>();
      foreach (var order in orders)
      {
        // Orders that are null, or that lack items or a status, are dropped rather than shown.
        if (IsInvalidOrder(order)) continue;
                
        items.Add(new MyOrdersItemWidget(_imageRepository, order, OnOrder, OnRecalculate));
      }
      
      if (showMore)
      {
        // Show more calls LoadMoreOrdersAsync and discards the returned task; the controller shows
        // any error itself.
        items.Add(new ButtonWidget
        {
          Text = "Show more",
          StyleId = "Primary",
          Command = { () => Listener?.LoadMoreOrdersAsync() },
          Constraints =
          {
            Height = 46
          }
        });
      }
      
      // Replaces all previous children, so each call must pass the full list of loaded orders.
      _items.Widgets = items.ToImmutableList();
    }

    private void OnOrder(Misalio.OrderListResponse.Result.OrderData order)
    {
      Listener?.OnOrder(order);
    }

    private void OnRecalculate(Misalio.OrderListResponse.Result.OrderData order)
    {
      Listener?.OnRecalculate(order);
    }
    
    private static bool IsInvalidOrder(Misalio.OrderListResponse.Result.OrderData order)
    {
      if (order == null) return true;
      if (order.items == null) return true;
      if (order.status == null) return true;
      return false;
    }
  }
}
