using Widgets.Core;

namespace Widgets.Ext;

public class LongLeftClickGesture(Action? action = null) : AGesture
{
    private bool _down;
    private int _press;

    /// <summary>
    /// async void, so handling resumes on a timer after OnEvent returns. The action fires if no up
    /// event arrives within one second.
    /// </summary>
    public override async void OnEvent(AGestureEvent gestureEvent)
    {
        switch (gestureEvent)
        {
            case FingerDownEvent:
            case MouseDownEvent:
            {
                var press = ++_press;
                _down = true;
                await Task.Delay(1000);
                // Only the timer of the latest press may fire, so an earlier press released within
                // the second does not fire on a later one's hold.
                if (!_down || press != _press) return;

                _down = false;
                action?.Invoke();
                break;
            }
            case FingerUpEvent:
            case MouseUpEvent:
            {
                _down = false;
                break;
            }
        }
    }
}
