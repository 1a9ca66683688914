/*
 * Runs a container's layout function when the container's child list or size changes, or when any
 * child's size or constraints change. Layout guards against reentry: a request made while layout
 * is running only sets a flag, and once the pass finishes one more pass runs.
 */
using System;
using Widgets.Core;

namespace Widgets.Ext;

using Utils;

/// Класс-помощник для раскладки, срабатывает при перезагрузке списка дочерних элементов и при изменениях тех.
internal class LayouterByChildren
{
    private readonly ContainerWidget _container;
    private readonly Action _layoutFunc;
    private bool _simultaneousLayoutRequested;
    private readonly CompositeDisposable _disposables = new();

    private bool _layoutInProgress;
    
    public LayouterByChildren(ContainerWidget container, Action layoutFunc)
    {
        _container = container;
        _layoutFunc = layoutFunc;
        container.WidgetsValue.Changed += WidgetsChanged;
        container.SizeValue.Changed += Layout;
    }

    /// <summary>
    /// Subscriptions to the previous children are dropped before subscribing to the new ones, so
    /// removed children no longer trigger layout.
    /// </summary>
    private void WidgetsChanged()
    {
        _disposables.Clear();
        foreach (var widget in _container.Widgets)
        {
            widget.SizeValue.Subscribe(Layout, _disposables);
            widget.Constraints.Subscribe(Layout, _disposables);
        }

        Layout();
    }

    public void Layout()
    {
        if (_layoutInProgress)
        {
            _simultaneousLayoutRequested = true;
            return;
        }

        _simultaneousLayoutRequested = false;
        _layoutInProgress = true;
        try
        {
            _layoutFunc();
            // There is only one rerun: a request made during the rerun sets the flag again but
            // starts no third pass.
            if (_simultaneousLayoutRequested)
                _layoutFunc();
        }
        finally
        {
            // The flag is reset in finally, so an exception thrown by the layout function does not
            // block later layouts.
            _layoutInProgress = false;
        }
    }
}
