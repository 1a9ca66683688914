/*
 * Shows a list of items as fixed-height rows inside a scrollable container. Setting ItemsSource
 * rebuilds every row at once through DataTemplate, stacks the rows at multiples of ItemHeight, and
 * sizes the container to fit them. When the list's size changes, row positions and widths are
 * applied again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Utils;
using Widgets.Core;

namespace Widgets.Ext;

/// <summary>
/// Список c возможностью добавления и ремувов с анимацией
/// </summary>
public class ListWidget : ScrollWidget
{
    private readonly ContainerWidget _containerWidget;
    private CancellationTokenSource _cts;

    private readonly List<object> _itemsSource = [];

    public IEnumerable<object> ItemsSource
    {
        // Returns a new list, so changes to the result do not reach the stored items.
        get => _itemsSource.ToList();
        set => SetItemsSource(value);
    }
    
    public float ItemHeight = 20;
    public Func<object, CancellationToken, AWidget> DataTemplate;

    public ListWidget()
    {
        Content = _containerWidget = new();
        SizeValue.Changed += OnPositionChanged;
    }

    private void SetItemsSource(IEnumerable<object> value)
    {
        _itemsSource.Clear();
        _itemsSource.AddRange(value);

        _containerWidget.Height = _itemsSource.Count * ItemHeight;

        // A new token is created for this build and passed to every DataTemplate call.
        var ct = Cts.NewCts(ref _cts).Token;
        _containerWidget.Widgets = null;

        var buffer = new List<AWidget>();
        for (var i = 0; i < _itemsSource.Count; i++)
        {
            var item = _itemsSource[i];
            // If DataTemplate is null or returns null, a TextWidget naming the item is used
            // instead.
            var widget = DataTemplate?.Invoke(item, ct) ??
                         new TextWidget { Text = $"Not found {item}" };
            // Row i sits at i * ItemHeight. With ItemHeight 20, the fourth row is at y 60 and the
            // container is count * 20 high.
            widget.Position = (0, i * ItemHeight);
            widget.Size = (Width, ItemHeight);
            buffer.Add(widget);
        }

        _containerWidget.Widgets = buffer.ToImmutableList();
        // hack, нужно триггернуть пересоздание визуала
        Content = null;
        Content = _containerWidget;

        OnPositionChanged();
    }

    /// <summary>
    /// Expects the container to hold one child per item, in item order, as SetItemsSource leaves
    /// it. Width is read again here, so rows follow resizes.
    /// </summary>
    private void OnPositionChanged()
    {
        for (var i = 0; i < _itemsSource.Count; i++)
        {
            var widget = _containerWidget.Widgets[i];
            widget.Position = (0, i * ItemHeight);
            widget.Size = (Width, ItemHeight);
        }
    }
}
