/*
 * Builds a popup for a book that is already in the cart. It shows the cover, a title of up to two
 * lines and the ISBN-13 above a green banner that reports the new quantity. As in the
 * added-to-cart popup, the constructor builds the tree once and the write-only Info property
 * refreshes the title, ISBN, message and cover URL in place. The banner text comes from
 * MessageFormat filled with the cart item's quantity.
 */
using Misalio.Core.Services;
using Misalio.Model;
using CalroVio;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
	internal class BookQuantityIncreasedPopupWidget : AutoHidePopupWidget
	{
		/// <summary>
		/// A two-line template where {0} takes the quantity; a quantity of 3 gives "Already in your
		/// cart." then "Quantity increased to 3.".
		/// </summary>
		private const string MessageFormat = "Already in your cart.\nQuantity increased to {0}.";
		private readonly ImageWithAutoLoadWidget _image;
		private readonly Widgets.Core.TextWidget _title;
		private readonly Widgets.Core.TextWidget _isbn;
		private readonly Widgets.Core.TextWidget _messageText;

		public BookQuantityIncreasedPopupWidget(ImageRepository imageRepository)
		{
			var background = new BorderWidget
			{
				Radius = 6,
				FillColor = (255, 255, 255),
			};
			var imageBackground = new BorderWidget
			{
				FillColor = (242, 245, 250),
				Radius = 3,
			};
			_image = new ImageWithAutoLoadWidget(imageRepository)
			{
				ImageAlignment = ImageAlignment.Center,
			};
			var imageWrapper = new OverflowWidget
			{
				Widgets = (imageBackground, _image),
				Constraints = { Width = 54 },
			};
			// Measures a two-line sample of tall and descending letters at size 16 in the title's
			// font, giving the height of two lines. The title is fixed to that height, so a longer
			// title wraps and is ellipsized instead of growing the card.
			var bookTitleHeight = imageRepository.Normal.MeasureText("Wbd\nqp", 16).Height;
			_title = new Widgets.Core.TextWidget
			{
				Text = "fjhasgdkfjh asjhdfgkaj\najsdf hsagduyy hsdgajhs",
				TextColor = (40, 40, 40),
				Font = imageRepository.Normal,
				FontSize = 16,
				Multiline = true,
				Ellipsize = true,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				Constraints = { Height = bookTitleHeight },
			};
			var isbnText = new Widgets.Core.TextWidget
			{
				Text = "ISBN13: ",
				TextColor = (0, 0, 0, 102),
				FontSize = 14,
				Font = imageRepository.Normal,
				HorizontalTextAlignment = TextAlignment.Start,
				Constraints = { UseActualWidth = true },
			}.AutoHug();
			_isbn = new Widgets.Core.TextWidget
			{
				Text = "9780123456789",
				TextColor = (0, 0, 0, 204),
				FontSize = 14,
				Font = imageRepository.Normal,
				HorizontalTextAlignment = TextAlignment.Start,
			};
			var hIsbnGrid = new HorizontalGridWidget
			{
				Widgets = (isbnText, _isbn),
				Constraints = { Height = 20 }
			};
			// The bare TextWidget takes a grid slot between the title and the ISBN row.
			var vLabelsGrid = new VerticalGridWidget
			{
				Widgets = (_title, new TextWidget(), hIsbnGrid),
			};
			var addedHGrid = new HorizontalGridWidget
			{
				Spacing = 8,
				Widgets = (imageWrapper, vLabelsGrid)
			};

			var messageBorder = new BorderWidget
			{
				FillColor = ImageRepository.ColorGreen15,
				Radius = 3,
			};
			var messageImage = new ImageWidget
			{
				Image = imageRepository.GetImage("icon_green_ok.png"),
				Constraints = { Size = (24, 24) },
				ImageAlignment = ImageAlignment.Center,
			};
			_messageText = new Widgets.Core.TextWidget
			{
				Text = MessageFormat,
				TextColor = ImageRepository.ColorGreen,
				FontSize = 16,
				StyleId = "semi-bold",
				Multiline = true,
			}.AutoHug();
			var messageHStack = new HorizontalStackWidget
			{
				Spacing = 10,
				Widgets = (messageImage, _messageText),
			};
			// The banner height is derived from the icon's 24-high size plus 20, giving 44,
			// instead of being a separate constant.
			var messageOverflow = new OverflowWidget
			{
				Widgets = (messageBorder, messageHStack),
				Constraints = { Height = messageImage.Constraints.Height + 20 },
			};

			var vMainGrid = new VerticalGridWidget
			{
				Spacing = 8,
				Padding = 16,
				Widgets = (addedHGrid, messageOverflow)
			};

			// The card is 166 high, 20 more than the added-to-cart popup's 146. The insets match
			// that popup.
			var contentOverflow = new OverflowWidget
			{
				Widgets = (background, vMainGrid),
				Constraints =
				{
					LeftRight = 15,
					Top = 8, 
					Height = 166,
				}
			};

			Widgets = contentOverflow;
		}

		/// <summary>
		/// Each assignment reformats the message with Item.Quantity. Until the first assignment,
		/// _messageText shows the raw template including "{0}".
		/// </summary>
		public (BookDescription Info, CartItem2 Item) Info
		{
			set
			{
				_title.Text = value.Info.Title;
				_isbn.Text = value.Info.ISBN13;
				_messageText.Text = string.Format(MessageFormat, value.Item.Quantity);
				_image.ImageUrl = value.Info.ImageUrl;
			}
		}
	}
}
