/*
 * Tests RemindAboutAbandonedCartFeature on a container built mostly from nulls, with fake
 * notifications, analytics and lifecycle and a memory storage. A cart change must schedule a
 * single cart_abandoned reminder about a day later at a daytime hour, and clearing the cart
 * cancels it. A Delivered reaction played through FakeNotifications.React must be consumed and
 * logged to analytics, and must leave nothing scheduled.
 */
using System;
using System.Threading.Tasks;
using CalroVio.NewPages;
using CalroVio.Tests.Helpers;
using global::Misalio;
using global::Misalio.Model;
using Misalio.Core.Models;
using Services;
using Utils;
using Xunit;

namespace CalroVio.Tests.Misalio;

public class ReminderTests
{
    private static (TorlaToContainer, FakeNotifications, FakeAnalytics) Container()
    {
        var notifications = new FakeNotifications();
        var analytics = new FakeAnalytics();
        var container = new TorlaToContainer(null, analytics, null, new FakeLifecycle(), null, null, new CryptographyService(),
            null, null, null, null, null, notifications, null, null, new MemoryStorage(), null, null, new ImageRepository(null));
        return (container, notifications, analytics);
    }

    private static CartItem2 Item() => new(ISBN13.Parse("9780306406157"), 1, ConditionTypes.Acceptable, EditionTypes.CurrentEdition, true);

    [Fact]
    public async Task CartChangeSchedulesOneReminderADayLaterInDaytimeAndEmptyCartCancelsIt()
    {
        var (container, notifications, _) = Container();
        // A separate FakeAnalytics keeps the tracker's events apart from the container's.
        var feature = new RemindAboutAbandonedCartFeature(container, new TrackerComponent(new FakeAnalytics()));
        await feature.InitializeAsync();
        var before = DateTimeOffset.Now;

        container.Cart.Add(Item());

        var reminder = Assert.Single(notifications.Scheduled);
        Assert.Equal("cart_abandoned", reminder.Payload["reminder_action"]);
        // The 24 to 34 hour window leaves room for the time to move forward into daytime. The next
        // check requires an hour between 9 and 23.
        Assert.InRange(reminder.Time, before.AddHours(24), before.AddHours(24 + 10));
        Assert.InRange(reminder.Time.TimeOfDay, TimeSpan.FromHours(9), TimeSpan.FromHours(23));

        container.Cart.Clear();
        Assert.Empty(notifications.Scheduled);
    }

    [Fact]
    public async Task DeliveredReminderIsConsumedTrackedAndNotScheduledAgain()
    {
        var (container, notifications, analytics) = Container();
        // Here the tracker shares the container's analytics, so the event it logs shows up in
        // analytics.Events.
        var feature = new RemindAboutAbandonedCartFeature(container, new TrackerComponent(analytics));
        await feature.InitializeAsync();
        container.Cart.Add(Item());
        var reminder = Assert.Single(notifications.Scheduled);

        // The delivered reaction is built from the scheduled request itself.
        var delivered = NotificationReaction.From(ReactionEnum.Delivered, reminder);
        notifications.React(delivered);

        Assert.Equal(delivered, Assert.Single(notifications.Consumed));
        Assert.Contains("cart_abandoned_notification_Displayed", analytics.Events);
        Assert.Empty(notifications.Scheduled);
    }
}
