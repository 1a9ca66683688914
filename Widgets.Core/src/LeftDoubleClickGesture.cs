/*
 * Gesture that stores an Action and keeps the default OnEvent, so it ignores every event.
 */
using System;

namespace Widgets.Core
{
    public class LeftDoubleClickGesture : AGesture
    {
        public readonly Action Action;

        public LeftDoubleClickGesture(Action action)
        {
            Action = action;
        }
    }
}
