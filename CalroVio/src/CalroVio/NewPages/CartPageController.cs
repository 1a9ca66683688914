/*
 * Drives the cart tab. RunAsync shows the saved cart, reloads prices and quantities, fetches the
 * minimum order total, and then waits until a navigation call completes the CartTabState. The page
 * and its item rows call back into this controller for removals, condition and quantity changes,
 * popups and checkout. Those handlers change the cart or a CartItem2, and cart updates are redrawn
 * through the Cart subscription. Checkout runs two checks in order: the 100-item limit, then the
 * minimum order total.
 */
using Misalio;
using Misalio.Core.Models;
using Misalio.Model;
using static Misalio.Storyboards.MainStoryboardTemplate2;
using Utils;

namespace CalroVio.NewPages;

internal class CartPageController : DefaultPageControllerBase
{
    private readonly CartPageWidget _page;
    private readonly TorlaToContainer _servicesContainer;
    private readonly TrackerComponent _trackerComponent;
    private CartTabState _state;

    public override DefaultPageWidgetBase Page => _page;

    public CartPageController(TorlaToContainer servicesContainer, TrackerComponent trackerComponent)
    {
        _servicesContainer = servicesContainer;
        _trackerComponent = trackerComponent;
        _page = new CartPageWidget(servicesContainer.ImageRepository, servicesContainer.PlatformInfo)
        {
            Listener = this
        };
    }

    internal async Task RunAsync(CartTabState state)
    {
        _state = state;
        // Starts at 10 as the threshold used until the API answers. The subscription lambda
        // captures this variable, so it uses the fetched value once it is assigned.
        double minPrice = 10;

        // Draws the cached cart first, so the page has content before the reload completes.
        UpdateViewFromSaved();
        // The subscription is disposed only when RunAsync returns after the state result, so cart
        // changes keep redrawing for the whole life of the tab.
        using var _ = _servicesContainer.Cart.Subscribe(() =>
        {
            var total = UpdateViewFromSaved();
            _page.UpdateMiniTotal(minPrice, total < minPrice);
        });
        using (LoadingUsing())
        {
            await _servicesContainer.Cart.ReloadAndUpdatePriceAndQuantity(_servicesContainer.BookInfo);
            var totalPrice = UpdateViewFromSaved();

            minPrice = await MisalioApi.MinTotalSafeAsync();
            _page.UpdateMiniTotal(minPrice, totalPrice < minPrice);
        }
        // Waits for one of the CompleteWith calls made by the navigation handlers.
        await _state.GetResult();
    }

    /// <summary>
    /// Treated like OpenHome: it completes the tab with the camera and returns true.
    /// </summary>
    public override bool HardwareClose()
    {
        _state.CompleteWithOpenCamera();
        return true;
    }

    internal void OpenProfile()
    {
        _state.CompleteWithOpenProfile();
    }

    internal void OpenHome()
    {
        _state.CompleteWithOpenCamera();
    }

    internal async void OpenCheckout()
    {
        // The loading indicator stays up until the method ends, including the error path.
        using var _ = LoadingUsing();
        try
        {
            int totalQuantity = _servicesContainer.Cart.GetTotalQuantity();
            if (totalQuantity > 100)
            {
                _trackerComponent.TrackEvent("CheckoutButtonPressed", "ItemsCount", totalQuantity, "success", "false");
                // Example: 103 items gives a request to remove 3.
                int extra = totalQuantity - 100;
                _page.DisplayAlert(null,
                        $"Order limit of {100} items reached. " +
                        $"Please remove {extra} items and create a new order.",
                        "OK");
                return;
            }

            double minOffer = await MisalioApi.MinTotalSafeAsync();
            // The total offer is awaited here instead of using the saved value, so the check uses
            // current prices.
            if (await _servicesContainer.Cart.GetTotalOffer(_servicesContainer.BookInfo) < minOffer)
            {
                _trackerComponent.TrackEvent("CheckoutButtonPressed", "ItemsCount", totalQuantity, "success", "false");

                _page.DisplayAlert(null,
                        "Your minimum order amount must be " + minOffer.ToUsdString() +
                        ". Please add more books to create an order.",
                        "OK");
                return;
            }

            _trackerComponent.TrackEvent("CheckoutButtonPressed", "ItemsCount", _servicesContainer.Cart.GetTotalQuantity(), "success", "true");
            _state.CompleteWithOpenCheckout();
        }
        catch (Exception exception)
        {
            _trackerComponent.TrackEvent("CheckoutButtonPressed", "ItemsCount", _servicesContainer.Cart.GetTotalQuantity(), "success", "false");
            await _servicesContainer.Alert.DisplayAlert("Checkout", exception.ExtractMessage(), "OK");
        }
    }

