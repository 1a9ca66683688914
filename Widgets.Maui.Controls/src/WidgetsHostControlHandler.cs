/*
 * Connects a MAUI WidgetsHostControl to an Android ViewGroup: each handler owns one RootWidget,
 * the property mapper copies the control's Content and Theme onto it, and the platform view comes
 * from the activity's shared ViewFactory for that root. Disconnecting clears the root's content
 * before the base disconnect runs.
 */
using Android.Views;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;
using Widgets.Core;

namespace Widgets.Maui.Controls;

public class WidgetsHostControlHandler: ViewHandler<WidgetsHostControl, ViewGroup>
{
    /// <summary>
    /// One root per handler instance, so separate host controls never share content; the mappers
    /// write to it and the platform view is built from it.
    /// </summary>
    private readonly RootWidget _rootWidget = new();
    
    public static PropertyMapper<WidgetsHostControl, WidgetsHostControlHandler> ViewMapper = new
        PropertyMapper<WidgetsHostControl, WidgetsHostControlHandler>
    {
        [nameof(WidgetsHostControl.Content)] = MapContent,
        [nameof(WidgetsHostControl.Theme)] = (handler, control) => handler._rootWidget.Theme = control.Theme
    };

    public static CommandMapper<WidgetsHostControl, WidgetsHostControlHandler> CommandMapper = new();
    
    public WidgetsHostControlHandler() : base(ViewMapper, CommandMapper)
    {
    }

    /// <summary>
    /// Every handler on the same screen shares that screen's factory; the activity comes from the
    /// MAUI context's services.
    /// </summary>
    protected override ViewGroup CreatePlatformView()
    {
        return ViewFactoryServiceContainer.GetFactory((Android.App.Activity)MauiContext!.Services.GetService(typeof(Android.App.Activity))!).GetView(_rootWidget);
    }

    protected override void ConnectHandler(ViewGroup platformView)
    {
        base.ConnectHandler(platformView);
    }

    protected override void DisconnectHandler(ViewGroup platformView)
    {
        // Drops the root's reference to the hosted content, so the content is no longer shown by
        // this root once the handler disconnects.
        _rootWidget.Content = null;
        
        base.DisconnectHandler(platformView);
    }

    private static void MapContent(WidgetsHostControlHandler handler, WidgetsHostControl control)
    {
        handler._rootWidget.Content = control.Content;
    }
}
