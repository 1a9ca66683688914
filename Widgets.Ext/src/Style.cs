/*
 * A typed style filled through collection-initializer syntax, which needs IEnumerable and a public
 * Add. Each entry either runs an action on the widget or sets a styled bindable value that it
 * selects.
 */
using System.Collections;
using Widgets.Core;

namespace Widgets.Ext;

public class Style<T> : AStyle, IEnumerable where T : AWidget
{
    public Style(string? styleId = null, Style<T>? basedOn = null) : base(typeof(T), styleId, basedOn)
    {
    }

    public Style(Style<T>? basedOn) : base(typeof(T), null, basedOn)
    {
    }

    public void Add(Action<T> setter)
    {
        AddInternal(setter);
    }

    public void Add<TValue>(Func<T, StyledBindableValue<TValue>> setter, TValue value)
    {
        AddInternal<T>(w => setter(w).SetStyledValue(value));
    }
    
    IEnumerator IEnumerable.GetEnumerator()
    {
        throw new NotSupportedException();
    }
}
