/*
 * Runs its action as soon as a button or finger goes down, with no release check.
 */
using Widgets.Core;

namespace Widgets.Ext;

public class SimpleClickGesture(Action? action = null) : AGesture
{
    public static readonly SimpleClickGesture Empty = new();

    public override void OnEvent(AGestureEvent gestureEvent)
    {
        if (gestureEvent is FingerDownEvent or MouseDownEvent)
        {
            action?.Invoke();
        }
    }
}
