/*
 * Builds a white top bar whose title and optional back button sit in a host placed below the
 * safe-area inset. The bar's own height is set to the inset plus the 44-unit content row.
 */
using System;
using System.Linq;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
	class DefaultWhiteTopMenuWidget: TopMenuBaseWidget
	{
		public const float ContentHeight = 44;
		
		private readonly TextWidget _title;
		private readonly ButtonWidget _backButton;
		private readonly OverflowWidget _host;

		public string Title
		{
			get => _title.Text;
			set => _title.Text = value;
		}

		public Action BackArrowAction
		{
			set
			{
				// The button goes into _host, not the bar, so it shares the title's offset below
				// the safe area.
				_host.Widgets = _host.Widgets.Where(it => it != _backButton).Concat(new [] { _backButton }).ToImmutableList();
				_backButton.ClickAction = value;
			}
		}

		public DefaultWhiteTopMenuWidget(ImageRepository imageRepository, float safeAreaTop)
		{
			var bg = new BorderWidget()
			{
				FillColor = RgbaColor.FromRgb(0xffffff),
			};
			
			_title = new TextWidget()
			{
				TextColor = (RgbaColor)0xccu,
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
				IconSize = new Vector2(30, 30),
				Icon = imageRepository.GetImage("view_arrow_back.png"),
				Constraints =
				{
					Left = 0,
					Bottom = 0,
					Size = (ContentHeight, ContentHeight),
				}
			};

			// The host is shifted down by safeAreaTop while the white background spans the whole
			// bar, inset included.
			_host = new OverflowWidget()
			{
				Widgets = _title,
				Constraints = { Top = safeAreaTop }
			};

			Widgets = (bg, _host);
			
			// For example, safeAreaTop 20 gives a bar 64 units tall.
			Constraints.Height = safeAreaTop + ContentHeight;
		}
	}
}
