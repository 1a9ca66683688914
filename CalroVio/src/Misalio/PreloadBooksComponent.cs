/*
 * Warms caches for the cart: it fetches each cart item's description and image in turn, then asks
 * CartUtils for the total offer. The results are discarded and only failures are printed.
 */
using Misalio.Core.Services;
using Misalio.Model;
using Utils;

namespace Misalio
{
    public class PreloadBooksComponent
    {
        private readonly ICart _cart;
        private readonly IBookInfoService _bookInfoService;

        public PreloadBooksComponent(ICart cart, IBookInfoService bookInfoService)
        {
            _cart = cart;
            _bookInfoService = bookInfoService;
        }

        /// <summary>
        /// async void, so callers cannot await this or see when it finishes. A failure on one item
        /// is printed and the loop moves on; the outer catch covers failures of the loop itself,
        /// such as enumerating Items.
        /// </summary>
        public async void StartAsync()
        {
            try
            {
                foreach (var cartItem in _cart.Items)
                {
                    try
                    {
                        var desc = await _bookInfoService.GetBookDescriptionAsync(cartItem.ISBN13, cartItem.FirstInCart);
                        await ImageUtils.WarmImageCacheByUrlAsync(desc.ImageUrl);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine($"PreloadBooksComponent|GetBookDescriptionAsync|{e}");
                    }
                }

                try
                {
                    await CartUtils.GetTotalOffer(_cart, _bookInfoService);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"PreloadBooksComponent|GetTotalOffer|{e}");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"PreloadBooksComponent|{e}");
            }
        }
    }
}
