/*
 * Builds the blue top bar: a title, a flash toggle on the left and a cart control on the right,
 * with the bar height extended by the top safe-area inset. The cart switches between a plain icon
 * when empty and a white pill with a count badge and price. The pill's width is recomputed from
 * the price text and can be animated open.
 */
using System;
using Services;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class TopMenuWidget : TopMenuBaseWidget
{
	public const float ContentHeight = 44;

	private readonly ImageRepository _imageRepository;
	private readonly ButtonWidget _cartEmpty;
	private readonly OverflowWidget _cartFull;
	private readonly TextWidget _count;
	private readonly TextWidget _price;

	public TopMenuWidget(ImageRepository imageRepository, IPlatformInfo platformInfo, string title, Action<bool> toggleFlash, Action openCart)
	{
		_imageRepository = imageRepository;

		float statusBarHeigh = (float)platformInfo.SafeAreaInsetsTop;

		// Pulled up by its own corner radius, so the rounded top edge lies above the bar.
		var bg = new BorderWidget
		{
			FillColor = (82, 190, 255),
			Radius = 6,
			Constraints =
			{
				Top = -6
			}
		};

		var name = new TextWidget
		{
			Text = title,
			TextColor = (255, 255, 255),
			FontSize = 17,
			Font = imageRepository.OpenSans600,
			Constraints =
			{
				Height = ContentHeight,
				Bottom = 0
			}
		};

		IImage flashOn = imageRepository.GetImage("flash_on.png");
		IImage flashOff = imageRepository.GetImage("flash_off.png");
		// Local state captured by the click lambda; the bar starts with the off icon and does not
		// call toggleFlash until the first tap.
		bool flashState = false;
		var flash = new ButtonWidget
		{
			Icon = flashOff,
			IconSize = (24, 24),
			Constraints =
			{
				Size = (ContentHeight, ContentHeight),
				Left = 0,
				Bottom = 0
			}
		};
		flash.ClickAction = () =>
		{
			flashState = !flashState;
			flash.Icon = flashState ? flashOn : flashOff;
			toggleFlash(flashState);
		};

		var cart = new ButtonWidget
		{
			Icon = imageRepository.GetImage("tab_cart_white.png"),
			IconSize = (24, 24),
			Constraints =
			{
				Size = (ContentHeight, ContentHeight),
				Right = 0,
				Bottom = 0
			},
			ClickAction = openCart
		};
		_cartEmpty = cart;

		var cartBox = new ButtonWidget
		{
			BorderFillColor = (255, 255, 255),
			BorderRadius = 12,
			ClickAction = openCart
		};

		var cartIcon = new ImageWidget
		{
			Image = imageRepository.GetImage("tab_cart_blue2.png"),
			Constraints =
			{
				Size = (24, 24),
				Left = 4
			}
		};

		var cartDecoration = new BorderWidget
		{
			FillColor = (220, 78, 65),
			Radius = 7,
			Constraints =
			{
				Size = (14, 14),
				Left = 17,
				Bottom = 15
			}
		};

		_count = new TextWidget
		{
			TextColor = (255, 255, 255),
			FontSize = 9,
			Font = imageRepository.OpenSans600,
			Constraints =
			{
				Size = (24, 24),
				Left = 12,
				Bottom = 10
			}
		};

		_price = new TextWidget
		{
			TextColor = (82, 190, 255),
			FontSize = 14,
			Font = imageRepository.OpenSans600,
			HorizontalTextAlignment = TextAlignment.Left,
			Constraints =
			{
				Left = 33
			}
		};

		// Starts collapsed at 31 wide; UpdateCart widens it to fit the price, which sits 33 from
		// the left.
		_cartFull = new OverflowWidget
		{
			Visible = false,
			Constraints =
			{
				Size = (31, 31),
				Right = 11,
				Bottom = 8
			},
			Widgets =
			[
				cartBox,
				cartIcon,
				_price,
				cartDecoration,
				_count
			]
		};

		Constraints.Height = ContentHeight + statusBarHeigh;
		Constraints.Top = 0;

		Widgets =
		[
			bg,
			name,
			flash,
			_cartEmpty,
			_cartFull,
		];

		// Puts the bar in the empty-cart state without animation.
		UpdateCart(0, 0, false);
	}

	public void UpdateCart(int count, double price, bool animated)
	{
		if(count == 0)
		{
			_cartEmpty.Visible = true;
			_cartFull.Visible = false;
		}
		else
		{
			// Animation plays only when the pill appears from hidden; updates while it is already
			// visible jump straight to the new width.
			if (_cartFull.Visible)
			{
				animated = false;
			}

			_count.Text = count.ToString();
			_price.Text = $"${price:0.00}";

			_cartEmpty.Visible = false;
			_cartFull.Visible = true;

			const int min = 31;
			// Price left offset plus its measured width plus 6 padding: a price text 40 wide gives
			// 79, animated up from the collapsed 31.
			float max = 33 + _imageRepository.MeasureText(_price).width + 6;
			if(!animated)
			{
				_cartFull.Constraints.Width = max;
				Layout();
			}
			else
			{
				new Animation()
					.WithDuration(400)
					.WithBounds(min, max)
					.WithEasing(Animation.EaseOutBack)
					.WithBegin(() =>
					{
					})
					.WithCallback((dt) =>
					{
						// Width is truncated to whole units on every frame and the bar is laid out
						// again.
						_cartFull.Constraints.Width = (int)dt;
						Layout();
					})
					.Play();
			}
		}
	}
}
