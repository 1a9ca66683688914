/*
 * Drives the last checkout step: it lists the cart's books, checks an optional bonus code with the
 * server, shows the total offer plus any bonus, and submits the sale. The constructor starts the
 * minimum-total request and then runs InitAsync. InitAsync loads the saved bonus code first, then
 * the book rows, then computes totals twice: once before and once after prices refresh. SetBonus
 * is the one place bonus state changes; it saves the code in Cfg, keeps the payload, raises
 * notifications and recomputes TotalOffer. Selling needs IsAgree, checks the minimum and PayPal
 * email, builds one product per level of each cart item, then clears the bonus and cart and calls
 * OpenThankYou.
 */
using System.Collections;
using Utils;
using SubmitResponse = Misalio.SubmitResponse;
using CheckPromoResponse = Misalio.CheckPromoResponse;
using Misalio.Core;
using Misalio.Core.Services;
using Misalio.Model;
using ICart = Misalio.Model.ICart;
using IBookInfoService = Misalio.Core.Services.IBookInfoService;
using IAlertService = Services.IAlertService;
using Microsoft.Maui.Controls;

namespace Misalio.Pages2;
/// <summary>
/// Read-only row for the book list: the image URL, which may be null, and the title.
/// </summary>
class CheckoutStep3BookItemViewModel {
    public string? ImageUrl { get; }
    public string Title { get; }

    public CheckoutStep3BookItemViewModel(string? imageUrl, string title) {
        ImageUrl = imageUrl;
        Title = title;
    }
}
class CheckoutStep3ViewModel : NotifyPropertyChanged {
    readonly ICart _cart;
    readonly Cfg _cfg;
    readonly IBookInfoService _bookInfoService;
    readonly IAlertService _alertService;
    readonly TrackerComponent _tracker;
    readonly Session _session;
    /// <summary>
    /// Started once in the constructor and awaited in both InitAsync and OnSellBooks, so the
    /// minimum is requested a single time and reused.
    /// </summary>
    readonly Task<double> _minTotalTask;

    /// <summary>
    /// Starts at 1 rather than 0 so the percentage in BonusDescription is a number before any total
    /// is loaded; each GetTotalOffer call overwrites it.
    /// </summary>
    double _orderTotal = 1;
    CheckPromoResponse.Result.Payload? _bonus;
    bool _loading;
    IEnumerable? _books;

    public Action? Close { get; set; }
    public Action<Session, double, string>? OpenThankYou { get; set; }

    public Action SellBooks => OnSellBooks;
    /// <summary>
    /// Example: a bonus of 5 on an order total of 50 shows "10% bonus included" and "($5.00)"; with
    /// no bonus, both parts show 0.
    /// </summary>
    public string? BonusDescription => $"{100.0 * (_bonus?.bonusAmount ?? 0) / _orderTotal:0}% bonus included\n(${_bonus?.bonusAmount ?? 0:0.00})";
    /// <summary>
    /// Shows the saved code only when the server returned a payload with a bonusId; after a failed
    /// check the code stays in Cfg but nothing is shown.
    /// </summary>
    public string? BonusCode => _bonus?.bonusId is null ? null : _cfg.SharedBonusCode;
    public double TotalOffer { get; private set; } = 0;
    public IEnumerable? Books { get => _books; set => Setter(ref _books, value, nameof(Books)); }
    public Action<object> ApplyBonus => OnApplyBonusCode;
    public Action<object> RemoveBonus => OnRemoveBonusCode;
    public bool IsAgree { get; private set; }
    public Action ToggleAgree => OnToggleAgree;
    public Action OpenTerms { get; }
    public Action OpenOrderDetails { get; }
    public bool IsPaypalMethod {
        // PayPal counts only when the saved preference is on and the email passes IsEmail. The
        // setter writes just the preference, so setting true with a bad email still reads false.
        get => _cfg.Checkout_IsPaypalMethod && PaypalEmail.IsEmail();
        set => _cfg.Checkout_IsPaypalMethod = value;
    }
    public string? PaypalEmail { get; private set; }
    public Action UseCheckPayment => OnUseCheckPayment;
    public Action UsePaypalPayment => OnUsePaypalPayment;
    public Action ChangePaypalEmail { get; }
    public bool Loading { get => _loading; private set => Setter(ref _loading, value, nameof(Loading)); }

