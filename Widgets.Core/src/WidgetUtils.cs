namespace Widgets.Core;

public static class WidgetUtils
{
    /// <summary>
    /// Runs action now and on every change of value.
    /// </summary>
    public static void Subscribe<T>(IBindableValue<T> value, Action action) => value.Changed += action;
}
