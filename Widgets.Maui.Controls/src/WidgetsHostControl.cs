using Microsoft.Maui.Controls;
using Widgets.Core;

namespace Widgets.Maui.Controls;

/// <summary>
/// A MAUI view that shows a widget tree; its handler hosts Content in a RootWidget styled by
/// Theme.
/// </summary>
public class WidgetsHostControl : View
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(AWidget), typeof(WidgetsHostControl));

    public static readonly BindableProperty ThemeProperty = BindableProperty.Create(nameof(Theme), typeof(ITheme), typeof(WidgetsHostControl));

    public AWidget? Content
    {
        get => (AWidget?)GetValue(ContentProperty);
        set => SetValue(ContentProperty, value);
    }

    /// <summary>
    /// Styles the hosted tree.
    /// </summary>
    public ITheme? Theme
    {
        get => (ITheme?)GetValue(ThemeProperty);
        set => SetValue(ThemeProperty, value);
    }
}
