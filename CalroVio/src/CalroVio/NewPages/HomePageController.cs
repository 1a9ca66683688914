/*
 * Drives the scan-to-cart home screen. The constructor builds the page widget with this controller
 * as its listener. RunAsync keeps the screen awake, asks for camera permission, initializes the
 * abandoned-cart reminder, starts a background permission watcher, and then waits on the
 * storyboard state that OpenProfile and OpenCart complete. Scanned barcodes and typed ISBNs all go
 * through AddIsbn. AddIsbn either raises the quantity of a book already in the cart through
 * AlreadyInCart, or looks the book up, prices it and adds a new item. UpdateCartInfo pushes cart
 * totals to the page after each change, and the token from _cts is what the permission watcher
 * checks to stop.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Misalio;
using Misalio.Core.Models;
using Misalio.Core.Services;
using Misalio.Model;
using Services;
using Utils;
using Widgets.Camera;
using ISBN = Utils.ISBN;
using Console = System.Console;

namespace CalroVio.NewPages
{
    class HomePageController: DefaultPageControllerBase, IHomePageListener
    {
        private readonly HomePageWidget _page;
        private readonly ICart _cart;
        private readonly IBookInfoService _bookInfoService;
        
        private readonly TorlaToContainer _servicesContainer;
        private readonly RemindAboutAbandonedCartFeature _remindAboutAbandonedCart;
        private readonly TrackerComponent _tracker;
        
        public override DefaultPageWidgetBase Page => _page;
        
        /// <summary>
        /// Assigned by RunAsync and null before it runs; OpenProfile and OpenCart call its
        /// completion methods.
        /// </summary>
        private Misalio.Storyboards.MainStoryboardTemplate2.HomePageState _state;
        
        /// <summary>
        /// Together with _lastScannedIsbn this forms a 10-second repeat filter. The default
        /// DateTime.MinValue means the first scan always clears _lastScannedIsbn.
        /// </summary>
        private DateTime _lastScannedTime;
        private ISBN _lastScannedIsbn;
        /// <summary>
        /// OnBookConfirmed adds this item only if its ISBN matches the confirmed one and the cart
        /// lacks it, and then clears it either way.
        /// </summary>
        private CartItem2 _currentCartItem;

        private System.Threading.CancellationTokenSource _cts;

        public HomePageController(TorlaToContainer servicesContainer,
            RemindAboutAbandonedCartFeature remindAboutAbandonedCart, TrackerComponent tracker)
        {
            _servicesContainer = servicesContainer;
            _remindAboutAbandonedCart = remindAboutAbandonedCart;
            _tracker = tracker;

            _cart = servicesContainer.Cart;
            _bookInfoService = servicesContainer.BookInfo;
            _page = new HomePageWidget(servicesContainer.ImageRepository, servicesContainer.PlatformInfo)
            {
                Listener = this
            };
        }

        /// <summary>
        /// Steps run in order: show cart totals without animation, hold keep-screen-on, request
        /// permission, initialize the reminder, start the watcher, then wait. The finally block
        /// releases the cancellation source whether the wait completes or throws.
        /// </summary>
        internal async Task RunAsync(Misalio.Storyboards.MainStoryboardTemplate2.HomePageState state)
        {
            _state = state;

            var cts = Utils.Tasks.NewCts(ref _cts);
            var token = cts.Token;
            
            try
            {
                UpdateCartInfo(animated: false);

                // Disposed at the end of the try block, after state.GetResult completes, so the
                // screen stays on for the whole time the page runs.
                using var _ = _servicesContainer.ScreenOn.UsingKeepScreenOn();
                await RequestCameraPermissionAsync();
                
                await _remindAboutAbandonedCart.InitializeAsync();
                
                // Not awaited because it is async void, so it runs alongside the wait below until
                // it sees permission or the token cancels.
                ListenCameraPermission(token);
                
                await state.GetResult();
            }
            finally
            {
                Utils.Tasks.DeleteCts(ref _cts);
            }
        }

        /// <summary>
        /// Asks the platform at most once. If permission is denied and cannot be requested,
        /// NoCameraPermissions stays true and the panel stays shown.
        /// </summary>
        private async Task RequestCameraPermissionAsync()
        {
            var hasPermission = await _servicesContainer.Permission.HasCameraPermissionAsync();
            _page.NoCameraPermissions = !hasPermission;
            
            if (hasPermission)
                return;

            if (!await _servicesContainer.Permission.CanRequestCameraPermissionAsync())
                return;
            
            await _servicesContainer.Permission.RequestCameraPermissionAsync();
            
            hasPermission = await _servicesContainer.Permission.HasCameraPermissionAsync();
            _page.NoCameraPermissions = !hasPermission;
        }
        
        /// <summary>
        /// Returns at once if permission is already granted. Otherwise it wakes on each
        /// ResumedChanged, waits 100 ms, and skips the round unless the app is resumed. It then
        /// rechecks permission, which may have been granted in system settings through
        /// OpenSettings, updates the panel, and asks again when allowed. It ends on a grant or on
        /// cancellation.
        /// </summary>
        private async void ListenCameraPermission(System.Threading.CancellationToken token)
        {
            Console.WriteLine($"ListenCameraPermission");

            var hasPermission = await _servicesContainer.Permission.HasCameraPermissionAsync();
            if (hasPermission)
            {
                Console.WriteLine($"ListenCameraPermission | HasCameraPermissionAsync");
                return;
            }

            var appLifecycle = _servicesContainer.AppLifecycle;

            while (!token.IsCancellationRequested)
            {
                Console.WriteLine($"ListenCameraPermission | wait ResumedChanged");
                
                // FirstAsync completes on the next single raise of ResumedChanged and then drops
                // the subscription, so every pass of the loop subscribes afresh.
                await System.Reactive.Linq.Observable.FromEvent(
                        h => appLifecycle.ResumedChanged += h,
                        h => appLifecycle.ResumedChanged -= h)
                    .FirstAsync();
                
                // The token is checked after each await so that a finished page no longer writes
                // to its widget.
                if (token.IsCancellationRequested)
                    return;
                
                await Task.Delay(100);

                // A change to the paused state also raises ResumedChanged; those rounds go back to
                // waiting.
                if (!appLifecycle.Resumed)
                    continue;

                hasPermission = await _servicesContainer.Permission.HasCameraPermissionAsync();
                Console.WriteLine($"ListenCameraPermission | hasPermission: {hasPermission}");
                if (token.IsCancellationRequested)
                    return;
                
                _page.NoCameraPermissions = !hasPermission;
                if (hasPermission)
                    return;
                
                var canRequest = await _servicesContainer.Permission.CanRequestCameraPermissionAsync();
                Console.WriteLine($"ListenCameraPermission | canRequest: {canRequest}");
                // If the platform will not show the prompt again, the loop waits for the next
                // resume instead.
                if (!canRequest)
                    continue;
                
                await _servicesContainer.Permission.RequestCameraPermissionAsync();
                
                hasPermission = await _servicesContainer.Permission.HasCameraPermissionAsync();
                Console.WriteLine($"ListenCameraPermission | hasPermission: {hasPermission}");
                if (token.IsCancellationRequested)
                    return;
                
                _page.NoCameraPermissions = !hasPermission;
                if (hasPermission)
                    return;
            }
        }

        void IHomePageListener.OnTorchChanged(bool value)
            => _tracker.TrackEvent("FlashPressed", "activate", value);

        void IHomePageListener.OpenSettings()
            => _servicesContainer.SystemActions.OpenSystemSettingsApp();

        void IHomePageListener.OnBookConfirmed(ISBN isbn)
        {
            if (_currentCartItem != null && (ISBN) _currentCartItem.ISBN13 == isbn && !_cart.Contains(_currentCartItem.ISBN13))
            {
                _tracker.TrackEvent("AddToCartFromQRReader");
                _cart.Add(_currentCartItem);
                UpdateCartInfo(animated: true);
            }
            
            _currentCartItem = null;
        }

        void IHomePageListener.OnBookConfirmationCancelled()
            => _tracker.TrackEvent("AddToCartFromQRReaderClosed");

        /// <summary>
        /// The quantity is read at once, but the page updates only after the offer is awaited, so
        /// two quick calls can finish in either order.
        /// </summary>
        private async void UpdateCartInfo(bool animated)
        {
            var totalQuantity = _cart.GetTotalQuantity();
            var offer = await _cart.GetTotalOffer(_bookInfoService);
            _page.UpdateCartInfo(totalQuantity, offer, animated);
        }

        /// <summary>
        /// Scans are dropped while the confirmation dialog is open, while loading, or while
        /// offline.
        /// </summary>
        void IHomePageListener.OnBarcodeScanned(FrameResult frameResult)
        {
            if (_page == null)
                return;

            if (_page.ConfirmBookDialog != null)
                return;
            
            if (_page.Loading || _page.NoInternet || _page.ConfirmBookDialog != null)
                return;

            // For example, an ISBN accepted at 12:00:00 is ignored at 12:00:05 but accepted again
            // at 12:00:11. Ignored repeats do not refresh the time, so the window counts from the
            // last accepted scan.
            if (_lastScannedTime.AddSeconds(10.0) < DateTime.Now)
                _lastScannedIsbn = null;
            
            // Only the first parseable ISBN in a frame counts. If it equals the last one, the
            // whole frame is dropped with return, even when later entries differ.
            foreach (var str in frameResult.GetIsbnList())
                if (ISBN.TryParse(str, out var isbn))
                {
                    if (_lastScannedIsbn == isbn)
                        return;

                    _servicesContainer.Vibrate.CompleteSuccess();
                    
                    _lastScannedIsbn = isbn;
                    _lastScannedTime = DateTime.Now;
                    
                    AddIsbn(isbn);
                    _tracker.TrackEvent("Scaned", "ISBN", value1: isbn);
                    break;
                }
        }

        /// <summary>
        /// Picks the message by length: "12345" gets the digit-count hint, and a 13-character
        /// string that fails to parse gets "Wrong ISBN" with the text as the toast title.
        /// </summary>
        void IHomePageListener.OnSearch(string str)
        {
            if (ISBN.TryParse(str, out var isbn))
            {
                AddIsbn(isbn);
                _tracker.TrackEvent("EnterISBNmanual", "ISBN", value1: isbn);
            }
            else if (str.Length == 10 || str.Length == 13)
                (_page as HomePageWidget)?.ShowErrorToast(str, "Wrong ISBN");
            else
                (_page as HomePageWidget)?.ShowErrorToast(null, "Should be 10 or 13 digits");
        }

        /// <summary>
        /// Runs on every text edit. An invalid entry shows an error only at 13 characters, so a bad
        /// 10-character entry gets no message here.
        /// </summary>
        void IHomePageListener.OnTextChanged(string str)
        {
            if (ISBN.TryParse(str, out var isbn))
            {
                AddIsbn(isbn);
                _tracker.TrackEvent("EnterISBNmanual", "ISBN", value1: isbn);
            }
            else if (str.Length == 13)
                _page.ShowErrorToast(str, "Wrong ISBN");
        }

        void IHomePageListener.OpenProfile() => _state.CompleteWithOpenProfile();

        void IHomePageListener.OpenCart() => _state.CompleteWithOpenCart();

        /// <summary>
        /// The cart is checked twice. First it tries the typed ISBN as ISBN13, and then it checks
        /// the ISBN13 that the search returns, since a 10-digit input only becomes comparable after
        /// lookup. Exceptions, for example from ISBN13.Parse, are logged, and the finally block
        /// clears Loading on every exit, early returns included.
        /// </summary>
        private async void AddIsbn(ISBN isbn)
        {
            try
            {
                if (ISBN13.TryParse(isbn.Value, out var isbn13)
                    && _cart.Contains(isbn13))
                {
                    await AlreadyInCart(isbn13);
                    return;
                }

                _page.Loading = true;
                
                // The second argument is true only when the cart is empty. The same flag is stored
                // as firstInCart on the new item.
                var desc = await _bookInfoService.SearchAsync(isbn, _cart.Items.Count == 0);

                if (desc.ErrorOrNull.IsNoInternetConnection())
                {
                    // Only the flag is set here; no toast is shown for a lost connection.
                    _page.NoInternet = true;
                    return;
                }

                if (desc.ErrorOrNull != null)
                {
                    _page.ShowErrorToast(isbn.Value, desc.ErrorOrNull);
                    return;
                }

                var foundIsbn13 = ISBN13.Parse(desc.ISBN13);
                if (_cart.Contains(foundIsbn13))
                {
                    await AlreadyInCart(foundIsbn13);
                    return;
                }

                var item = new CartItem2(isbn13: foundIsbn13, 1, ConditionTypes.Acceptable, EditionTypes.CurrentEdition,
                    firstInCart: _cart.Items.Count == 0);
                var (price, priceErr) = await item.GetPriceAndErrorAsync(_bookInfoService);

                if (priceErr != null)
                {
                    _page.ShowErrorToast(isbn.Value, priceErr);
                    return;
                }

                // A price below 0.01, such as 0 or 0.005, means the book is not bought.
                if (price < 0.01)
                {
                    _page.ShowErrorToast(isbn.Value, "Sorry, not currently buying");
                    return;
                }

                _page.ConfirmBookDialog = null;

                // The awaits above let another AddIsbn call add the same book in the meantime, so
                // the cart is checked once more before Add.
                if (_cart.Contains(item.ISBN13))
                    return;

                _cart.Add(item);
                _page.Loading = false;
                UpdateCartInfo(true);
                _tracker.TrackEvent("AddToCartFromQRReader");
                _page.ShowBookAddedPopup(desc, price);
            }
            catch (Exception e)
            {
                CalroVioLoggerBuilder.Shared.Error(e);
            }
            finally
            {
                _page.Loading = false;
            }
        }
        
        /// <summary>
        /// Requests quantity + 1 from the service and accepts it only when the service returns that
        /// same quantity. For example, an item at 2 asks for 3: a reply of 3 sets Quantity to 3,
        /// while a reply of 2 shows the can't-add popup. Nothing happens if the item is no longer
        /// in the cart.
        /// </summary>
        private async Task AlreadyInCart(ISBN13 isbn)
        {
            using var __ = LoadingUsing();
            
            if (_cart.TryGetItem(isbn, out var item))
            {
                var newQuantity = item.Quantity + 1;
                var (_, quantity) = await _bookInfoService.GetPriceAndQuantityAsync(item, newQuantity);

                // The description is fetched only to fill the quantity popup.
                var desc = await _bookInfoService.SearchAsync((ISBN) item.ISBN13, item.FirstInCart);

                if (quantity == newQuantity)
                {
                    item.Quantity = newQuantity;

                    UpdateCartInfo(true);
                    _page.ShowBookQuantityIncreasedPopup(desc, item);
                }
                else
                {
                    _page.ShowYouCantAddMorePopup();
                }
            }
        }

        /// <summary>
        /// Returns true without waiting for the answer; any quit happens later, in QuitYesNo.
        /// </summary>
        public override bool HardwareClose()
        {
            QuitYesNo();

            return true;
        }

        /// <summary>
        /// async void, so the catch block logs failures from the alert that would otherwise go
        /// unobserved.
        /// </summary>
        private async void QuitYesNo()
        {
            try
            {
                var res = await _servicesContainer.Alert.DisplayAlert("", "Do you want to exit?", "Yes", "No");

                if (res)
                    _servicesContainer.SystemActions.Quit();
            }
            catch (Exception e)
            {
                CalroVioLoggerBuilder.Shared.Error(e);
            }
        }
    }
}
