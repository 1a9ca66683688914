using Microsoft.Extensions.DependencyInjection;
using Services;
using Widgets.Maui.Controls;

namespace Misalio;

public static class MauiProgram
{
    /// <summary>
    /// The app, its widget host handler, and the lifecycle service through which handlers find
    /// the activity.
    /// </summary>
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>().ConfigureWidgetsHostHandlers();
        builder.Services.AddSingleton<AndroidAppLifecycleService>();
        builder.Services.AddTransient<Android.App.Activity>(services => services.GetRequiredService<AndroidAppLifecycleService>().Activity);
        return builder.Build();
    }
}
