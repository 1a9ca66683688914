/*
 * Static Android glue for local notifications: it schedules and cancels alarms that fire
 * DisplayAlarmNotificationBroadcastReceiver, builds and posts notifications from a style, and
 * briefly wakes the screen. Each posted notification's tap intent relaunches the app with the
 * Opened reaction as JSON under reaction_json, which NotificationService reads back. From API 31
 * on, every PendingIntent flag set also includes Immutable, since a mutability flag is required
 * there.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using JavaSystem = Java.Lang.JavaSystem;

namespace Services
{
    public static class NotificationUtils
    {
        /// <summary>
        /// The launch intent comes from the package manager, so tapping opens the app's launcher
        /// activity with the reaction attached.
        /// </summary>
        private static PendingIntent? MakePendingIntentForLaunchApp(Context context, NotificationReaction reaction)
        {
            var packageName = context.PackageName;
            var launchIntent = context.PackageManager.GetLaunchIntentForPackage(packageName);

            var json = NotificationDataMapper.Encode(reaction);
            launchIntent.PutExtra("reaction_json", json);
            // A request code of its own, so each notification keeps its own extras.
            return PendingIntent.GetActivity(context, reaction.GetHashCode(), launchIntent, OneShotFlag());
        }

        /// <summary>
        /// OneShot makes each tap intent usable only once.
        /// </summary>
        private static PendingIntentFlags OneShotFlag()
        {
            if ((int)Build.VERSION.SdkInt < 31)
            {
                return PendingIntentFlags.OneShot;
            }

            return PendingIntentFlags.OneShot | PendingIntentFlags.Immutable;
        }

        /// <summary>
        /// UpdateCurrent keeps a matching broadcast PendingIntent but refreshes its extras.
        /// </summary>
        private static PendingIntentFlags UpdateCurrentFlag()
        {
            if ((int)Build.VERSION.SdkInt < 31)
            {
                return PendingIntentFlags.UpdateCurrent;
            }

            return PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable;
        }

        /// <summary>
        /// Android identifies a posted notification by tag and id together, so posting again with
        /// the same pair replaces the earlier notification.
        /// </summary>
        private static void ShowNotification(Context context, string? tag, int id, Notification notification)
        {
            var notificationManager = NotificationManager.FromContext(context);
            notificationManager?.Notify(tag, id, notification);
        }

        /// <summary>
        /// The request code is always 0, so the alarm id set as the intent action is what keeps one
        /// request's PendingIntent apart from another's. Scheduling and cancelling the same id
        /// therefore resolve to the same PendingIntent.
        /// </summary>
        private static (AlarmManager, PendingIntent) PrepareAlarmAndIntent(Context context, string? id = null)
        {
            var inIntent = new Intent(context, typeof(DisplayAlarmNotificationBroadcastReceiver));
            inIntent.SetAction(id ?? "");
            var pendingIntent = PendingIntent.GetBroadcast(context, 0, inIntent, UpdateCurrentFlag());

            var alarm = (AlarmManager)context.GetSystemService(Context.AlarmService);
            return (alarm, pendingIntent);
        }

        public static void ScheduleAlarm(Context context, string id, DateTimeOffset dateTime)
        {
            var (alarm, pendingIntent) = PrepareAlarmAndIntent(context, id);

            // Converts the target time to wall-clock epoch milliseconds by adding the remaining
            // span to the current Java time. For example, a target 90 s ahead gives
            // CurrentTimeMillis() + 90000, and a past target gives a time that has already passed.
            var timeSpan = dateTime - DateTimeOffset.Now;
            var timeInMillis = JavaSystem.CurrentTimeMillis() + (long)timeSpan.TotalMilliseconds;

            // #34837: On 33+ the app must have "Alarms & reminders" set to "Allowed". If not,
            // android throws an exception when SetExact or SetExactAndAllowWhileIdle is called.
            // https://developer.android.com/about/versions/14/changes/schedule-exact-alarms
            // https://developer.android.com/about/versions/12/behavior-changes-12#exact-alarm-permission
            // CanScheduleExactAlarms exists from 31 on; below it exact alarms need no permission.
            if ((int)Build.VERSION.SdkInt < 31 || alarm.CanScheduleExactAlarms())
            {
                alarm.SetExact(AlarmType.RtcWakeup, timeInMillis, pendingIntent);
            }
            else
            {
                // Without exact-alarm permission an inexact alarm is set, which the system may
                // deliver later than requested.
                alarm.Set(AlarmType.RtcWakeup, timeInMillis, pendingIntent);
            }
        }

        public static void CancelAlarm(Context context, string id)
        {
            var (alarm, pendingIntent) = PrepareAlarmAndIntent(context, id);
            alarm.Cancel(pendingIntent);
        }

        private static void CreateNotificationChannel(Context context, AndroidNotificationStyle style)
        {
            if ((int)Build.VERSION.SdkInt < 26)
            {
                return;
            }

            // Re-creating an existing channel id doesn't add a second channel, so this step runs
            // before every notification.
            var channel = new NotificationChannel(style.ChannelId, style.ChannelName, NotificationImportance.Default);
            if (!string.IsNullOrEmpty(style.ChannelDescOrNull))
            {
                channel.Description = style.ChannelDescOrNull;
            }

            var notificationManager = NotificationManager.FromContext(context);
            notificationManager?.CreateNotificationChannel(channel);
        }

        private static Notification.Builder PrepareNotificationBuilder(Context context, NotificationReaction opened, NotificationReaction cancelled, AndroidNotificationStyle style)
        {
            CreateNotificationChannel(context, style);

            // Auto-cancel removes the notification once it is tapped, and the content intent
            // carries the Opened reaction.
            var notificationBuilder = new Notification.Builder(context, style.ChannelId)
                .SetContentTitle(opened.Title)
                .SetContentText(opened.Body)
                .SetContentIntent(MakePendingIntentForLaunchApp(context, opened))
                .SetColor(style.Color)
                .SetSmallIcon(style.SmallIconResource)
                .SetOngoing(false)
                .SetAutoCancel(true);

            // A custom layout replaces the standard content only on API 24 and up, and only if a
            // layout id was configured. Otherwise the optional large app icon is used.
            if ((int)Build.VERSION.SdkInt >= 24 && style.CustomLayoutId != 0)
            {
                var normalView = new RemoteViews(context.PackageName, style.CustomLayoutId);
                var expandedView = new RemoteViews(context.PackageName, style.CustomLayoutId);

                if (style.CustomLayoutTitleId != 0)
                {
                    normalView.SetTextViewText(style.CustomLayoutTitleId, opened.Title);
                    expandedView.SetTextViewText(style.CustomLayoutTitleId, opened.Title);
                }

                if (style.CustomLayoutBodyId != 0)
                {
                    normalView.SetTextViewText(style.CustomLayoutBodyId, opened.Body);
                    expandedView.SetTextViewText(style.CustomLayoutBodyId, opened.Body);

                    // The collapsed view always hides the body, while the expanded view shows it
                    // unless the body is null or empty.
                    ViewStates expandedBodyViewStates = string.IsNullOrEmpty(opened.Body)
                        ? ViewStates.Gone
                        : ViewStates.Visible;

                    normalView.SetViewVisibility(style.CustomLayoutBodyId, ViewStates.Gone);
                    expandedView.SetViewVisibility(style.CustomLayoutBodyId, expandedBodyViewStates);
                }

                notificationBuilder
                    .SetStyle(new Notification.DecoratedCustomViewStyle())
                    .SetCustomContentView(normalView)
                    .SetCustomBigContentView(expandedView);
            }
            else if (style.DisplayLargeAppIcon)
            {
                // The app icon may be a plain bitmap or an adaptive icon that has to be drawn onto
                // a bitmap first. Any other drawable type gets no large icon.
                Drawable appIcon = context.ApplicationInfo.LoadIcon(context.PackageManager)!;
                if (appIcon is BitmapDrawable bitmapDrawable)
                {
                    notificationBuilder.SetLargeIcon(bitmapDrawable.Bitmap);
                }
                if (appIcon is AdaptiveIconDrawable adaptiveIcon)
                {
                    notificationBuilder.SetLargeIcon(ConvertAdaptiveIconToBitmap(adaptiveIcon));
                }
            }

            return notificationBuilder;
        }

        /// <summary>
        /// Renders the icon at its intrinsic size, using 512 for any dimension it doesn't report.
        /// For example, an intrinsic width of -1 gives a bitmap 512 pixels wide.
        /// </summary>
        private static Bitmap? ConvertAdaptiveIconToBitmap(AdaptiveIconDrawable? adaptiveIcon)
        {
            // https://stackoverflow.com/questions/31322636/convert-adaptiveicondrawable-to-bitmap

            int width = adaptiveIcon!.IntrinsicWidth;
            int height = adaptiveIcon.IntrinsicHeight;
            if (width <= 0) width = 512;
            if (height <= 0) height = 512;

            Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888!)!;
            Canvas canvas = new Canvas(bitmap);
            adaptiveIcon.SetBounds(0, 0, canvas.Width, canvas.Height);
            adaptiveIcon.Draw(canvas);

            return bitmap;
        }

        #region DisplayNotifications

        public static void DisplayLocalNotification(Context context, LocalNotificationRequest request, AndroidNotificationStyle style)
        {
            NotificationReaction opened = NotificationReaction.From(ReactionEnum.Opened, request);
            NotificationReaction cancelled = NotificationReaction.From(ReactionEnum.Cancelled, request);
            var notificationBuilder = PrepareNotificationBuilder(context, opened, cancelled, style);
            // Posted with the request id as tag and id 0. Remote notifications use id 1, so a
            // local and a remote notification that share a tag don't replace each other.
            ShowNotification(context, request.Id, 0, notificationBuilder.Build());
        }

        public static void DisplayRemoteNotification(Context context, string messageId, NotificationReaction opened, NotificationReaction cancelled, AndroidNotificationStyle style)
        {
            var notificationBuilder = PrepareNotificationBuilder(context, opened, cancelled, style);
            ShowNotification(context, messageId, 1, notificationBuilder.Build());
        }

        #endregion

        #region WakeUpScreen

        public static void WakeUpScreen(Context context)
        {
            // https://developer.android.com/reference/android/os/PowerManager.WakeLock
            // https://stackoverflow.com/questions/29598995/pushnotifications-wake-device-screen-if-it-is-off-and-do-not-shake-pending-for
            // https://proandroiddev.com/keeping-phone-screen-turned-on-3afc3b79b5e4

            var powerManager = (PowerManager)context.GetSystemService(Context.PowerService);
            // Acts only when the screen is off. One wake lock turns the screen on and the other
            // keeps the CPU running, and each is released automatically after 3000 ms.
            if (!powerManager.IsInteractive)
            {
                powerManager.NewWakeLock(WakeLockFlags.Full | WakeLockFlags.AcquireCausesWakeup | WakeLockFlags.OnAfterRelease, "show-notification-lock").Acquire(3000);
                powerManager.NewWakeLock(WakeLockFlags.Partial, "show-notification-cpu-lock").Acquire(3000);
            }
        }

        #endregion
    }
}
