/*
 * Base type for path segments; its internal constructor keeps subclasses inside this assembly.
 */
namespace Widgets.Core;

public class AShapeSegment
{
    internal AShapeSegment() { }
};
