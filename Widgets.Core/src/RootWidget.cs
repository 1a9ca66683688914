/*
 * Keeps one content widget at its own position and size, pushes the theme to it, tracks the
 * focused text input and routes the host's pointer events. A press picks two widgets at the down
 * point. The topmost widget with gestures gets the down, moves and up in its own coordinates. The
 * topmost drag target takes over once a move passes the slop. Right clicks, double clicks and the
 * wheel go straight to the matching gesture under the point. Find tries later children before
 * earlier ones.
 */
namespace Widgets.Core;

/// <summary>
/// The top of a hosted tree: sizes its content to itself, holds the theme and the focus, and
/// hands the host's input events to the widgets.
/// </summary>
public class RootWidget : AWidget
{
    /// <summary>
    /// A move must exceed this distance along the drag target's axis, measured from the down point,
    /// before the drag starts.
    /// </summary>
    private const float DragSlop = 10;
    private const double DoubleClickSeconds = 0.5;

    public readonly BindableValue<AWidget?> ContentValue = new(null);
    public readonly BindableValue<ITheme?> ThemeValue = new(null);

    private AWidget? _content;
    private TextInputWidget? _focused;

    // The press being tracked: the widget that got the down, and the drag target under it.
    private AWidget? _captured;
    private IDragTarget? _dragTarget;
    private bool _dragging;
    private float _downX, _downY, _lastX, _lastY;
    /// <summary>
    /// Time of the last left press that was not a double click; it is reset after a double click,
    /// so a third press starts a new pair.
    /// </summary>
    private DateTime _lastLeftDown;

    /// <summary>
    /// Raised when anything in the tree changes what is shown.
    /// </summary>
    public event Action? Changed;

    public AWidget? Content
    {
        get => ContentValue.Value;
        set => ContentValue.Value = value;
    }

    public ITheme? Theme
    {
        get => ThemeValue.Value;
        set => ThemeValue.Value = value;
    }

    public override IEnumerable<AWidget> InnerWidgets => Content == null ? Array.Empty<AWidget>() : new[] { Content };

    public RootWidget()
    {
        ContentValue.SubscribeToChanges(() =>
        {
            Release(_content);
            _content = Content;
            Adopt(_content);
            LayoutContent();
        });
        ThemeValue.SubscribeToChanges(() =>
        {
            if (Theme != null)
                _content?.ApplyTheme(Theme);
        });
        SizeValue.SubscribeToChanges(LayoutContent);
    }

    private void LayoutContent()
    {
        if (_content == null)
            return;
        _content.Position = (0, 0);
        _content.Size = Size;
    }

    internal void RaiseChanged() => Changed?.Invoke();

    /// <summary>
    /// Clearing the old input's Focused does not call back here, since the input's handler only
    /// reacts to true.
    /// </summary>
    internal void Focus(TextInputWidget input)
    {
        if (_focused != null && _focused != input)
            _focused.Focused = false;
        _focused = input;
    }

    /// <summary>
    /// Takes an event in the root's coordinates and gives it to the widget it is meant for, in
    /// that widget's coordinates.
    /// </summary>
    public void OnEvent(AGestureEvent gestureEvent)
    {
        switch (gestureEvent)
        {
            case FingerDownEvent e:
                Down(e.X, e.Y, e.FingerIndex, false);
                break;
            case FingerMoveEvent e:
                Move(e.X, e.Y, e.FingerIndex, false);
                break;
            case FingerUpEvent e:
                Up(e.X, e.Y, e.FingerIndex, false);
                break;
            case FingerCancelEvent e:
                Cancel(e.X, e.Y, e.FingerIndex, false);
                break;
            // This case must stay before the general MouseDownEvent case. A right press runs the
            // first RightClickGesture of the topmost widget that has one and starts no press
            // tracking.
            case MouseDownEvent { ButtonIndex: AMouseEvent.RightButtonIndex } e:
                (Find(e.X, e.Y, w => w.Gestures.OfType<RightClickGesture>().Any())?.Gestures.OfType<RightClickGesture>().First())?.Action();
                break;
            case MouseDownEvent e:
                // A second press within 0.5 s over a widget with a double-click gesture runs that
                // gesture and sends no down; otherwise it is an ordinary press.
                if ((DateTime.Now - _lastLeftDown).TotalSeconds < DoubleClickSeconds
                    && Find(e.X, e.Y, w => w.Gestures.OfType<LeftDoubleClickGesture>().Any()) is { } doubleClicked)
                {
                    _lastLeftDown = default;
                    doubleClicked.Gestures.OfType<LeftDoubleClickGesture>().First().Action();
                    break;
                }
                _lastLeftDown = DateTime.Now;
                Down(e.X, e.Y, 0, true);
                break;
            case MouseMoveEvent e:
                Move(e.X, e.Y, 0, true);
                break;
            case MouseUpEvent e:
                Up(e.X, e.Y, 0, true);
                break;
            case MouseWheelEvent e:
                // A wheel gesture gets the delta and the point in its widget's coordinates.
                // Without one, the topmost scroll view scrolls by minus the delta: a delta of 120
                // moves ScrollY back by 120, stopping at 0.
                if (Find(e.X, e.Y, w => w.Gestures.OfType<WheelGesture>().Any()) is { } wheeled)
                {
                    var (x, y) = wheeled.AbsolutePosition;
                    wheeled.Gestures.OfType<WheelGesture>().First().Action(new WheelGestureArgs(e.Delta, e.X - x, e.Y - y));
                }
                else if (Find(e.X, e.Y, w => w is ScrollWidget) is ScrollWidget scroll)
                    scroll.ScrollBy(-e.Delta);
                break;
        }
    }

