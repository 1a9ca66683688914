/*
 * Base gesture whose OnEvent ignores every event unless a subclass overrides it.
 */
namespace Widgets.Core
{
    public abstract class AGesture
    {
        protected AGesture()
        {
        }

        public virtual void OnEvent(AGestureEvent gestureEvent)
        {
        }
    }
}
