/*
 * Builds the cards of an order list. Each MyOrdersItemWidget stacks one MyOrdersItemLineWiget row
 * per order field, then an optional dispute alert line. When the order allows it, a recalculate
 * button and a note follow. All of this sits on a white bordered button that passes the order to
 * onClick. GetColorsFor picks the left colour strip and the status text colour. The card's height
 * follows the content's measured size, so it grows or shrinks with the optional lines.
 */
using Misalio;
using Misalio.Core;
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages
{
    class MyOrdersItemLineWiget : OverflowWidget
    {
        /// <summary>
        /// One 20-point row: a grey label aligned left and the value in the given colour aligned
        /// right.
        /// </summary>
        public MyOrdersItemLineWiget(string name, string value, RgbaColor color)
        {
            Height = 20f;
            var nameWidget = new TextWidget
            {
                Text = name,
                TextColor = (RgbaColor)0x999999FF,
                FontSize = 14f,
                HorizontalTextAlignment = global::Widgets.Core.TextAlignment.Left
            };
            var valueWidget = new TextWidget
            {
                StyleId = "semi-bold",
                Text = value,
                TextColor = color,
                FontSize = 14f,
                HorizontalTextAlignment = global::Widgets.Core.TextAlignment.Right
            };
            Widgets = (nameWidget, valueWidget);
        }
    }

    class MyOrdersItemWidget : OverflowWidget
    {
        private static readonly RgbaColor Black = (RgbaColor)(0, 0, 0);
        private static readonly RgbaColor Blue = ImageRepository.ColorBlueMain;
        private static readonly RgbaColor Green = ImageRepository.ColorGreen;
        private static readonly RgbaColor Orange = ImageRepository.ColorOrange;
        private static readonly RgbaColor Red = ImageRepository.ColorRed;

        /// <summary>
        /// Kept so callers can tell which order a card shows.
        /// </summary>
        public readonly OrderListResponse.Result.OrderData Order;

        public MyOrdersItemWidget(ImageRepository imageRepository, OrderListResponse.Result.OrderData order, Action<OrderListResponse.Result.OrderData> onClick, Action<OrderListResponse.Result.OrderData> onRecalculate)
        {
            Order = order;
            // Starting size only; the subscription below replaces the height once the content
            // reports its size.
            Size = (300, 250f);
            var (statusColor, orderNamecolor) = GetColorsFor(order);

            // An 18-point strip at the left edge. The button starts 3 points in, so the strip
            // shows as a thin coloured edge beside it.
            var statusLine = new BorderWidget
            {
                FillColor = statusColor,
                Radius = 6,
                Constraints = { Left = 0f, Width = 18f, TopBottom = 1f }
            };

            var button = new ButtonWidget
            {
                BorderFillColor = (RgbaColor)(255, 255, 255),
                BorderStrokeColor = (RgbaColor)(0, 0, 0, 25),
                BorderStrokeThickness = 1,
                BorderRadius = 6,
                Constraints = { Left = 3f },
                Command = { () => onClick(order) },
            };

            var items = new List<AWidget>
            {
                new MyOrdersItemLineWiget("Order#", order.orderId, Blue),
                new MyOrdersItemLineWiget("Order placed:", order.orderPlaced, Black),
                new MyOrdersItemLineWiget("Items:", order.items.Sum(it => it.count).ToString(), Black),
                new MyOrdersItemLineWiget("Shiped by:", order.shipBy, Black),
                new MyOrdersItemLineWiget("Status:", order.GetStatus().ToHumanString(), orderNamecolor),
                new MyOrdersItemLineWiget("Total:", order.price.ToUsdString(), Black)
            };

            // Open dispute messages take priority. With 2 open and 5 closed the line reads "2
            // Alert" in red; with 0 open and 5 closed it reads "5 Alert" in blue. With neither,
            // the line is left out.
            var totalOpenedMessages = order.items.Sum(it => it.openedDisputeMessages);
            var totalClosedMessages = order.items.Sum(it => it.closedDisputeMessages);
            if (totalOpenedMessages > 0 || totalClosedMessages > 0)
            {
                // The icon is chosen by comparing this colour with Red, so the icon always matches
                // the text colour.
                var disputeMessageColor = totalOpenedMessages > 0 ? Red : Blue;

                items.Add(new HorizontalStackWidget
                {
                    Spacing = 4f,
                    Constraints = { UseActualWidth = true, Height = 20f },
                    Widgets = (new TextWidget
                    {
                        Text = $"{(totalOpenedMessages > 0 ? totalOpenedMessages : totalClosedMessages)} Alert",
                        TextColor = disputeMessageColor,
                        FontSize = 14f,
                        Font = imageRepository.OpenSans600
                    }.AutoHug(), new ImageWidget
                    {
                        Constraints = { Size = (20f, 20f) },
                        Image = imageRepository.GetImage(disputeMessageColor == Red ? "my_orders_alert_icon_red.png" : "my_orders_alert_icon_blue.png"),

                    })
                });
            }

            // Adds a 46-point button that calls onRecalculate with this order, followed by a
            // wrapping grey note.
            if (order.allowToRecalculate)
            {
                items.Add(new ButtonWidget
                {
                    Text = "Recalculate",
                    BorderRadius = 6,
                    BorderStrokeColor = (RgbaColor)0xD4E8FEFF,
                    StyleId = "Secondary",
                    Constraints = { Top = 14f, Height = 46f },
                    Command = { () => onRecalculate(order) },
                });

                items.Add(new TextWidget
                {
                    Text = "Recalculate to enable order ith an extended shipping date",
                    TextColor = (RgbaColor)0x999999FF,
                    Multiline = true,
                    Font = imageRepository.OpenSans400,
                    FontSize = 14
                }.AutoWrap());
            }

            var content = new VerticalStackWidget
            {
                Spacing = 2f,
                Padding = 16f,
                Widgets = items.ToImmutableList()
            };

            // Keeps the card's height equal to the content's measured height whenever that size
            // changes.
            content.SizeValue.Subscribe(sz => Height = sz.Y);

            Widgets = (statusLine, button, content);
        }

        /// <summary>
        /// Canceled, on-hold and paid orders use one colour for both the strip and the status text.
        /// Any other status gets a blue strip with black status text.
        /// </summary>
        private static (RgbaColor statusColor, RgbaColor orderNamecolor) GetColorsFor(OrderListResponse.Result.OrderData order)
        {
            var status = order.GetStatus();
            switch (status)
            {
                case OrderStatus.Canceled:
                    return (Red, Red);
                case OrderStatus.OnHold:
                    return (Orange, Orange);
                case OrderStatus.Paid:
                    return (Green, Green);
                default:
                    return (Blue, Black);
            }
        }
    }
}
