using System;
using Android.App;
using Firebase.Messaging;

namespace Services
{
    /// <summary>
    /// Shows a push message that comes while the app runs, as a notification whose tap opens the
    /// app with the message's data; its delivery is a reaction of its own.
    /// </summary>
    [Service(Exported = false)]
    public class PushMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            var notification = message.GetNotification();
            var opened = new NotificationReaction(NotificationSourceEnum.CustomerIO, ReactionEnum.Opened,
                notification?.Title, notification?.Body, DateTimeOffset.Now, new(message.Data));
            StaticNotificationStorage.AddNotifReaction(opened.ChangeReaction(ReactionEnum.Delivered));
            NotificationUtils.DisplayRemoteNotification(this, message.MessageId, opened, opened.ChangeReaction(ReactionEnum.Cancelled), AndroidNotificationStyle.GetDefaultStyle());
        }
    }
}
