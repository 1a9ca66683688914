/*
 * Turns raw mouse events into position reports: each press or move invokes the callback with the
 * pointer position and whether the left button is held. The left-button state is kept between
 * events; it is set on a press and cleared on any release.
 */
using System;

namespace Widgets.Core
{
    public class MouseMoveGesture : AGesture
    {
        public readonly Action<MouseMoveGestureArgs> Action;
		
        private bool _leftButton;

        public MouseMoveGesture(Action<MouseMoveGestureArgs> action)
        {
            Action = action;
        }
		
        public override void OnEvent(AGestureEvent gestureEvent)
        {
            switch (gestureEvent)
            {
                case MouseDownEvent mouseDownEvent:
                    // Every button press overwrites the flag, so pressing right while left is held
                    // reports LeftButton as false.
                    _leftButton = mouseDownEvent.ButtonIndex == AMouseEvent.LeftButtonIndex;
                    Action(new MouseMoveGestureArgs(mouseDownEvent.X, mouseDownEvent.Y, _leftButton, false));
                    break;

                case MouseUpEvent _:
                    // A release clears the flag without invoking the callback.
                    _leftButton = false;
                    break;

                case MouseMoveEvent mouseMoveEvent:
                    // RightButton is passed as false in every report.
                    Action(new MouseMoveGestureArgs(mouseMoveEvent.X, mouseMoveEvent.Y, _leftButton, false));
                    break;
            }
        }
    }

    public class MouseMoveGestureArgs
    {
        public readonly float X;
        public readonly float Y;
        public readonly bool LeftButton;
        public readonly bool RightButton;

        public MouseMoveGestureArgs(float x, float y, bool leftButton, bool rightButton)
        {
            X = x;
            Y = y;
            LeftButton = leftButton;
            RightButton = rightButton;
        }
    }
}
