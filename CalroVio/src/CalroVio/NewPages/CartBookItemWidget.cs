/*
 * Builds one row of the seller cart for a single cart item: a cover image, a title, the ISBN, a
 * condition dropdown, a quantity dropdown, a price and a trash button. Assigning CartItem starts
 * an async load of the book description. That load fills the texts and starts a second async load
 * for the cover image. Every user action is passed to the CartPageController in Listener, which
 * owns the cart changes. Both loads check, after each await, that the row still shows the same
 * item or URL before writing, so a slower earlier load cannot overwrite a newer one.
 */
using Misalio;
using Misalio.Core.Models;
using Misalio.Core.Services;
using Misalio.Model;
using Utils;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class CartBookItemWidget : OverflowWidget
{
    private readonly TorlaToContainer _servicesContainer;

    private readonly ImageWidget _image;
    private readonly TextWidget _title;
    private readonly DropdownWidget _condition;
    private readonly DropdownWidget _quantity;
    private readonly TextWidget _price;
    private readonly TextWidget _isbn;

    private string _imageUrl;
    /// <summary>
    /// Null until CartItem is first assigned. The click and dropdown handlers read it when they
    /// fire, not when they are created.
    /// </summary>
    private CartItem2 _cartItem;

    public CartItem2 CartItem
    {
        get => _cartItem;
        // Every assignment reloads the row, even if the same item is assigned again.
        set
        {
            _cartItem = value;
            LoadDescription();
        }
    }

    public required CartPageController Listener { get; init; }

    public CartBookItemWidget(TorlaToContainer servicesContainer)
    {
        _servicesContainer = servicesContainer;
        var imageRepository = servicesContainer.ImageRepository;

        // The fixed 300x161 size and the constraints below make two columns. The image takes x 15
        // to 110, and the text column starts at x 118. The title's Right of 47 keeps it clear of
        // the 24-wide trash button at Right 15.
        Size = (300, 161);

        var imageWidget = new ImageWidget
        {
            Constraints =
            {
                Left = 15,
                Width = 95,
                Top = 24,
                Bottom = 16
            },
            ImageAlignment = ImageAlignment.Center
        };
        _image = imageWidget;

        var titleWidget = new TextWidget
        {
            Constraints =
            {
                Left = 118,
                Right = 47,
                Top = 24,
                Height = 22,
            },
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Start,
            Ellipsize = true,
            StyleId = "bold",
            FontSize = 16
        };
        _title = titleWidget;

        ButtonWidget closeWidget = new ButtonWidget
        {
            Icon = imageRepository.GetImage("trash_2_outline_48pt.png")
        }.Set(x => x.Constraints.Size = (24, 24))!
            .Set(x => x.Constraints.Top = 24)!
            .Set(x => x.Constraints.Right = 15)!
            .Set(x => x.ClickAction = () =>
            {
                // The handler reads _cartItem at click time, so it removes whichever item the row
                // shows then.
                Listener?.RemoveBook(_cartItem.ISBN13);
            });

        var lblIsbn = new TextWidget
        {
            Text = "ISBN13: ",
            HorizontalTextAlignment = TextAlignment.Start,
            FontSize = 14,
            TextColor = AKUtils2.RgbColor(0, 0, 0, 102),
        }.AutoHug();

        _isbn = new TextWidget
        {
            HorizontalTextAlignment = TextAlignment.Start,
            FontSize = 14,
            TextColor = AKUtils2.RgbColor(0, 0, 0, 204),
        }.AutoHug();

        HorizontalStackWidget isbnLine = new HorizontalStackWidget
        {
            Constraints =
            {
                Left = 118,
                Top = 50,
                Height = 20
            },
            Widgets =
            [
                lblIsbn,
                (_isbn)
            ]
        };

        var btnConditionInfo = new ButtonWidget
        {
            Constraints =
            {
                Left = 118,
                Right = 90,
                Top = 72.5f,
                Height = 18
            },
            Text = "Condition guide",
            HorizontalTextAlignment = TextAlignment.Start,
            FontSize = 14,
            TextColor = ImageRepository.ColorBlueMain,
            ClickAction = () =>
            {
                Listener?.OpenConditionInfo();
            }
        };

        _condition = new DropdownWidget(imageRepository)
        {
            Constraints =
            {
                Left = 118,
                Right = 90,
                Top = 99,
                Height = 46
            },
            Text = "Good",
            HorizontalTextAlignment = TextAlignment.Start,
        }.Set(x => x.Command.Add(() =>
        {
            Listener.ShowConditionPopup(_cartItem);
        }))!;

        // The quantity box is 67 wide at Right 15, so the condition dropdown's Right of 90 leaves
        // an 8-unit gap between them.
        _quantity = new DropdownWidget(imageRepository)
        {
            Constraints =
            {
                Width = 67,
                Right = 15,
                Top = 99,
                Height = 46
            },
            Text = "1",
            HorizontalTextAlignment = TextAlignment.Center,
        }.Set(x => x.Command.Add(() =>
        {
            Listener.ShowQuantityPopup(_cartItem);
        }))!;

        _price = new TextWidget
        {
            Constraints =
            {
                Width = 100,
                Right = 18,
                Top = 70,
                Height = 25,
            },
            HorizontalTextAlignment = TextAlignment.End,
            StyleId = "semi-bold",
            FontSize = 18,
        };

        // The nested list groups the condition guide, both dropdowns and the trash button after
        // the stacked texts.
        Widgets = new ImmutableList<AWidget>
        {
            _image,
            _title,
            isbnLine,
            _price,
            new ImmutableList<AWidget> { btnConditionInfo, _condition, _quantity, closeWidget }
        };

        // Typing a new value into the quantity box reaches the controller through
        // OnQuantityChanged.
        _quantity.TextChanged += OnQuantityChanged;
    }

    /// <summary>
    /// Returns void, so callers cannot await it. It fills the texts only after the description
    /// fetch completes.
    /// </summary>
    private async void LoadDescription()
    {
        var book = _cartItem;
        // An unassigned row keeps its placeholder texts "Good" and "1".
        if (book == null) return;

        var item = await _servicesContainer.BookInfo.GetBookDescriptionAsync(book.ISBN13, book.FirstInCart);
        // The row may have been given another item meanwhile; that item's load fills it.
        if (book != _cartItem) return;
        _title.Text = item.Title;
        _isbn.Text = book.ISBN13.Value;
        _condition.Text = book.Condition.ToHumanString();
        _quantity.Text = book.Quantity.ToString();

        LoadImage(item.ImageUrl);

        // Reads the saved price for the ISBN without awaiting, so the price appears together with
        // the other texts.
        _price.Text = _servicesContainer.BookInfo.GetPriceSaved(book.ISBN13).ToUsdString();
    }

    /// <summary>
    /// Clears the old cover right away, so a reused row never shows the previous book's image while
    /// the new one loads.
    /// </summary>
    private async void LoadImage(string url)
    {
        _image.Image = null;
        _imageUrl = url;

        var loadedImage = await _servicesContainer.ImageRepository.LoadImageAsync(url);
        // If LoadImage was called again during the await, _imageUrl holds the newer URL. This
        // result is then dropped, so the last request wins.
        if (_imageUrl == url)
        {
            _image.Image = loadedImage;
        }
    }

    /// <summary>
    /// Called by the page when a quantity of 10 or more needs free text entry instead of the popup
    /// list.
    /// </summary>
    internal void EditQuantity()
    {
        _quantity.Edit();
    }

    private void OnQuantityChanged()
    {
        // Text that does not parse as an integer, such as an empty box, sends nothing to the
        // controller.
        if (int.TryParse(_quantity.Text, out var quantity))
        {
            Listener.ChangeQuantity(CartItem, quantity);
        }
    }

}
