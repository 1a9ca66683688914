/*
 * Abstract root type that the mouse, finger and key gesture events derive from.
 */
namespace Widgets.Core
{
    public abstract class AGestureEvent
    {
        protected AGestureEvent()
        {
        }
    }
}
