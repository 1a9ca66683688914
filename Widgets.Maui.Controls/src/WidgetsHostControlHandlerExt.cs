/*
 * Registers WidgetsHostControlHandler for WidgetsHostControl on the app builder and returns that
 * same builder so configuration calls can chain.
 */
using Microsoft.Maui.Hosting;

namespace Widgets.Maui.Controls;

public static class WidgetsHostControlHandlerExt
{
    public static MauiAppBuilder ConfigureWidgetsHostHandlers(this MauiAppBuilder builder)
    {
        builder.ConfigureMauiHandlers(handlers =>
        {
            handlers.AddHandler<WidgetsHostControl, WidgetsHostControlHandler>();
        });

        return builder;
    }
}
