/*
 * Test doubles for the notification, app lifecycle and analytics services that record what the
 * code under test does instead of reaching a device. FakeNotifications keeps scheduled requests
 * keyed by Id, always grants permission and never offers to ask for it. React lets a test play a
 * reaction by appending it and raising NotificationReactionsChanged, and Consumed and Events hold
 * what the code acknowledged or logged so tests can assert on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Services;

namespace CalroVio.Tests.Helpers;

/// <summary>
/// INotificationService that keeps scheduled requests and reactions in lists, with permission.
/// </summary>
public class FakeNotifications : INotificationService
{
    public readonly List<LocalNotificationRequest> Scheduled = new();
    public readonly List<NotificationReaction> Reactions = new();
    public readonly List<NotificationReaction> Consumed = new();

    /// <summary>
    /// Returns a copy, so a caller enumerating it is unaffected by later Schedule or Cancel calls.
    /// </summary>
    public IReadOnlyList<LocalNotificationRequest> ScheduledLocalNotifications => Scheduled.ToList();
    public string ProviderName => "test";
    public string Token => "token";
    public event Action? NotificationReactionsChanged;
    public IReadOnlyList<NotificationReaction> NotificationReactions => Reactions.ToList();

    public Task<bool> HasPermissionAsync() => Task.FromResult(true);
    public Task<bool> CanRequestPermissionAsync() => Task.FromResult(false);
    public Task RequestPermissionAsync() => Task.CompletedTask;

    public void Schedule(LocalNotificationRequest request)
    {
        // Removing any request with the same Id first makes Schedule a replace: scheduling Id 7
        // twice leaves one entry, the later request.
        Scheduled.RemoveAll(it => it.Id == request.Id);
        Scheduled.Add(request);
    }

    public void Cancel(LocalNotificationRequest request) => Scheduled.RemoveAll(it => it.Id == request.Id);
    public void Consume(NotificationReaction reaction) => Consumed.Add(reaction);
    public void CancelAllDisplayedNotifications() { }

    public void React(NotificationReaction reaction)
    {
        Reactions.Add(reaction);
        NotificationReactionsChanged?.Invoke();
    }
}

public class FakeLifecycle : IAppLifecycleService
{
    public event Action? ResumedChanged;
    public bool Resumed => true;
}

public class FakeAnalytics : IAnalyticsService
{
    public readonly List<string> Events = new();
    public void LogEvent(string eventName, Dictionary<string, string> eventParams) => Events.Add(eventName);
    public void LogException(Exception ex, bool isFatal) { }
}
