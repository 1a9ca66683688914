/*
 * Shows an error toast: an optional black message above a red line with a warning icon. Set
 * chooses which lines appear by replacing the grid's children.
 */
using Widgets.Ext;

namespace CalroVio.NewPages
{
	internal class ErrorToastWidget : AutoHidePopupWidget
	{
		private readonly Widgets.Core.TextWidget _black;
		private readonly Widgets.Core.TextWidget _red;
		private readonly HorizontalStackWidget _lineRed;
		/// <summary>
		/// Kept as a field so Set can replace its children.
		/// </summary>
		private VerticalGridWidget _vertical;
		public ErrorToastWidget(ImageRepository imageRepository)
		{
			var background = new BorderWidget
			{
				FillColor = (255, 255, 255),
				Radius = 6
			};

			_black = new Widgets.Core.TextWidget
			{
				TextColor = (0, 0, 0),
				FontSize = 16,
			};
			var image = new ImageWidget
			{
				Image = imageRepository.GetImage("icon_red_warning.png"),
				Constraints = {Size = (24, 24)},
			};
			_red = new Widgets.Core.TextWidget
			{
				TextColor = ImageRepository.ColorRed,
				Font = imageRepository.OpenSans600,
				FontSize = 16,
				Constraints = {Top = 0},
			};
			_red.AutoHug();
			_lineRed = new HorizontalStackWidget
			{
				Spacing = 2,
				Widgets = (image, _red),
				Constraints = { UseActualWidth = true },
			};
			_vertical = new VerticalGridWidget
			{
				Spacing = 16,
				Padding = 24,
				Widgets = (_black, _lineRed)
			};

			var overflow = new OverflowWidget
			{
				Widgets = (background, _vertical),
				Constraints =
				{
					LeftRight = 15,
					Height = 110,
					Top = 8,
				}
			};

			Widgets = overflow;
		}

		/// <summary>
		/// A null black text shows only the red line; otherwise both lines appear. _black keeps its
		/// old text while hidden, and the card stays 110 high either way.
		/// </summary>
		public void Set(string? black, string? red)
		{
			if (black == null)
			{
				_red.Text = red;
				_vertical.Widgets = _lineRed;
			}
			else
			{
				_black.Text = black;
				_red.Text = red;
				_vertical.Widgets = (_black, _lineRed);
			}
		}
	}
}
