/*
 * Segment type with no data; any meaning comes from its type alone.
 */
namespace Widgets.Core;

public class StartPoint : AShapeSegment
{
}
