/*
 * Builds a blue top bar with a centred title and an optional back button. The button is only shown
 * after BackArrowAction is set.
 */
using System;
using System.Linq;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
	class DefaultTopMenuWidget: TopMenuBaseWidget
	{
		public const float ContentHeight = 44;
		
		private readonly TextWidget _title;
		private readonly ButtonWidget _backButton;

		public string Title
		{
			get => _title.Text;
			set => _title.Text = value;
		}

		public Action BackArrowAction
		{
			set
			{
				// Removing the button before appending it keeps a single copy, placed last, when
				// the setter runs more than once.
				Widgets = Widgets.Where(it => it != _backButton).Concat(new [] { _backButton }).ToImmutableList();
				_backButton.ClickAction = value;
			}
		}

		public DefaultTopMenuWidget(ImageRepository imageRepository)
		{
			// Top = -6 equals Radius, so the upper rounded corners sit above the widget's bounds.
			var bg = new BorderWidget()
			{
				FillColor = ImageRepository.ColorBlueMain,
				Radius = 6,
				Constraints = { Top = -6 }
			};
			
			_title = new TextWidget()
			{
				TextColor = RgbaColor.FromRgb(0xffffff),
				FontSize = 17,
				Font = imageRepository.OpenSans600,
				Constraints =
				{
					Height = ContentHeight,
					Bottom = 0,
				}
			};
			
			_backButton = new ButtonWidget()
			{
				IconSize = new Vector2(24, 24),
				Icon = imageRepository.GetImage("menu_back_arrow.png"),
				Constraints =
				{
					Left = 0,
					Bottom = 0,
					Size = (ContentHeight, ContentHeight),
				}
			};

			Widgets = (bg, _title);
		}
	}
}
