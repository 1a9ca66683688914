/*
 * Collects setters for one exact widget type and runs them on a widget, with the base style chain
 * applied first.
 */
using Widgets.Core;

namespace Widgets.Ext;

public abstract class AStyle
{
    public Type WidgetType { get; }

    public string? StyleId { get; }

    public AStyle? BasedOn { get; }

    private readonly List<Action<AWidget>> _setters = [];

    public AStyle(Type widgetType, string? styleId, AStyle? basedOn)
    {
        WidgetType = widgetType;
        StyleId = styleId;
        BasedOn = basedOn;
    }

    protected void AddInternal<T>(Action<T> setter)
        where T : AWidget
    {
        if (typeof(T) != WidgetType)
            throw new Exception();

        _setters.Add(it => setter((T)it));
    }

    public void Apply(AWidget widget)
    {
        // Only the exact type passes, so a subclass of WidgetType throws too.
        if (widget.GetType() != WidgetType)
            throw new Exception();

        // Base setters run first, so this style's setters overwrite them.
        BasedOn?.Apply(widget);
        foreach (var setter in _setters)
        {
            setter(widget);
        }
    }
}
