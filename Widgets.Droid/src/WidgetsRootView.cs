using Android.Content;
using Android.Graphics;
using Android.Views;
using Widgets.Core;

namespace Widgets.Droid;

/// <summary>
/// Shows a RootWidget: sizes it to the view, draws each CanvasWidget's units at its place, keeps
/// a native view over each widget that has one, and hands touches to the root as finger events.
/// </summary>
internal class WidgetsRootView : ViewGroup
{
    private readonly RootWidget _root;
    private readonly ViewFactory _factory;
    private readonly Dictionary<AWidget, View> _nativeViews = new();

    public WidgetsRootView(Context context, RootWidget root, ViewFactory factory) : base(context)
    {
        _root = root;
        _factory = factory;
        _root.Changed += OnTreeChanged;
        OnTreeChanged();
    }

    protected override void OnSizeChanged(int w, int h, int oldw, int oldh) => _root.Size = (w, h);

    protected override void OnLayout(bool changed, int left, int top, int right, int bottom) => LayoutNativeViews();

    private void OnTreeChanged()
    {
        LayoutNativeViews();
        Invalidate();
    }

    /// <summary>
    /// Adds the native views of widgets now shown, places them over their widgets and removes the
    /// ones whose widgets left.
    /// </summary>
    private void LayoutNativeViews()
    {
        var shown = new HashSet<AWidget>();
        foreach (var widget in Shown(_root))
        {
            if (!_nativeViews.TryGetValue(widget, out var view))
            {
                if (_factory.CreateNativeView(widget) is not { } created)
                    continue;
                _nativeViews[widget] = view = created;
                AddView(view);
            }
            shown.Add(widget);
            var (x, y) = widget.AbsolutePosition;
            view.Layout((int)x, (int)y, (int)(x + widget.Width), (int)(y + widget.Height));
        }
        foreach (var gone in _nativeViews.Keys.Where(it => !shown.Contains(it)).ToList())
        {
            RemoveView(_nativeViews[gone]);
            (_nativeViews[gone] as IDisposable)?.Dispose();
            _nativeViews.Remove(gone);
        }
    }

    private static IEnumerable<AWidget> Shown(AWidget widget)
        => widget.Visible ? new[] { widget }.Concat(widget.InnerWidgets.SelectMany(Shown)) : Enumerable.Empty<AWidget>();

    /// <summary>
    /// Native views are drawn in the tree's order at their widgets, not over all the widgets.
    /// </summary>
    public override void Draw(Canvas canvas) => OnDraw(canvas);

    protected override void OnDraw(Canvas canvas) => Draw(canvas, _root);

    private void Draw(Canvas canvas, AWidget widget)
    {
        if (!widget.Visible)
            return;
        canvas.Save();
        if (widget is not RootWidget)
            canvas.Translate(widget.X, widget.Y);
        if (widget is RootWidget || widget is ScrollWidget || widget is PagerWidget)
            canvas.ClipRect(0, 0, widget.Width, widget.Height);
        if (widget is CanvasWidget canvasWidget)
            VisualDrawer.Draw(canvas, canvasWidget.Visual);
        if (_nativeViews.TryGetValue(widget, out var native))
            native.Draw(canvas);
        foreach (var child in widget.InnerWidgets)
            Draw(canvas, child);
        canvas.Restore();
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
        var (x, y, finger) = (e.GetX(), e.GetY(), e.GetPointerId(0));
        _root.OnEvent(e.ActionMasked switch
        {
            MotionEventActions.Down => new FingerDownEvent(x, y, finger),
            MotionEventActions.Move => new FingerMoveEvent(x, y, finger),
            MotionEventActions.Up => new FingerUpEvent(x, y, finger),
            _ => new FingerCancelEvent(x, y, finger)
        });
        return true;
    }
}
