/*
 * Concrete gesture with no behaviour of its own; it ignores every event.
 */
namespace Widgets.Core
{
    public class CustomGesture : AGesture
    {
        public CustomGesture() : base() { }
    }
}
