/*
 * Runs when a scheduled alarm fires: it wakes the screen and takes every stored request whose time
 * has passed, not only the one the alarm was set for. It shows each request with the default style
 * and records a Delivered reaction for it in storage, where NotificationService picks it up
 * through the Changed event.
 */
using System;
using Android.Content;

namespace Services
{
    [BroadcastReceiver(Exported = true, Enabled = true, Label = "Local Notifications Broadcast Receiver")]
    public class DisplayAlarmNotificationBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Log.Info($"DisplayAlarmNotificationBroadcastReceiver.OnReceive() {DateTimeOffset.Now}");

            NotificationUtils.WakeUpScreen(context);

            var requestsToDisplay = StaticNotificationStorage.ExtractRequestsToDisplay();
            foreach (var request in requestsToDisplay)
            {
                NotificationUtils.DisplayLocalNotification(context, request, AndroidNotificationStyle.GetDefaultStyle());
                StaticNotificationStorage.AddNotifReaction(NotificationReaction.From(ReactionEnum.Delivered, request));
            }
        }

        private static readonly Logger Log = ServicesLoggerBuilder.Get();
    }
}
