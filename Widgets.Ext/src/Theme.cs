/*
 * Maps a widget type and an optional style id to a style. Add replaces any style with the same
 * key, and Apply does nothing unless a style matches the widget's exact runtime type.
 */
using Widgets.Core;

namespace Widgets.Ext;

public class Theme : ITheme
{
    private readonly Dictionary<(Type WidgetType, String? StyleId), AStyle> _styles = new ();
    
    public Theme()
    {
    }

    public T Add<T>(T style) where T : AStyle
    {
        var key = (style.WidgetType, style.StyleId);
        _styles[key] = style;
        return style;
    }

    public void Apply(AWidget widget, string? styleId)
    {
        var key = (widget.GetType(), styleId);
        if (_styles.TryGetValue(key, out var style))
        {
            style.Apply(widget);
        }
    }
}
