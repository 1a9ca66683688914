using CalroVio.NewPages;
using Misalio.Misalio.Model.Requests;
using Misalio.Storyboards;
using Services;
using Utils;
using Widgets.Droid;

namespace Misalio;

/// <summary>
/// The composition root: builds every service the app uses on Android and runs the flow.
/// </summary>
public static class AppServices
{
    public static TorlaToContainer Container { get; private set; }

    /// <summary>
    /// Once per process, on the main activity's first creation. A push payload (a launch from a
    /// notification tap) starts the flow from the notification.
    /// </summary>
    public static void Start(AndroidAppLifecycleService lifecycle, App app, IDictionary<string, string> pushPayload)
    {
        TorlaToLoggerBuilder.Init(LogTarget.Console);
        CalroVioLoggerBuilder.Init(LogTarget.Console);
        ServicesLoggerBuilder.Init(LogTarget.Console);
        UnhandledService.Install(new AndroidUnhandledService());
        MisalioDevice.Init(MisalioDevice.GooglePlay);

        var assembly = typeof(AppServices).Assembly;
        ImageUtils.Assemblies.Add(assembly);
        ImageUtils.FromStream = stream => Android.Graphics.BitmapFactory.DecodeStream(stream);
        var viewFactory = new ViewFactory(lifecycle.Activity);
        var permissions = new PermissionService(lifecycle);

        Container = new TorlaToContainer(
            new AlertService(lifecycle),
            new ConsoleAnalyticsService(),
            new EmptyAppleSignInService(),
            lifecycle,
            new MisalioApiService(),
            new AndroidCopyPasteService(),
            new CryptographyService(),
            new AndroidExternalAppService(lifecycle),
            new FacebookSdkService(lifecycle, false),
            new GoogleHelperService(lifecycle),
            permissions,
            new AndroidPlatformInfo(lifecycle),
            new NotificationService(lifecycle, permissions, new FirebasePushService()),
            new AndroidScreenOnService(lifecycle),
            new SoundService(lifecycle, new EmbeddedResourceService(new[] { new AppResources() })),
            new AndroidStorage(),
            new AndroidSystemActionsService(lifecycle),
            new AndroidVibrateService(),
            new ImageRepository(viewFactory.ImageFactory, assembly));

        MainStoryboardRunner.Run(Container, app.SetMainPage, null, pushPayload);
    }

    /// <summary>
    /// A notification tapped while the app runs (a new intent, or the activity created again):
    /// the flow runs from it, as a launch does. An intent without a payload changes nothing.
    /// </summary>
    public static void RunFromPushNotification(Android.Content.Intent intent)
    {
        if (PushPayload(intent) is { } payload)
            MainStoryboardRunner.RunFromPushNotification(Container, payload);
    }

    /// <summary>
    /// The payload of a push message whose notification the user tapped to open the app, or null.
    /// </summary>
    public static IDictionary<string, string> PushPayload(Android.Content.Intent intent)
    {
        var reaction = NotificationDataMapper.Decode<NotificationReaction>(intent?.GetStringExtra("reaction_json"));
        return reaction is { Source: NotificationSourceEnum.CustomerIO, Reaction: ReactionEnum.Opened } ? reaction.Payload : null;
    }

    private class AppResources : EmbeddedResourceProfile
    {
        public override System.Reflection.Assembly[] Assemblies => new[] { typeof(AppServices).Assembly };
    }
}
