/*
 * Builds a white card popup showing one book's cover, title, ISBN-13 and price above a green
 * "Added to cart" banner. The constructor builds the whole widget tree once and keeps only the
 * widgets whose content changes per book as fields. The write-only Info property then rewrites
 * those widgets in place, so nothing is rebuilt between showings. The cover widget receives the
 * image repository at construction and later only a URL.
 */
using Misalio.Core.Services;
using CalroVio;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
	internal class BookAddedToCartPopupWidget : AutoHidePopupWidget
	{
		/// <summary>
		/// These four are the only children kept as fields, because Info rewrites them; every other
		/// widget stays as built.
		/// </summary>
		private readonly ImageWithAutoLoadWidget _image;
		private readonly Widgets.Core.TextWidget _title;
		private readonly Widgets.Core.TextWidget _price;
		private readonly Widgets.Core.TextWidget _isbn;

		public BookAddedToCartPopupWidget(ImageRepository imageRepository)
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
			// Pairs a light tinted rounded backdrop with the cover in a column fixed at 54 wide,
			// left of the text labels.
			var imageWrapper = new OverflowWidget
			{
				Widgets = (imageBackground, _image),
				Constraints = {Width = 54},
			};
			_title = new Widgets.Core.TextWidget
			{
				Text = "fjhasgdkfjh asjhdfgkaj ajsdf hsagduyy hsdgajhs",
				TextColor = (40, 40, 40),
				Font = imageRepository.Normal,
				FontSize = 16,
				Ellipsize = true,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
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
			// Puts the fixed "ISBN13: " label and the ISBN value side by side in a row 20 high.
			var hIsbnGrid = new HorizontalGridWidget
			{
				Widgets = (isbnText, _isbn),
				Constraints = { Height = 20 }
			};
			// Has no initial text, so the price line stays empty until Info is set.
			_price = new Widgets.Core.TextWidget
			{
				TextColor = (40, 40, 40),
				FontSize = 18,
				Font = imageRepository.OpenSans600,
				HorizontalTextAlignment = TextAlignment.Start,
				Constraints = {Height = 28},
			};
			var vLabelsGrid = new VerticalGridWidget
			{
				Widgets = (_title, hIsbnGrid, _price),
			};
			var addedHGrid = new HorizontalGridWidget
			{
				Spacing = 8,
				Widgets = (imageWrapper, vLabelsGrid)
			};

			var addedBorder = new BorderWidget
			{
				FillColor = ImageRepository.ColorGreen15,
				Radius = 3,
			};
			var addedImage = new ImageWidget
			{
				Image = imageRepository.GetImage("icon_green_ok.png"),
				Constraints = { Size = (24, 24) },
				ImageAlignment = ImageAlignment.Center,
			};
			var addedText = new Widgets.Core.TextWidget
			{
				Text = "Added to cart",
				TextColor = ImageRepository.ColorGreen,
				FontSize = 16,
				StyleId = "semi-bold",
				Multiline = true,
			}.AutoHug();
			var addedHStack = new HorizontalStackWidget
			{
				Spacing = 10,
				Widgets = (addedImage, addedText),
			};
			var addedOverflow = new OverflowWidget
			{
				Widgets = (addedBorder, addedHStack),
				Constraints = { Height = 32 },
			};

			// Stacks the book row above the 32-high banner with 8 between them, inside 16 of
			// padding.
			var vMainGrid = new VerticalGridWidget
			{
				Spacing = 8,
				Padding = 16,
				Widgets = (addedHGrid, addedOverflow)
			};

			// The outer layer combines the white rounded background with the content, inset 15 on
			// the left and right and 8 from the top, at a fixed height of 146.
			var contentOverflow = new OverflowWidget
			{
				Widgets = (background, vMainGrid),
				Constraints =
				{
					LeftRight = 15,
					Top = 8, 
					Height = 146,
				}
			};

			Widgets = contentOverflow;
		}

		/// <summary>
		/// Write-only. Each assignment overwrites the title, ISBN and price text and swaps the
		/// cover URL, and nothing is cleared first. The price arrives as a double and is turned
		/// into display text by AKUtils2.ToUsdString.
		/// </summary>
		public (BookDescription Info, double Price) Info
		{
			set
			{
				_title.Text = value.Info.Title;
				_isbn.Text = value.Info.ISBN13;
				_price.Text = AKUtils2.ToUsdString(value.Price);
				_image.ImageUrl = value.Info.ImageUrl;
			}
		}
	}
}
