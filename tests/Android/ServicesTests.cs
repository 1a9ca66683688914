using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Services;
using Xunit;
using Manifest = Android.Manifest;

namespace CalroVio.Tests.Android;

[Collection("android")]
public class ServicesTests(AndroidFixture device)
{
    /// <summary>
    /// A push provider that does nothing. It reports no permission, no scheduled notifications and
    /// no reactions, gives a null token and ignores each call.
    /// </summary>
    private class NoPush : INotificationService
    {
        public IReadOnlyList<LocalNotificationRequest> ScheduledLocalNotifications => Array.Empty<LocalNotificationRequest>();
        public string ProviderName => "none";
        public string Token => null!;
        public event Action? NotificationReactionsChanged;
        public IReadOnlyList<NotificationReaction> NotificationReactions => Array.Empty<NotificationReaction>();
        public Task<bool> HasPermissionAsync() => Task.FromResult(false);
        public Task<bool> CanRequestPermissionAsync() => Task.FromResult(false);
        public Task RequestPermissionAsync() => Task.CompletedTask;
        public void Schedule(LocalNotificationRequest request) { }
        public void Cancel(LocalNotificationRequest request) { }
        public void Consume(NotificationReaction reaction) { }
        public void CancelAllDisplayedNotifications() { }
    }

    [Fact]
    public async Task DueLocalNotificationsAreShownAndATapOnEachReportsItsOwnOpening()
    {
        var notifications = new NotificationService(device.Lifecycle, new PermissionService(device.Lifecycle), new NoPush());
        var shown = NotificationManager.Current.Shown;
        shown.Clear();
        // Due in 300 ms, so the requests are still pending when listed below. The later 400 ms
        // wait puts them about 100 ms past due before the alarms are fired.
        var soon = DateTimeOffset.Now.AddMilliseconds(300);
        notifications.Schedule(new LocalNotificationRequest("a", "First", "Body a", soon, ("kind", "a")));
        notifications.Schedule(new LocalNotificationRequest("b", "Second", "Body b", soon, ("kind", "b")));
        notifications.Schedule(new LocalNotificationRequest("c", "Third", "Body c", soon, ("kind", "c")));
        // Cancelling c before its time checks that a cancelled request drops out of the scheduled
        // list and is never shown.
        notifications.Cancel(notifications.ScheduledLocalNotifications.Single(it => it.Id == "c"));
        Assert.Equal(new[] { "a", "b" }, notifications.ScheduledLocalNotifications.Select(it => it.Id));

        await Task.Delay(400);
        // Only alarms whose time has passed fire here. The test expects a and b to be shown in the
        // order they were scheduled, and none to stay scheduled.
        AlarmManager.FireDue();

        Assert.Equal(new[] { "First", "Second" }, shown.Select(it => it.Notification.Title));
        Assert.Empty(notifications.ScheduledLocalNotifications);
        NotificationReaction? handled = null;
        foreach (var (_, _, notification) in shown.ToList())
        {
            NotificationManager.Current.Tap(notification);
            // The tap starts an activity with the notification's intent, and that last started
            // intent is handed to OnNewIntent, as a running app receives it.
            device.Activity.OnNewIntent(Activity.Started.Last());
            // The opening handled before this tap stays out of storage.
            Assert.DoesNotContain(StaticNotificationStorage.GetNotifReactions(), it => it.Reaction == ReactionEnum.Opened && it.GetPayload("kind") == handled?.GetPayload("kind"));
            // Consuming the reaction just recorded is what the next pass checks: it must no longer
            // be in storage. On the first pass handled is null, so the check looks for an Opened
            // reaction with a null kind.
            notifications.Consume(handled = notifications.NotificationReactions.Last());
        }

        var opened = notifications.NotificationReactions.Where(it => it.Reaction == ReactionEnum.Opened).Select(it => it.GetPayload("kind"));
        Assert.Equal(new[] { "a", "b" }, opened);
        // Each of the two notifications shown also gives one Delivered reaction, next to the two
        // Opened ones.
        Assert.Equal(2, notifications.NotificationReactions.Count(it => it.Reaction == ReactionEnum.Delivered));
    }