    internal void OpenConditionInfo()
    {
        _state.CompleteWithOpenConditionInfo();
    }

    internal void ShowConditionPopup(CartItem2 item)
    {
        // Offers the three condition types and marks the item's current condition as selected.
        _page.ShowPopup("Conditions", it => ChangeCondition(item, it),
            (ConditionTypes.Good.ToHumanString(), item.Condition == ConditionTypes.Good),
            (ConditionTypes.Acceptable.ToHumanString(), item.Condition == ConditionTypes.Acceptable),
            (ConditionTypes.New.ToHumanString(), item.Condition == ConditionTypes.New));
    }

    internal async void ShowQuantityPopup(CartItem2 item)
    {
        int max;
        using (LoadingUsing())
        {
            // Only Item2 of the tuple, the largest quantity allowed, is used here. The request
            // passes 10.
            var tuple = await _servicesContainer.BookInfo.GetPriceAndQuantityAsync(item, 10);
            max = tuple.Item2;
            await _servicesContainer.BookInfo.GetPriceAsync(item);
        }
        // Items already at 10 or more skip the list and go straight to free entry in the row.
        if (item.Quantity >= 10)
        {
            _page.EditQuantity(item);
            return;
        }

        var quantities = new List<(string, bool)>
        {
            ("0 (Delete)", false),
            ("1", item.Quantity == 1),
        };
        // Lists 2 up to max, but stops with a "10+" entry when it reaches 10. With max 4 the list
        // is 0 (Delete), 1, 2, 3, 4. With max 15 it is 0 to 9 and then "10+". With max below 2
        // only 0 and 1 appear.
        for (int i = 2; i <= max; i++)
        {
            if (i == 10)
            {
                quantities.Add(("10+", false));
                break;
            }
            quantities.Add((i.ToString(), item.Quantity == i));
        }

        _page.ShowPopup("Quantity", it => ChangeQuantityFromPopup(item, it), quantities.ToArray());
    }

    /// <summary>
    /// Rebuilds the rows, updates the totals and returns the saved total offer, which callers
    /// compare with the minimum price.
    /// </summary>
    private double UpdateViewFromSaved()
    {
        _page.SetBooks(_servicesContainer.Cart.Items, _servicesContainer);
        double price = _servicesContainer.Cart.GetSavedTotalOffer(_servicesContainer.BookInfo);
        int quantity = _servicesContainer.Cart.GetTotalQuantity();
        _page.UpdateCartInfo(price, quantity);
        return price;
    }

    internal void RemoveBook(ISBN13 isbn13)
    {
        _trackerComponent.TrackEvent("ItemDeletedFromCart", "ISBN", isbn13);
        _servicesContainer.Cart.Remove(isbn13);
    }

    internal async void ChangeCondition(CartItem2 cartItem, string condition)
    {
        _trackerComponent.TrackEvent("ConditionChanged", "isbn", cartItem.ISBN13, "condition", condition);
        // A condition string that does not parse is still tracked, but it changes nothing.
        if (ConditionTypesExt.TryParse(condition, out var cond))
        {
            using (LoadingUsing())
            {
                await _servicesContainer.BookInfo.GetPriceAsync(cartItem, cond);

                // The new condition is set only after the price for that condition has been
                // fetched.
                cartItem.Condition = cond;
            }
        }
    }

    internal async Task ChangeQuantity(CartItem2 cartItem, int quantity)
    {
        using var _ = LoadingUsing();
        // Zero removes the book and skips the availability lookup.
        if (quantity == 0)
        {
            RemoveBook(cartItem.ISBN13);
            return;
        }

        var tuple = await _servicesContainer.BookInfo.GetPriceAndQuantityAsync(cartItem, quantity);
        int max = tuple.Item2;

        // Clamps to availability. A request for 12 with a max of 8 stores 8, and a max of 0 stores
        // 1.
        if (quantity > max)
        {
            quantity = max;
        }
        if (quantity == 0)
        {
            quantity = 1;
        }
        cartItem.Quantity = quantity;
    }

    internal async void ChangeQuantityFromPopup(CartItem2 cartItem, string quantity)
    {
        if (int.TryParse(quantity, out var quantityInt))
        {
            await ChangeQuantity(cartItem, quantityInt);
        }
        //wrong => wrong parsing quantity from "0 (Delete)" option of popup
        else if (quantity.StartsWith("0"))
        {
            await ChangeQuantity(cartItem, 0);
        }
        else if (quantity == "10+")
        {
            await ChangeQuantity(cartItem, 10);
            _page.EditQuantity(cartItem);
        }
    }
}