    private void Down(float x, float y, int finger, bool mouse)
    {
        _captured = Find(x, y, w => w.Gestures.Count > 0);
        _dragTarget = Find(x, y, w => w is IDragTarget) as IDragTarget;
        _dragging = false;
        (_downX, _downY, _lastX, _lastY) = (x, y, x, y);
        Send(_captured, x, y, finger, mouse, (lx, ly) => mouse ? new MouseDownEvent(lx, ly, AMouseEvent.LeftButtonIndex) : new FingerDownEvent(lx, ly, finger));
    }

    /// <summary>
    /// A move past the slop along a drag target's axis gives the press to that target: the widget
    /// that had it gets a cancel.
    /// </summary>
    private void Move(float x, float y, int finger, bool mouse)
    {
        var (dx, dy) = (x - _lastX, y - _lastY);
        (_lastX, _lastY) = (x, y);
        // Example: down at x = 100 on a horizontal target. A move to 105 still goes to the
        // captured widget; a move to 112 starts the drag.
        if (!_dragging && _dragTarget != null
            && Math.Abs(_dragTarget.Vertical ? y - _downY : x - _downX) > DragSlop)
        {
            _dragging = true;
            // Cancel clears the captured widget, so no further move or up reaches it during the
            // drag.
            Cancel(x, y, finger, mouse);
            (dx, dy) = (x - _downX, y - _downY);
        }
        // The first drag step is the whole offset from the down point, so the slop distance is not
        // lost: 12 in the example above.
        if (_dragging)
            _dragTarget!.Drag(dx, dy);
        else
            Send(_captured, x, y, finger, mouse, (lx, ly) => mouse ? new MouseMoveEvent(lx, ly) : new FingerMoveEvent(lx, ly, finger));
    }

    private void Up(float x, float y, int finger, bool mouse)
    {
        if (_dragging)
            _dragTarget!.EndDrag();
        else
            Send(_captured, x, y, finger, mouse, (lx, ly) => mouse ? new MouseUpEvent(lx, ly, AMouseEvent.LeftButtonIndex) : new FingerUpEvent(lx, ly, finger));
        (_captured, _dragTarget, _dragging) = (null, null, false);
    }

    private void Cancel(float x, float y, int finger, bool mouse)
    {
        Send(_captured, x, y, finger, mouse, (lx, ly) => mouse ? new MouseCaptureLostEvent(lx, ly) : new FingerCancelEvent(lx, ly, finger));
        _captured = null;
    }

    private static void Send(AWidget? widget, float x, float y, int finger, bool mouse, Func<float, float, AGestureEvent> create)
    {
        if (widget == null)
            return;
        var (left, top) = widget.AbsolutePosition;
        var gestureEvent = create(x - left, y - top);
        // The gesture list is copied so a gesture may change it while handling the event; every
        // gesture gets the same event object.
        foreach (var gesture in widget.Gestures.ToList())
            gesture.OnEvent(gestureEvent);
    }

    /// <summary>
    /// The topmost visible widget under the point that accepts it.
    /// </summary>
    private AWidget? Find(float x, float y, Func<AWidget, bool> accepts) => Find(this, x, y, accepts);

    private static AWidget? Find(AWidget widget, float x, float y, Func<AWidget, bool> accepts)
    {
        if (!widget.Visible)
            return null;
        // Coordinates arrive in the parent's space; the root uses them as they are and ignores its
        // own position.
        var (lx, ly) = widget is RootWidget ? (x, y) : (x - widget.X, y - widget.Y);
        var inside = lx >= 0 && ly >= 0 && lx <= widget.Width && ly <= widget.Height;
        // A widget that does not clip still lets children that stick out of it be found; a
        // clipping one, such as a pager or scroll view, rejects points outside it.
        if (!inside && widget.ClipsChildren)
            return null;
        foreach (var child in widget.InnerWidgets.Reverse())
        {
            if (Find(child, lx, ly, accepts) is { } found)
                return found;
        }
        return inside && accepts(widget) ? widget : null;
    }
}
