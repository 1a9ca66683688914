using Misalio.Core;
using Services;
namespace Misalio.Storyboards;

public class MainStoryboardRunner
{
    private static readonly Logger _log = CalroVioLoggerBuilder.Get();

    private static MainStoryboard2 _storyboard;

    /// <summary>
    /// A push payload (a launch from a notification tap) goes through RunFromPushNotification.
    /// </summary>
    public static async void Run(
        TorlaToContainer services,
        Action<Page> setMainPage,
        Func<Task> initAsync,
        IDictionary<string, string> pushPayload = null
        )
    {
        // A plain blue placeholder page is shown first, so something is on screen while the
        // optional setup is awaited.
        setMainPage(new ContentPage() { Content = new Label(), BackgroundColor = Color.FromRgb(62, 150, 215) });
        if (initAsync != null)
        {
            var initTask = initAsync();
            // A null delegate and a null returned task are both skipped, so startup continues
            // without setup.
            if (initTask != null)
                await initTask;
        }
        _storyboard = new MainStoryboard2(
            services.Alert,
            services.PlatformInfo,
            services.SystemActions,
            services.GoogleHelper,
            services.AppleSignIn,
            services.Notifications,
            services.Analytics,
            services.ExternalApp,
            services.Config,
            services.Cart,
            services.BookInfo,
            services,
            setMainPage
            );
        StartAsync(services, pushPayload);
    }

    /// <summary>
    /// A notification tapped while the app runs: its run replaces the one in progress.
    /// </summary>
    public static void RunFromPushNotification(TorlaToContainer services, IDictionary<string, string> pushPayload)
        => StartAsync(services, pushPayload);

    private static async void StartAsync(TorlaToContainer services, IDictionary<string, string> pushPayload)
    {
        try
        {
            // The token is cancelled only after the run completes, which stops the background
            // book loading.
            var cts = new CancellationTokenSource();
            //so it's always ready
            services.BookInfo.Start(cts.Token);
            // If the run throws, the catch below only logs, and the token is neither
            // cancelled nor disposed.
            if (pushPayload != null)
                await _storyboard.RunFromPushNotification(pushPayload, CancellationToken.None);
            else
                await _storyboard.RunFromStart(CancellationToken.None);
            cts.Cancel();
            cts.Dispose();
        }
        catch (Exception e)
        {
            _log.Error(e);
        }
    }
}
