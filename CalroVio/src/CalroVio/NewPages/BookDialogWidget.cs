/*
 * Shows a card for one book with its cover, title, both ISBNs, an earnings line, an "Add to cart"
 * button and a close cross. Setting Info stores the view model, copies its text into the labels
 * and starts loading the cover asynchronously. Confirming passes the stored ISBN-13 to the
 * onConfirmBook callback. The cross, or a click caught by the dialog-level gesture, calls
 * onCancelBook. Either path clears the stored book and hides the dialog, so Info must be set again
 * before the next showing.
 */
using System;
using Misalio.Core.Services;
using Widgets.Ext;
using Utils;
using Widgets.Core;

namespace CalroVio.NewPages
{
	internal class BookDialogWidget : OverflowWidget
	{
		/// <summary>
		/// TextColor1 is black at alpha 204 and is used for values. TextColor2 is black at alpha
		/// 102 and is used for key labels.
		/// </summary>
		public static readonly RgbaColor TextColor1 = (0, 0, 0, 204);
		public static readonly RgbaColor TextColor2 = (0, 0, 0, 102);

		private readonly ImageRepository _imageRepository;
		private readonly Action<ISBN> _onConfirmBook;
		private readonly Action _onCancelBook;
		private readonly ImageWidget _image;
		private readonly Widgets.Core.TextWidget _title;
		private readonly Widgets.Core.TextWidget _youEarn;
		private readonly Widgets.Core.TextWidget _isbn13;
		private readonly Widgets.Core.TextWidget _isbn10;
		/// <summary>
		/// The book currently shown. Null means none, and OnConfirmBook skips the callback in that
		/// case.
		/// </summary>
		BookViewModel _info;

		public BookDialogWidget(ImageRepository imageRepository, Action<ISBN> onConfirmBook, Action onCancelBook)
		{
			_imageRepository = imageRepository;
			_onConfirmBook = onConfirmBook;
			_onCancelBook = onCancelBook;

			var background = new BorderWidget
			{
				Radius = 6,
				FillColor = (255, 255, 255),
			};
			_image = new ImageWidget
			{
				ImageAlignment = ImageAlignment.Center,
				Constraints = { Width = 70 },
			};
			_title = new TextWidget
			{
				TextColor = TextColor1,
				FontSize = 16,
				Ellipsize = true,
				HorizontalTextAlignment = TextAlignment.Start,
				Constraints = { Right = 25 },
			};
			_youEarn = new TextWidget
			{
				TextColor = TextColor1,
				FontSize = 14,
				Font = imageRepository.OpenSans600,
				HorizontalTextAlignment = TextAlignment.Start,
			};
			var infoStack = new VerticalGridWidget
			{
				Widgets = (_title, CreateTextPair("ISBN13: ", out _isbn13), CreateTextPair("ISBN10: ", out _isbn10), _youEarn),
			};
			var hbox = new HorizontalGridWidget
			{
				Widgets = (_image, infoStack),
				Spacing = 5,
				Constraints = { Height = 85 },
			};
			var addToCart = new ButtonWidget
			{
				Text = "Add to cart",
				TextColor = (255, 255, 255),
				BorderFillColor = ImageRepository.ColorBlueMain,
				BorderRadius = 6,
				ClickAction = OnConfirmBook,
				Constraints = {Height = 48},
			};
			var vContent = new VerticalGridWidget
			{
				Widgets = (hbox, addToCart),
				Spacing = 20,
				Padding = 15,
			};

			var close = new ButtonWidget
			{
				Icon = imageRepository.GetImage("close_dialog_cross.png"),
				Constraints =
				{
					Size = (30, 30),
					Top = 10,
					Right = 10,
				},
				ClickAction = OnCancel,
			};

			// The card registers its own click gesture with a null action, while the dialog as a
			// whole registers OnCancel at the end of the constructor.
			var root = new OverflowWidget
			{
				Widgets = (background, vContent, close),
				Gestures = { new SimpleClickGesture(null) },
				Constraints =
				{
					Top = 69,
					Height = 183,
					LeftRight = 15,
				}
			};

			Widgets = root;

			// Added to the dialog's own gestures after Widgets is assigned; a click it receives
			// cancels the dialog.
			Gestures.Add(new SimpleClickGesture(OnCancel));
		}

		/// <summary>
		/// Reads the ISBN through Info before _info is cleared, so this order matters: clearing
		/// first would always skip the callback. The dialog hides even when no book was set.
		/// </summary>
		private void OnConfirmBook()
		{
			if (_info != null)
			{
				_onConfirmBook(Info.ISBN13);
			}
			_info = null;
			Visible = false;
		}

		/// <summary>
		/// Calls the cancel callback whether or not a book is shown.
		/// </summary>
		private void OnCancel()
		{
			_onCancelBook();
			_info = null;
			Visible = false;
		}

		/// <summary>
		/// Builds a key/value row. The key gets a fixed caption in TextColor2 and is hugged through
		/// the repository, and the empty value widget is handed back through out for Info to fill.
		/// </summary>
		private HorizontalGridWidget CreateTextPair(string name, out Widgets.Core.TextWidget value)
		{
			var key = new TextWidget
			{
				Text = name,
				TextColor = TextColor2,
				FontSize = 14,
				HorizontalTextAlignment = TextAlignment.Start,
			};
			_imageRepository.Hug(key);
			value = new TextWidget
			{
				TextColor = TextColor1,
				FontSize = 14,
				HorizontalTextAlignment = TextAlignment.Start,
			};
			return new HorizontalGridWidget
			{
				Widgets = (key, value),
			};
		}

		/// <summary>
		/// Assigning null only clears the stored book. The labels and image keep their previous
		/// content until a non-null value arrives.
		/// </summary>
		public BookViewModel? Info
		{
			get => _info;
			set
			{
				_info = value;
				if (value != null)
				{
					_title.Text = value.Title;
					_isbn13.Text = value.ISBN13.Value;
					_isbn10.Text = value.ISBN10.Value;
					_youEarn.Text = value.YouEarnText;
					LoadImage();
				}
			}
		}

		/// <summary>
		/// Clears the image first so the previous cover does not linger. After the await, it
		/// compares the URL with the current book's: if Info changed from book A to B while A's
		/// cover was loading, A's result is dropped. An empty or missing URL leaves the image
		/// blank.
		/// </summary>
		private async void LoadImage()
		{
			_image.Image = null;
			var url = _info?.ImageUrl;
			if (string.IsNullOrEmpty(url))
				return;
			var image = await _imageRepository.LoadImageAsync(url);
			if (_info?.ImageUrl == url)
			{
				_image.Image = image;
			}
		}
	}
}
