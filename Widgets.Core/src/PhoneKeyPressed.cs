/*
 * Gesture event for a phone key, with a shared Back instance.
 */
namespace Widgets.Core
{
    public class PhoneKeyPressed : AGestureEvent
    {
        public static readonly PhoneKeyPressed Back = new PhoneKeyPressed();

        public PhoneKeyPressed() { }
    }
}
