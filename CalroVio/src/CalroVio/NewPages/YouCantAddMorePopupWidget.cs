/*
 * Shows a white rounded card, inset 15 from both sides and 92 tall, with an info icon beside a
 * left-aligned message that no more of this ISBN can be added to the cart.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

class YouCantAddMorePopupWidget : AutoHidePopupWidget
{
	public YouCantAddMorePopupWidget(ImageRepository imageRepository)
	{
		var border = new BorderWidget
		{
			Radius = 6,
			FillColor = (255, 255, 255),
		};

		var icon = new ImageWidget
		{
			Image = imageRepository.GetImage("icon_blue_info.png"),
			ImageAlignment = ImageAlignment.Top,
			Constraints =
			{
				Size = (36, 36)
			}
		};

		// The embedded newline together with Multiline splits the message over two lines.
		var text = new TextWidget
		{
			Text = "You can't add more of this ISBN\nto your cart.",
			TextColor = ImageRepository.ColorBlackText80,
			HorizontalTextAlignment = TextAlignment.Left,
			FontSize = 16,
			Font = imageRepository.Normal,
			Multiline = true,
		}.AutoHug();

		var row = new HorizontalStackWidget
		{
			Spacing = 10,
			Constraints =
			{
				UseActualWidth = true
			},
			Widgets =
			[
				icon,
				text
			]
		};

		Widgets = new OverflowWidget
		{
			Constraints =
			{
				LeftRight = 15,
				Top = 8,
				Height = 92
			},
			Widgets =
			[
				border,
				row
			]
		};
	}
}
