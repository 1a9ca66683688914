/*
 * Defines mouse events that all carry a pointer position. Down and up events add a button index,
 * and the wheel event adds a delta; move and capture-lost events add nothing.
 */
namespace Widgets.Core
{
    public abstract class AMouseEvent : AGestureEvent
    {
        /// <summary>
        /// Left, right and middle use the distinct bits 1, 2 and 4, while 0 stands for no button
        /// and -1 for an undefined one.
        /// </summary>
        public const int UndefinedButtonIndex = -1;
        public const int NoButtonIndex = 0;
        public const int LeftButtonIndex = 1;
        public const int RightButtonIndex = 2;
        public const int MiddleButtonIndex = 4;

        public readonly float X;
        public readonly float Y;

        /// <summary>
        /// The base is abstract, so only the concrete subclasses below are created.
        /// </summary>
        public AMouseEvent(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public class MouseDownEvent : AMouseEvent
    {
        public readonly int ButtonIndex;

        public MouseDownEvent(float x, float y, int buttonIndex) : base(x, y)
        {
            ButtonIndex = buttonIndex;
        }
    }

    public class MouseUpEvent : AMouseEvent
    {
        public readonly int ButtonIndex;

        public MouseUpEvent(float x, float y, int buttonIndex) : base(x, y)
        {
            ButtonIndex = buttonIndex;
        }
    }

    public class MouseMoveEvent : AMouseEvent
    {
        public MouseMoveEvent(float x, float y) : base(x, y)
        {
        }
    }

    public class MouseWheelEvent : AMouseEvent
    {
        public readonly int Delta;

        public MouseWheelEvent(float x, float y, int delta) : base(x, y)
        {
            Delta = delta;
        }
    }
    
    public class MouseCaptureLostEvent : AMouseEvent
    {
        public MouseCaptureLostEvent(float x, float y) : base(x, y)
        {
        }
    }

}
