/*
 * Turns mouse or touch events into press feedback and a click. A press calls AnimateDown, and
 * dragging out of or back into the widget calls AnimateUp or AnimateDown. A release calls
 * AnimateUp, then Click only if it lands inside the widget.
 */
using Widgets.Core;

namespace Widgets.Ext;

public class DefaultButtonGesture : AGesture
{
    public Action? AnimateDown;
    public Action? AnimateUp;
    /// <summary>
    /// _mouseDown makes moves without a prior press be ignored. _pressed tracks whether the pointer
    /// is currently inside.
    /// </summary>
    private bool _mouseDown;
    private bool _pressed;
    public Action? Click;
    private readonly AWidget _widget;

    public DefaultButtonGesture(AWidget widget)
    {
        _widget = widget;
    }

    private void Down(float x, float y)
    {
        _pressed = true;
        AnimateDown?.Invoke();
    }

    private void Move(float x, float y)
    {
        // Coordinates are compared with 0 and the widget size, inclusive at both edges. The
        // callbacks fire only when the inside/outside state flips, not on every move.
        var newPressed = 0 <= x && x <= _widget.Width &&
                         0 <= y && y <= _widget.Height;
        if (_pressed != newPressed)
        {
            _pressed = newPressed;
            if (_pressed)
            {
                AnimateDown?.Invoke();
            }
            else
            {
                AnimateUp?.Invoke();
            }
        }
    }

    private void Up(float x, float y)
    {
        var newPressed = 0 <= x && x <= _widget.Width &&
                         0 <= y && y <= _widget.Height;
        // AnimateUp runs on every release, even one outside the widget.
        AnimateUp?.Invoke();
        if (newPressed)
        {
            Click?.Invoke();
        }
    }

    private void Cancel()
    {
        AnimateUp?.Invoke();
    }

    public override void OnEvent(AGestureEvent gestureEvent)
    {
        switch (gestureEvent)
        {
            case MouseDownEvent e:
                _mouseDown = true;
                Down(e.X, e.Y);
                break;
            case MouseMoveEvent e when _mouseDown:
                Move(e.X, e.Y);
                break;
            case MouseUpEvent e:
                _mouseDown = false;
                Up(e.X, e.Y);
                break;
            // Lost capture or a cancelled touch ends the press without a click.
            case MouseCaptureLostEvent:
                _mouseDown = false;
                Cancel();
                break;
            case FingerDownEvent e:
                _mouseDown = true;
                Down(e.X, e.Y);
                break;
            case FingerMoveEvent e when _mouseDown:
                Move(e.X, e.Y);
                break;
            case FingerUpEvent e:
                _mouseDown = false;
                Up(e.X, e.Y);
                break;
            case FingerCancelEvent:
                _mouseDown = false;
                Cancel();
                break;
        }
    }
}
