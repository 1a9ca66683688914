/*
 * Defines touch events that carry a position and the index of the finger. There is one subclass
 * each for down, up, move and cancel; the subclasses add no data, so handlers tell them apart only
 * by type.
 */
namespace Widgets.Core
{
    /// <summary>
    /// Unlike the abstract mouse base type, this base is concrete and can be created directly.
    /// </summary>
    public class AFingerEvent : AGestureEvent
    {
        public readonly int FingerIndex;

        public readonly float X;
        public readonly float Y;

        public AFingerEvent(float x, float y, int fingerIndex)
        {
            X = x;
            Y = y;
            FingerIndex = fingerIndex;
        }
    }

    public class FingerDownEvent : AFingerEvent
    {
        public FingerDownEvent(float x, float y, int fingerIndex) : base(x, y, fingerIndex)
        {
        }
    }

    public class FingerUpEvent : AFingerEvent
    {
        public FingerUpEvent(float x, float y, int fingerIndex) : base(x, y, fingerIndex)
        {
        }
    }

    public class FingerMoveEvent : AFingerEvent
    {
        public FingerMoveEvent(float x, float y, int fingerIndex) : base(x, y, fingerIndex)
        {
        }
    }

    public class FingerCancelEvent : AFingerEvent
    {
        public FingerCancelEvent(float x, float y, int fingerIndex) : base(x, y, fingerIndex)
        {
        }
    }
}
