/*
 * Base type for drawable units; its internal constructor keeps subclasses inside this assembly.
 */
namespace Widgets.Core;

public class AVisualUnit
{
    internal AVisualUnit() { }
};
