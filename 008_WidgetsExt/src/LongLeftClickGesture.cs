using Widgets.Core;

namespace Widgets.Ext;

public class LongLeftClickGesture(Action? action = null) : AGesture
{
    private bool _down;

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
                _down = true;
                await Task.Delay(1000);
                // Two presses within one second, with no release between them, can fire the action
                // from the first timer.
                if (!_down) return;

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
