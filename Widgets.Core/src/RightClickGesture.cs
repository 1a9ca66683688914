/*
 * Gesture that stores an Action and keeps the default OnEvent, so it ignores every event.
 */
using System;

namespace Widgets.Core
{
    public class RightClickGesture : AGesture
    {
        public readonly Action Action;

        public RightClickGesture(Action action)
        {
            Action = action;
        }
    }
}
