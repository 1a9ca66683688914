/*
 * Drives the buyback orders page. RunAsync first loads page one of the orders under a loading
 * indicator, then waits for the state object to get a result. While it waits, the filter text and
 * the status filter are subscribed. A text change triggers a reload from page one after a 1.5
 * second throttle, and a status change triggers one at once. Loaded pages live in _orderPages;
 * LoadMoreOrdersAsync fills the next empty slot and UpdateOrders passes everything loaded to the
 * widget. Choosing an order or closing completes the state, which ends RunAsync and disposes both
 * subscriptions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using static Misalio.Storyboards.MainStoryboardTemplate2;
using Widgets.Core;
using Widgets.Ext;
using static Utils.EnumerableExtensions;
using static Utils.ExceptionExtensions;

namespace CalroVio.NewPages
{
  internal class MyOrdersPageController: DefaultPageControllerBase
  {
    public override DefaultPageWidgetBase Page => _page;
    
    /// <summary>
    /// Page size sent with every order request.
    /// </summary>
    private const int PerPage = 10;
    
    private readonly Misalio.SessionManager _sessionManager;
    private readonly MyOrdersPageWidget _page;
    private readonly RunAfterDelayThrottler<string> _throttler;
    /// <summary>
    /// One slot per server page, in page order, where a null slot is a page not yet fetched; every
    /// successful reload replaces the whole array.
    /// </summary>
    private Misalio.OrderListResponse.Result.PayloadData[] _orderPages = Array.Empty<Misalio.OrderListResponse.Result.PayloadData>();

    private MyOrdersState _state = null!;

    public MyOrdersPageController(Misalio.TorlaToContainer servicesContainer, Misalio.SessionManager sessionManager)
    {
      _sessionManager = sessionManager;
      _page = new MyOrdersPageWidget(servicesContainer.ImageRepository, servicesContainer.PlatformInfo) { Listener = this };
      // Text changes go through the throttler, so typing triggers a reload only once input pauses
      // for 1.5 seconds.
      _throttler = new RunAfterDelayThrottler<string>(TimeSpan.FromSeconds(1.5), OnThrottledTextChanged);
    }

    internal async Task RunAsync(MyOrdersState state)
    {
      _state = state;
      
      using (LoadingUsing())
      {
        await LoadOrdersAsync();
      }
      
      // Subscriptions start only after the first load and are disposed when RunAsync returns.
      using var _1 = _page.FilterText.SubscribeToChanges(_throttler.Next);
      using var _2 = _page.FilterStatus.SubscribeToChanges(OnFilterStatusChanged);
      await state.GetResult();
    }

    private async Task LoadOrdersAsync()
    {
      try
      {
        var orderName = _page.FilterText.Value;
        var status = _page.FilterStatus.Value;
        var firstPage = await Misalio.MisalioApi.GetOrdersAsync(_sessionManager.CurrentSession, 1, PerPage, orderName, status);
        // A reload for filters changed meanwhile is left to the newer request.
        if (orderName != _page.FilterText.Value || status != _page.FilterStatus.Value) return;
        // Sized from total_pages so pages are addressed by index: total_pages 3 gives [page1,
        // null, null], while 0 gives an empty array, so there are no orders and no Show more.
        _orderPages = new Misalio.OrderListResponse.Result.PayloadData[firstPage.pagination.total_pages];
        if (_orderPages.Length != 0) _orderPages[0] = firstPage;
        UpdateOrders();
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }
    
    internal async Task LoadMoreOrdersAsync()
    {
      using var _ = LoadingUsing();
      try
      {
        var orderName = _page.FilterText.Value;
        var status = _page.FilterStatus.Value;
        var orderPages = _orderPages;
        // Server pages are 1-based, so after a fresh load the first null slot is index 1 and page
        // 2 is requested.
        var page = orderPages.IndexOf(it => it == null);
        if (page == -1) return;
        var orderPage = await Misalio.MisalioApi.GetOrdersAsync(_sessionManager.CurrentSession, page + 1, PerPage, orderName, status);
        // Stored in the array it was asked for; a reload meanwhile has replaced that one.
        orderPages[page] = orderPage;
        UpdateOrders();
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// A missing connection sets the no-internet state instead of showing an alert; any other
    /// failure shows its extracted message.
    /// </summary>
    private void ShowError(Exception ex)
    {
      if (ex.IsNoInternetConnection())
      {
        _page.NoInternet = true;
        return;
      }
      _page.DisplayAlert(null, ex.ExtractMessage(), "OK");
    }

    private void UpdateOrders()
    {
      var allOrders = _orderPages
        .Where(it => it != null)
        .SelectMany(it => it.orders)
        .ToList();
      // Any null slot means more pages exist, which makes the widget add its Show more button.
      var pagesLeft = _orderPages.Any(it => it == null);
      _page.SetOrders(allOrders, pagesLeft);
    }

    private async Task OnThrottledTextChanged(string _)
    {
      using (LoadingUsing())
      {
        await LoadOrdersAsync();
      }
    }

    /// <summary>
    /// Runs on each status change; unlike text changes, it reloads at once without throttling.
    /// </summary>
    private async void OnFilterStatusChanged()
    {
      using (LoadingUsing())
      {
        await LoadOrdersAsync();
      }
    }

    /// <summary>
    /// Hardware back ends the page with the same close result as the back arrow.
    /// </summary>
    public override bool HardwareClose()
    {
      _state.CompleteWithClose();
      return true;
    }

    /// <summary>
    /// Ends RunAsync with an open-order result that carries the chosen order's id.
    /// </summary>
    internal void OnOrder(Misalio.OrderListResponse.Result.OrderData order)
    {
      _state.CompleteWithOpenOrder(order.orderId);
    }

    /// <summary>
    /// async void: a failed recalculation is shown by ShowError; no loading indicator is shown
    /// here.
    /// </summary>
    internal async void OnRecalculate(Misalio.OrderListResponse.Result.OrderData order)
    {
      try
      {
        await Misalio.MisalioApi.RecalculateAsync(_sessionManager.CurrentSession, order.orderId);
        // Reloads from page one with the current filters, dropping any extra pages loaded before.
        await LoadOrdersAsync();
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    internal void OnClose()
    {
      _state.CompleteWithClose();
    }
  }
}
