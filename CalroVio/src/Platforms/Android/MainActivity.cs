/*
 * Runs the app in a single Android activity. It passes each lifecycle callback to
 * AndroidAppLifecycleService and starts AppServices on the first creation. Later creations show
 * the current page and handle the intent. ShowPage runs on every App.PageChanged. It replaces the
 * root view's content with the Android view of a page whose content is a WidgetsHostControl.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Platform;
using Services;
using Widgets.Maui.Controls;

namespace Misalio;

/// <summary>
/// The app's one activity: feeds the lifecycle service, starts the app once and shows the page
/// the flow sets; a widget page is shown through its host control's Android view.
/// </summary>
[Activity(MainLauncher = true, Label = "Misalio", LaunchMode = LaunchMode.SingleTop)]
public class MainActivity : Activity
{
    private AndroidAppLifecycleService _lifecycle;
    private MauiContext _mauiContext;
    private FrameLayout _root;

    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // MainApplication.OnCreate fills MauiApp; Android runs it before any activity.
        var services = MainApplication.MauiApp.Services;
        _lifecycle = services.GetRequiredService<AndroidAppLifecycleService>();
        _mauiContext = new MauiContext(services);
        _root = new FrameLayout(this);
        SetContentView(_root);
        _lifecycle.OnCreate(this, savedInstanceState);

        var app = (App)services.GetRequiredService<IApplication>();
        app.PageChanged += ShowPage;
        // A null Container means the first start in this process. Otherwise the app already runs,
        // so the current page is shown again and the intent is checked for a push payload.
        if (AppServices.Container == null)
            AppServices.Start(_lifecycle, app, AppServices.PushPayload(Intent));
        else
        {
            if (app.CurrentPage != null)
                ShowPage(app.CurrentPage);
            AppServices.RunFromPushNotification(Intent);
        }
    }

    private void ShowPage(Page page)
    {
        _root.RemoveAllViews();
        // Only widget host pages are drawn; any other page leaves the root empty.
        if (page is ContentPage { Content: WidgetsHostControl control })
            _root.AddView((Android.Views.View)control.ToHandler(_mauiContext).PlatformView);
        // Lays out the root again at its current size.
        _root.Layout(0, 0, _root.Width, _root.Height);
    }

    public override void OnResume()
    {
        base.OnResume();
        _lifecycle.OnResume();
    }

    public override void OnPause()
    {
        _lifecycle.OnPause();
        base.OnPause();
    }

    public override void OnNewIntent(Intent intent)
    {
        base.OnNewIntent(intent);
        // Replacing Intent makes later reads of it see the new one.
        Intent = intent;
        _lifecycle.OnNewIntent(this, intent);
        AppServices.RunFromPushNotification(intent);
    }

    public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
    {
        base.OnActivityResult(requestCode, resultCode, data);
        _lifecycle.OnActivityResult(requestCode, resultCode, data);
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
    {
        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        _lifecycle.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }

    public override void OnBackPressed()
    {
        // A page that handles back stops here. False, or no app or page (null, then true), falls
        // through to the default back.
        if (!(Microsoft.Maui.Controls.Application.Current as App)?.CurrentPage?.SendBackButtonPressed() ?? true)
            base.OnBackPressed();
    }
}
