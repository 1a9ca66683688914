/*
 * Shows a one-line cart summary as a horizontal run of texts: an over-limit counter, the item
 * count, a fixed "total " label and the total price. The page fills it through SetInfo whenever
 * the cart totals change.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class CartDetailsWidget : OverflowWidget
{
    private readonly TextWidget _red;
    private readonly TextWidget _items;
    private readonly TextWidget _price;

    public CartDetailsWidget()
    {
        _red = new TextWidget
        {
            StyleId = "bold",
            TextColor = AKUtils2.RgbColor(219, 68, 55),
            FontSize = 16
        }.AutoHug();
        _items = new TextWidget
        {
            TextColor = AKUtils2.RgbColor(102),
            FontSize = 14,
        }.AutoHug();
        var totalLabel = new TextWidget
        {
            Text = "total ",
            TextColor = AKUtils2.RgbColor(204),
            FontSize = 14,
        }.AutoHug();
        _price = new TextWidget
        {
            StyleId = "bold",
            TextColor = AKUtils2.RgbColor(51, 51, 51),
            FontSize = 16
        }.AutoHug();
        Widgets = new HorizontalStackWidget
        {
            Widgets = [_red, _items, totalLabel, _price]
        };

        Constraints.Height = 39;
    }

    internal void SetInfo(double totalPrice, int totalQuantity)
    {
        _red.Text = GetRedText(totalQuantity);
        _items.Text = GetTextForItems(totalQuantity);
        _price.Text = totalPrice.ToUsdString();
    }

    /// <summary>
    /// Stays empty up to 100 items. For 120 it returns "120/100".
    /// </summary>
    private static string GetRedText(int totalQuantity)
    {
        int quantity = totalQuantity;
        return quantity <= 100 ? "" : $"{quantity}/100";
    }

    /// <summary>
    /// Examples: 1 gives "1 item, " and 5 gives "5 items, ". Above 100 the number is left out here,
    /// because the red text already shows it.
    /// </summary>
    private static string GetTextForItems(int totalQuantity)
    {
        int quantity = totalQuantity;
        return quantity switch
        {
            1 => "1 item, ",
            _ when quantity <= 100 => $"{quantity} items, ",
            _ => " items, "
        };
    }
}
