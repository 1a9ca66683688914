/*
 * Stores a callback that takes wheel arguments holding a float delta and a position. OnEvent is
 * not overridden, so the gesture itself ignores events.
 */
using System;

namespace Widgets.Core
{
    public class WheelGesture : AGesture
    {
        public readonly Action<WheelGestureArgs> Action;

        public WheelGesture(Action<WheelGestureArgs> action)
        {
            Action = action;
        }
    }
	
    public class WheelGestureArgs
    {
        public readonly float Delta;
        public readonly float X;
        public readonly float Y;

        /// <summary>
        /// The delta comes before the coordinates here, unlike the order in MouseWheelEvent's
        /// constructor.
        /// </summary>
        public WheelGestureArgs(float delta, float x, float y)
        {
            Delta = delta;
            X = x;
            Y = y;
        }
    }
}
