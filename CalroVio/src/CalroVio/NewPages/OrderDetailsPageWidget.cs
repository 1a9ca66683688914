/*
 * A white page with a top menu titled "Order details". Under the menu sit a summary widget, a
 * gradient divider and a scrollable stack of item rows. The controller fills it by calling
 * SetPrice for the summary and SetBooks for the rows. The menu's back arrow calls
 * Listener.OnClose. _loading, inherited from the base class, is added as the last layer.
 */
using System.Collections.Generic;
using System.Linq;
using Misalio.Core.Services;
using Misalio.Model;
using Widgets.Core;
using Widgets.Ext;
using Widgets.Maui.Controls;
using static Utils.Tasks;

namespace CalroVio.NewPages
{
    internal class OrderDetailsPageWidget : DefaultPageWidgetBase
    {
        readonly ImageRepository _imageRepository;
        readonly VerticalStackWidget _stack;
        readonly CartDetailsWidget _cartDetails;
        public OrderDetailsPageController Listener;

        public OrderDetailsPageWidget(ImageRepository imageRepository, Services.IPlatformInfo platformInfo)
            : base(imageRepository, null)
        {
            _imageRepository = imageRepository;
            // The top safe-area inset is handed to the menu so it can position itself below the
            // system area.
            var safeAreaInsetsTop = (float)platformInfo.SafeAreaInsetsTop;
            var whiteBackground = new BorderWidget
            {
                FillColor = new RgbaColor(255, 255, 255),
            };
            var menu = new DefaultWhiteTopMenuWidget(imageRepository, safeAreaInsetsTop)
            {
                Title = "Order details",
                BackArrowAction = () => Listener?.OnClose(),
            };
            var divider = new GradientWidget();
            _cartDetails = new CartDetailsWidget();
            _stack = new VerticalStackWidget { Spacing = 24, Padding = new Thickness(15, 24, 15, -10) };
            var scroll = new ScrollWidget { Content = _stack };
            var vertical = new VerticalGridWidget { Widgets = [_cartDetails, divider, scroll] };
            var main = new DefaultContentPageLayoutWidget(platformInfo, menu, vertical, null);

            Widgets = [whiteBackground, main, _loading];
        }

        internal void SetBooks(List<(BookDescription, CartItem2, double price)> books)
        {
            // Each call replaces all rows, with one OrderDetailsItemWidget per tuple in list
            // order. An empty list leaves the scroll area empty.
            _stack.Widgets = books.Select(it => new OrderDetailsItemWidget(_imageRepository, it.Item1, it.Item2, it.price)).ToImmutableList<AWidget>();
        }

        internal void SetPrice(double totalPrice, int totalQuantity)
        {
            // Only the summary widget is updated; the item rows are unaffected.
            _cartDetails.SetInfo(totalPrice, totalQuantity);
        }
    }
}
