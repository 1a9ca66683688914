/*
 * One fixed-height (149) row of the order details list, built once from a book description, a cart
 * item and a price. Nothing changes after construction. The top part places a 62-wide cover beside
 * the title with its price and the ISBN13 and ISBN10 pairs. Below it come the quantity and
 * condition pairs, with a faint 1-high line at the bottom edge.
 */
using Misalio.Core.Services;
using Misalio.Model;
using Widgets.Core;
using Widgets.Ext;
using Misalio.Core.Models;

namespace CalroVio.NewPages
{
    internal class OrderDetailsItemWidget : OverflowWidget
    {
        public OrderDetailsItemWidget(ImageRepository imageRepository, BookDescription desc, CartItem2 item, double price)
        {
            // row 1
            var title = new TextWidget { Text = desc.Title, Font = imageRepository.OpenSans600, FontSize = 16, Ellipsize = true, HorizontalTextAlignment = TextAlignment.Near, };
            // The price hugs its actual width, so the title takes the rest of the row and is cut
            // with an ellipsis when long.
            var priceWidget = new TextWidget { Text = price.ToUsdString(), Font = imageRepository.OpenSans600, FontSize = 16, Constraints = { UseActualWidth = true }, }.AutoHug();
            var titleRow = new HorizontalGridWidget { Widgets = [title, priceWidget] };
            // row 2
            var isbn13Pair = new KeyValuePairWidget { LabelText = "ISBN13", ValueText = item.ISBN13.Value };
            var isbn10Pair = new KeyValuePairWidget { LabelText = "ISBN10", ValueText = desc.ISBN10 };
            var grid = new VerticalGridWidget { Spacing = 3, Widgets = [titleRow, isbn13Pair, isbn10Pair] };
            // row 3
            var imageWidget = new ImageWithAutoLoadWidget(imageRepository) { ImageUrl = desc.ImageUrl, Constraints = { Width = 62 } };
            var bookRow = new HorizontalGridWidget { Spacing = 10, Widgets = [imageWidget, grid], Constraints = { Height = 78 } };
            // row 4
            var quantityPair = new KeyValuePairWidget { LabelText = "Quantity", ValueText = item.Quantity.ToString() };
            var conditionPair = new KeyValuePairWidget { LabelText = "Condition", ValueText = ConditionTypesExt.ToHumanString(item.Condition) };
            var orderGrid = new VerticalGridWidget { Spacing = 2, Widgets = [quantityPair, conditionPair] };
            // vertical
            var vertical = new VerticalGridWidget
            {
                Padding = new Thickness(0, 0, 0, 24),
                Spacing = 10,
                Widgets = [bookRow, orderGrid],
            };
            // border
            var border = new BorderWidget { FillColor = new RgbaColor(0, 0, 0, 25), Constraints = { Bottom = 0, Height = 1 } };

            Widgets = [vertical, border];
            Constraints.Height = 149;
        }
    }
}
