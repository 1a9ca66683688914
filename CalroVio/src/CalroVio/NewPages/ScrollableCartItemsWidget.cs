/*
 * Scrolls the cart's book list with the buyback help panel below it. A filler widget between them
 * pushes the help panel to the bottom when the list is short. SetBookItems rebuilds the list and
 * reuses existing item widgets where it can. GetWidgetFor finds the widget showing a given cart
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Misalio;
using Widgets.Core;
using Widgets.Ext;
using Misalio.Model;

namespace CalroVio.NewPages;

internal class ScrollableCartItemsWidget : ScrollWidget
{
    private ScrollWidget _scroll => this;
    private readonly VerticalStackWidget _listHost;
    private readonly TextWidget _space;
    /// <summary>
    /// Public so the page can wire its scanner callback.
    /// </summary>
    public readonly HowDoesBuybackWorkWidget Help;

    public ScrollableCartItemsWidget(ImageRepository imageRepository)
    {
        _listHost = new VerticalStackWidget();
        _space = new TextWidget();
        Help = new HowDoesBuybackWorkWidget(imageRepository);

        var stack = new VerticalStackWidget
        {
            Widgets = new AWidget[]
            {
                _listHost,
                _space,
                Help,
            }.ToImmutableList(),
            Gestures =
            {
                new UnfocusGesture(DropdownWidget.Unfocus)
            }
        };

        Content = stack;

        _listHost.SizeValue.Subscribe(OnScrollChanged);
        _scroll.SizeValue.Subscribe(OnScrollChanged);
    }

    /// <summary>
    /// Fills the gap so the help panel sits at the bottom. For example, scroll height 800, list 500
    /// and help 168+24+21 give a filler of 87, and the space is set to 86. A list that is taller
    /// than the view leaves a space of 1.
    /// </summary>
    void OnScrollChanged(Vector2 vector)
    {
        LayoutParamsUtils.TryGetTop(Help.Constraints, out var top);
        LayoutParamsUtils.TryGetBottom(Help.Constraints, out var bottom);
        LayoutParamsUtils.TryGetHeight(Help.Constraints, out var helpHeight);

        var helpTotalHeight = helpHeight + top + bottom;

        var fillerSize = _scroll.Height - _listHost.Height - helpTotalHeight;
        _space.Height = Math.Max(1f, fillerSize - 1);
    }

    internal void SetBookItems(
        IReadOnlyList<CartItem2> items,
        TorlaToContainer servicesContainer,
        CartPageController listener)
    {
        // Indexes the current widgets by ISBN13. If two widgets share an ISBN, the later one wins.
        var originalMap = new Dictionary<string, CartBookItemWidget>();
        foreach (var child in _listHost.Widgets)
        {
            if (child is CartBookItemWidget widget)
                originalMap[widget.CartItem.ISBN13.Value] = widget;
        }

        var widgets = new List<AWidget>();
        foreach (var item in items)
        {
            // An existing widget is reused only if it is bound to the same listener. Otherwise a
            // new widget is created. Either way, it receives the latest item.
            if (!originalMap.TryGetValue(item.ISBN13.Value, out var itemWidget) || itemWidget.Listener != listener)
                itemWidget = new CartBookItemWidget(servicesContainer) { Listener = listener };

            itemWidget.CartItem = item;
            widgets.Add(itemWidget);
        }

        _listHost.Widgets = widgets.ToImmutableList();
    }

    /// <summary>
    /// Compares items with ==. Returns the default value when no widget matches.
    /// </summary>
    internal CartBookItemWidget GetWidgetFor(CartItem2 item)
    {
        return _listHost.Widgets
            .OfType<CartBookItemWidget>()
            .Where(it => it.CartItem == item)
            .FirstOrDefault();
    }
}
