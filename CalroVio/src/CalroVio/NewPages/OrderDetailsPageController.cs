/*
 * Fills the order details page from the current cart and then waits on the page state. RunAsync
 * stores the close callback, which the page's back arrow reaches through Listener and OnClose. It
 * then awaits the total offer and fetches each cart item's description and price one after
 * another. Finally it pushes the totals and rows to the page and awaits state.GetResult.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Misalio;
using Misalio.Core.Services;
using Misalio.Model;
using static Misalio.Storyboards.MainStoryboardTemplate2;

namespace CalroVio.NewPages
{
    internal class OrderDetailsPageController : DefaultPageControllerBase
    {
        public override DefaultPageWidgetBase Page { get { return _page; } }

        readonly TorlaToContainer _servicesContainer;
        readonly OrderDetailsPageWidget _page;
        System.Action _onCloseAction;

        public OrderDetailsPageController(TorlaToContainer servicesContainer)
        {
            _servicesContainer = servicesContainer;
            _page = new OrderDetailsPageWidget(servicesContainer.ImageRepository, servicesContainer.PlatformInfo)
            {
                Listener = this,
            };
        }

        public void OnClose()
        {
            _onCloseAction?.Invoke();
        }

        internal async Task RunAsync(OrderDetailsState state, System.Action onCloseAction)
        {
            // This is stored before any await, so a back press during loading still reaches the
            // caller's action.
            _onCloseAction = onCloseAction;
            var cart = _servicesContainer.Cart;
            var bookInfoService = _servicesContainer.BookInfo;
            var totalPrice = await CartUtils.GetTotalOffer(cart, bookInfoService);

            var books = new List<(BookDescription, CartItem2, double price)>();
            // Items are fetched sequentially, one description and one price per cart item, so
            // loading time grows with the item count.
            foreach (var item in cart.Items)
            {
                var desc = await bookInfoService.GetBookDescriptionAsync(item.ISBN13, item.FirstInCart);
                var price = await CartUtils.GetPriceAsync(item, bookInfoService);
                books.Add((desc, item, price));
            }

            // The quantity shown is the sum over all items, so quantities of 2 and 3 give 5.
            _page.SetPrice(totalPrice, cart.Items.Sum(it => it.Quantity));
            _page.SetBooks(books);

            await state.GetResult();
        }
    }
}