    public CheckoutStep3ViewModel(ICart cart, Cfg cfg, IBookInfoService bookInfoService, IAlertService alertService, TrackerComponent tracker, Session session, string? paypalEmail, Action openDetails, Action openTerms, Action openChangePayPal) {
        _cart = cart;
        _cfg = cfg;
        _bookInfoService = bookInfoService;
        _alertService = alertService;
        _tracker = tracker;
        _session = session;
        PaypalEmail = paypalEmail;
        ChangePaypalEmail = openChangePayPal;
        // Sets Loading and waits one frame before opening details, which gives the spinner a
        // chance to appear; Loading is not reset here.
        OpenOrderDetails = async () => {
            _tracker.TrackEvent("ShowMoreButtonPressed");
            Loading = true;
            await Tasks.NextFrame();
            openDetails();
        };
        OpenTerms = () => {
            _tracker.TrackEvent("BookSellingPolicyPressed");
            openTerms();
        };
        _minTotalTask = MisalioApi.MinTotalSafeAsync();
        InitAsync();
    }
    /// <summary>
    /// async void: runs unobserved from the constructor, so an exception is caught and logged here
    /// and the spinner stops.
    /// </summary>
    async void InitAsync() {
        try {
            Loading = true;
            await Tasks.NextFrame();
            // The bonus is loaded first so the first UpdateTotalOffer already includes it; the
            // second update runs after prices refresh.
            await InitBonusCodeAsync();
            await InitBooksAsync();
            await UpdateTotalOffer();
            await Task.WhenAll(_minTotalTask,
                _bookInfoService.RefreshPricesAsync()
            );
            await UpdateTotalOffer();
        }
        catch (Exception ex) {
            CalroVioLoggerBuilder.Shared.Error(ex);
        }
        // This runs after the catch as well, so the spinner stops even when loading fails.
        Loading = false;
    }
    async Task InitBooksAsync() {
        var books = new List<CheckoutStep3BookItemViewModel>();
        foreach (var item in _cart.Items) {
            // Descriptions are fetched one at a time, so rows keep cart order.
            var desc = await _bookInfoService.GetBookDescriptionAsync(item.ISBN13!, item.FirstInCart);
            books.Add(new CheckoutStep3BookItemViewModel(desc.ImageUrl, desc.Title));
        }
        // The list is assigned once, so Books raises a single change.
        Books = books;
    }
    async Task InitBonusCodeAsync() {
        var code = _cfg.SharedBonusCode;
        // A null or empty saved code skips the server check and leaves _bonus unchanged.
        if (!string.IsNullOrEmpty(code)) {
            try {
                _orderTotal = await _cart.GetTotalOffer(_bookInfoService);
                int qty = _cart.Items.Sum(it => it.Quantity);
                var promoResult = await MisalioApi.CheckPromo(code, _session.userId, _orderTotal, qty);
                AKUtils.Trace(promoResult);
                SetBonus(code, promoResult);
            }
            catch {
                // If the total or the promo check fails, the payload is cleared but the code stays
                // saved.
                SetBonus(code, null);
            }
        }
    }
    async Task<double> GetTotalOfferWithBonus() {
        _orderTotal = await _cart.GetTotalOffer(_bookInfoService);
        // Example: an offer of 40 with a bonus of 4 returns 44. This also refreshes _orderTotal,
        // which BonusDescription uses.
        return _orderTotal + (_bonus?.bonusAmount ?? 0);
    }
    void OnRemoveBonusCode(object? obj) {
        // Clears the input text when the parameter is the entry control; any other parameter only
        // clears the bonus.
        if (obj is Entry e) {
            e.Text = string.Empty;
        }
        _tracker.TrackEvent("RemoveCoupon");
        SetBonus(null, null);
    }
    async void OnApplyBonusCode(object? obj) {
        _tracker.TrackEvent("ApplyCoupon");
        // Only a non-empty string parameter is checked; anything else returns after tracking.
        var code = obj as string;
        if (string.IsNullOrEmpty(code)) {
            return;
        }
        try {
            Loading = true;
            _orderTotal = await _cart.GetTotalOffer(_bookInfoService);
            int qty = _cart.Items.Sum(it => it.Quantity);
            var promoResult = await MisalioApi.CheckPromo(code, _session.userId, _orderTotal, qty);
            AKUtils.Trace(promoResult);
            SetBonus(code, promoResult);
        }
        catch (Exception ex) {
            CalroVioLoggerBuilder.Shared.Error(ex);
            // On failure SetBonus is never reached, so the earlier bonus stays in place.
            await _alertService.DisplayAlert("Bonus code", ex.Message, "OK");
        }
        Loading = false;
    }
    void SetBonus(string? code, CheckPromoResponse.Result.Payload? bonusPayload) {
        _cfg.SharedBonusCode = code;
        _bonus = bonusPayload;
        RaiseChanged(nameof(BonusCode));
        RaiseChanged(nameof(BonusDescription));
        // The total update is not awaited, so TotalOffer may change after SetBonus returns.
        _ = UpdateTotalOffer();
    }
    async Task UpdateTotalOffer() {
        TotalOffer = await GetTotalOfferWithBonus();
        RaiseChanged(nameof(TotalOffer));
    }
    async void OnSellBooks() {
        // Without agreement the tap does nothing and shows no message.
        if (!IsAgree)
            return;
        // Sets Loading on now and off when disposed at method exit, covering both the success and
        // catch paths.
        using var __ = Actions.Using(
            () => Loading = true,
            () => Loading = false);
        try {
            await Task.Delay(1);
            // check minimum order
            double minTotal = await _minTotalTask;
            // The minimum is compared with the offer without the bonus.
            if (await _cart.GetTotalOffer(_bookInfoService) < minTotal) {
                throw new Exception("Order minimum total is $" + minTotal.ToString("0.00"));
            }
            // check PayPal
            if (IsPaypalMethod && !PaypalEmail.IsEmail()) {
                throw new Exception("PayPal email is incorrect");
            }
            // build request
            var products = new List<SubmitRequest.Product>();
            foreach (var it in _cart.Items) {
                // Gives one quantity per level, and the index becomes the level. Example: [2, 0,
                // 1] yields products at levels 0, 1 and 2 with qty 2, 0 and 1; zero entries are
                // not skipped.
                var splitLevels = await _bookInfoService.SplitByLevelsAsync(it.ISBN13!, it.Quantity, it.FirstInCart);
                for (int i = 0; i < splitLevels.Count; i++) {
                    var product = new SubmitRequest.Product() {
                        edition = MisalioApi.GetApiEdition(it.Edition),
                        condition = MisalioApi.GetApiCondition(it.Condition),
                        level = i,
                        isbn13 = it.ISBN13!.Value,
                        qty = splitLevels[i]
                    };
                    products.Add(product);
                }
            }

            // submit
            var orderOffer = await GetTotalOfferWithBonus();
            var result = await MisalioApi.Submit(new SubmitRequest() {
                bonusId = _bonus?.bonusId,
                paypalEmail = PaypalEmail,
                payType = IsPaypalMethod ? "paypal" : "check",
                token = _session.token,
                userId = _session.userId,
                products = products
            }, _cfg.MarketRef);
            // Clears both the saved code and the payload, so the next order starts without a
            // bonus.
            SetBonus(null, null); // clear bonus code
            _tracker.TrackEvent("SellBooks", "success", true);
            // submit OK here
            _cart.Clear();
            Actions.TryInvoke(OpenThankYou, _session, orderOffer, result.orderId);
        }
        catch (Exception ex) {
            CalroVioLoggerBuilder.Shared.Error(ex);
            _tracker.TrackEvent("SellBooks", "success", false);
            await _alertService.DisplayAlert("Submit", ex.Message, "OK");
        }
    }
    void OnToggleAgree() {
        IsAgree = !IsAgree;
        RaiseChanged(nameof(IsAgree));
        _tracker.TrackEvent("IAgreePressed", "selected", IsAgree);
    }
    void OnUseCheckPayment() {
        _tracker.TrackEvent("CheckSelected");
        IsPaypalMethod = false;
        RaiseChanged(nameof(IsPaypalMethod));
    }
    async void OnUsePaypalPayment() {
        _tracker.TrackEvent("PaypalSelected");
        if (PaypalEmail.IsEmail()) {
            // Email confirmed
            IsPaypalMethod = true;
            RaiseChanged(nameof(IsPaypalMethod));
        }
        else {
            // Confirming opens the change-email flow; PayPal stays unselected either way.
            if (await _alertService.DisplayAlert(null, "PayPal email has not been confirmed, go to the website for confirmation", "Confirm", "Cancel"))
                ChangePaypalEmail();
        }
    }
}
