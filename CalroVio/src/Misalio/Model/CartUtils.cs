/*
 * Subscription runs a given unsubscribe action when it is disposed. CartUtils adds extension
 * methods that hook a cart's change events and total prices and quantities over its items. It asks
 * IBookInfoService for each item's price one item after another, awaiting each call before the
 * next.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Misalio.Misalio.Model.Requests;
using Misalio.Core.Models;
using Misalio.Core.Services;
using Misalio.QLib;
using Services;
using Utils;

namespace Misalio.Model;

public class Subscription : DisposablePattern
{
    private readonly Action _unsubscribe;

    public Subscription(Action unsubscribe)
    {
        _unsubscribe = unsubscribe;
    }

    protected override void Dispose(bool disposing)
    {
        // The unsubscribe action runs only on the disposing path.
        if (disposing)
        {
            _unsubscribe();
        }
    }
}

public static class CartUtils
{
    /// <summary>
    /// Hooks one handler to both cart and item changes and calls it once at once, so the caller
    /// starts with the current state. Disposing the result removes both hooks.
    /// </summary>
    public static IDisposable Subscribe(this ICart cart, Action changed)
    {
        cart.Changed += changed;
        cart.ItemChanged += changed;
        
        changed.Invoke();
        
        return new Subscription(() =>
        {
            cart.Changed -= changed;
            cart.ItemChanged -= changed;
        });
    }

    public static int GetTotalQuantity(this ICart cart) =>
        cart.Items.Sum(it => it.Quantity);

    public static async Task<(double, int)> ReloadAndUpdatePriceAndQuantity(
        this ICart cart, 
        IBookInfoService bookInfoService
    )
    {
        double price = 0;
        int count = 0;
        // ToList copies the items before the awaits, so cart changes made meanwhile do not disturb
        // the loop.
        foreach (var vm in cart.Items.ToList())
        {
            var (itemPrice, actualQuantity, _) =
                await bookInfoService.GetPriceAsync(vm.ISBN13, vm.Quantity, vm.Condition, vm.Edition, vm.FirstInCart);

            // The service's quantity replaces the item's, and 0 becomes 1. For example, asking 5
            // and getting 3 sets 3, while getting 0 sets 1. The price added is the one returned
            // for the quantity asked.
            if (actualQuantity != vm.Quantity)
            {
                vm.Quantity = actualQuantity == 0 ? 1 : actualQuantity;
            }

            count += vm.Quantity;
            price += itemPrice;
        }

        return (price, count);
    }

    /// <summary>
    /// Sums the prices without changing any item.
    /// </summary>
    public static async Task<double> GetTotalOffer(this ICart cart, IBookInfoService bookInfoService)
    {
        double result = 0;
        foreach (var vm in cart.Items.ToList())
        {
            var (price, _, _) = await bookInfoService.GetPriceAsync(vm.ISBN13, vm.Quantity, vm.Condition, vm.Edition, vm.FirstInCart);
            result += price;
        }

        return result;
    }

    /// <summary>
    /// Reads stored prices by ISBN only, without awaiting the service.
    /// </summary>
    public static double GetSavedTotalOffer(this ICart cart, IBookInfoService bookInfoService)
    {
        double price = 0;
        foreach (var vm in cart.Items.ToList())
        {
            var itemPrice = bookInfoService.GetPriceSaved(vm.ISBN13);
            price += itemPrice;
        }

        return price;
    }

    /// <summary>
    /// Runs under InternetStatusMonitor, so network failures retry until a call succeeds. It uses
    /// the given quantity, not the item's quantity.
    /// </summary>
    public static async Task<(double, int)> GetPriceAndQuantityAsync(this IBookInfoService bookInfoService, CartItem2 vm, int quantity) =>
        await InternetStatusMonitor.Run(async () =>
        {
            var (price, count, _) = await bookInfoService!.GetPriceAsync(vm.ISBN13, quantity, vm.Condition, vm.Edition, vm.FirstInCart);
            return (price, count);
        });

    public static async Task<(double, int)> GetPriceAsync(this IBookInfoService bookInfoService, CartItem2 vm)
    {
        var (price, count, _) = await bookInfoService!.GetPriceAsync(vm.ISBN13, vm.Quantity, vm.Condition, vm.Edition, vm.FirstInCart);
        return (price, count);
    }

    public static async Task<double> GetPriceAsync(this IBookInfoService bookInfoService, CartItem2 self, ConditionTypes condition)
    {
        var (price, _, _) = await bookInfoService!.GetPriceAsync(self.ISBN13, self.Quantity, condition, self.Edition, self.FirstInCart);
        return price;
    }

    public static async Task<double> GetPriceAsync(this CartItem2 self, IBookInfoService bookInfoService)
    {
        var (price, _, _) = await bookInfoService!.GetPriceAsync(self.ISBN13, self.Quantity, self.Condition, self.Edition, self.FirstInCart);
        return price;
    }

    public static async Task<(double, string)> GetPriceAndErrorAsync(this CartItem2 self, IBookInfoService bookInfoService)
    {
        var (price, _, errorOrNull) = await bookInfoService!.GetPriceAsync(self.ISBN13, self.Quantity, self.Condition, self.Edition, self.FirstInCart);
        return (price, errorOrNull);
    }

    /// <summary>
    /// Returns the first item whose ISBN13 is equal, or null and false when none is.
    /// </summary>
    public static bool TryGetItem(this ICart cart, ISBN13 isbn, out CartItem2 result)
    {
        foreach (var it in cart.Items)
        {
            if (it.ISBN13 == isbn)
            {
                result = it;
                return true;
            }
        }

        result = null;
        return false;
    }
}
