/*
 * An OverflowWidget subclass that adds no members of its own.
 */
using Widgets.Core;
using Widgets.Ext;

namespace CalroVio.NewPages;

internal class TopMenuBaseWidget : OverflowWidget
{
}
