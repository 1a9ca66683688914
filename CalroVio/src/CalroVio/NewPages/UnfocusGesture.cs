/*
 * Invokes a callback when a finger or mouse press is released less than one second after it went
 * down; other events are ignored.
 */
using Widgets.Core;

namespace CalroVio.NewPages;

internal class UnfocusGesture : AGesture
{
    readonly Action _callback;
    DateTime _downTime;

    public UnfocusGesture(Action callback)
    {
        _callback = callback;
    }
    
    public override void OnEvent(AGestureEvent gestureEvent)
    {
        if (gestureEvent is FingerDownEvent or MouseDownEvent)
        {
            _downTime = DateTime.Now;
            return;
        }

        if (gestureEvent is not (FingerUpEvent or MouseUpEvent))
        {
            return;
        }

        // Before any press, _downTime is DateTime.MinValue, so a release on its own never fires
        // the callback.
        if (DateTime.Now < _downTime.AddSeconds(1))
        {
            _callback?.Invoke();
        }
    }
}
