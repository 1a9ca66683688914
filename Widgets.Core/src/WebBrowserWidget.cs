/*
 * Widget that shows web Content stored in a bindable value; it reports no child widgets and does
 * not pass themes down.
 */
using System;
using System.Collections.Generic;

namespace Widgets.Core;

public class WebBrowserWidget : AWidget
{
    public string Content
    {
        // Returns null until content is set, since ContentValue starts as null.
        get => ContentValue.Value;
        set => ContentValue.Value = value;
    }

    public readonly BindableValue<string?> ContentValue = new( null );

    public override IEnumerable<AWidget> InnerWidgets => Array.Empty<AWidget>();

    protected override bool PropagateTheme => false;
}