    [Fact]
    public async Task AlertShowsOneDialogAndAnswersWithTheButtonPressed()
    {
        var alerts = new AlertService(device.Lifecycle);

        // The answer stays pending until a button is pressed, so it is awaited only after the
        // dialog is checked and pressed.
        var answer = alerts.DisplayAlert("Remove book", "Remove it from the cart?", "Yes", "No");

        var dialog = Assert.Single(Dialog.Showing);
        Assert.Equal(("Remove book", "Yes", "No"), (dialog.Title, dialog.PositiveButton, dialog.NegativeButton));
        dialog.Press("Yes");
        Assert.True(await answer);
        Assert.Empty(Dialog.Showing);
    }

    [Fact]
    public async Task NotificationPermissionIsAskedUntilRefusedForGood()
    {
        var permissions = new PermissionService(device.Lifecycle);

        // The request is started first so that its entry exists in PermissionRequests. The denial
        // is recorded for the permission asked for and then handed back to the requesting activity
        // with its own request code.
        async Task Refuse()
        {
            var asked = permissions.RequestNotificationPermissionAsync();
            var (activity, names, code) = Activity.PermissionRequests.Last();
            global::Android.Content.Permissions.Answer(names[0], false);
            activity.OnRequestPermissionsResult(code, names, new[] { global::Android.Content.PM.Permission.Denied });
            await asked;
        }

        Assert.False(await permissions.HasNotificationPermissionAsync());
        Assert.True(await permissions.CanRequestNotificationPermissionAsync());
        await Refuse();
        // One refusal still leaves the permission askable; only the second makes the service
        // report that it can no longer ask.
        Assert.True(await permissions.CanRequestNotificationPermissionAsync());
        await Refuse();
        Assert.False(await permissions.CanRequestNotificationPermissionAsync());
    }

    [Fact]
    public async Task SignInAnswersWithTheSetAccountOrAsCancelled()
    {
        // Each account is id, e-mail, first name, last name, separated by commas. These are
        // process-wide variables, so the finally block clears them even when an assertion fails.
        Environment.SetEnvironmentVariable("GOOGLE_ACCOUNT", "g-42,gail@example.com,Gail,Green");
        Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", "fb-7,fay@example.com,Fay,Fox");
        try
        {
            var google = new GoogleHelperService(device.Lifecycle).GetProfile();
            // Sign-in finishes through work posted to the main thread, which only runs while the
            // test pumps the looper.
            AndroidFixture.RunUntil(() => google.IsCompleted);
            Assert.Equal(("g-42", "gail@example.com", "Gail"), ((await google).GoogleId, (await google).Email, (await google).FirstName));

            var facebook = new FacebookSdkService(device.Lifecycle, false);
            Assert.True(facebook.IsAppInstalled());
            var login = facebook.Login();
            AndroidFixture.RunUntil(() => login.IsCompleted);
            Assert.Equal(("fb-7", "Fay", "Fox"), ((await login).UserId, (await login).GivenName, (await login).FamilyName));

            Environment.SetEnvironmentVariable("GOOGLE_ACCOUNT", null);
            // With no Google account set, the profile comes back null, which is the cancelled
            // answer.
            Assert.Null(await CompleteOnMainThread(new GoogleHelperService(device.Lifecycle).GetProfile()));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GOOGLE_ACCOUNT", null);
            Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", null);
        }
    }

    /// <summary>
    /// Pumps the main thread until the task has ended, so that awaiting the returned task does not
    /// wait on work nobody runs.
    /// </summary>
    private static Task<T> CompleteOnMainThread<T>(Task<T> task)
    {
        AndroidFixture.RunUntil(() => task.IsCompleted);
        return task;
    }
}
