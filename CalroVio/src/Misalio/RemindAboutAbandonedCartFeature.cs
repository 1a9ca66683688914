/*
 * Keeps one local "cart abandoned" reminder in step with the cart. InitializeAsync asks for
 * notification permission, subscribes to cart, app-resume and reaction events, and then releases
 * the wait in ScheduleReminder. Every event goes through RefreshReminder, which consumes reminder
 * reactions and then cancels or schedules the reminder based on the persisted EnableForCurrentCart
 * flag and the cart size. A cart change turns the flag on; a handled reminder reaction, or a
 * stored reminder time already past at start-up, turns it off.
 */
using Services;

namespace Misalio
{
    public class RemindAboutAbandonedCartFeature
    {
        private const string reminder_notification_id = "reminder_notification_id";
        
        private readonly TorlaToContainer _servicesContainer;
        private readonly TrackerComponent _tracker;
        private readonly IStorage _storage;
        private bool _initialized;
        
        private static Logger Log = CalroVioLoggerBuilder.Get();
        
        /// <summary>
        /// Persisted so the decision survives restarts; it defaults to true when nothing is stored.
        /// </summary>
        private bool EnableForCurrentCart
        {
            get => _storage.LoadBool("RemindAboutAbandonedCartFeature.EnableForCurrentCart", true);
            set => _storage.SaveBool("RemindAboutAbandonedCartFeature.EnableForCurrentCart", value);
        }
        
        /// <summary>
        /// Time of the last scheduled reminder. It is MaxValue when none was ever scheduled, so the
        /// past-date check in InitializeAsync does nothing on a fresh install.
        /// </summary>
        public DateTimeOffset NotificationDate
        {
            get => _storage.LoadDateTime("RemindAboutAbandonedCartFeature.NotificationDate", DateTimeOffset.MaxValue);
            set => _storage.SaveDateTime("RemindAboutAbandonedCartFeature.NotificationDate", value);
        }
        
        private readonly HashSet<NotificationReaction> _consumed = new();
        private readonly TaskCompletionSource _initializeCompletion = new();

        public RemindAboutAbandonedCartFeature(TorlaToContainer servicesContainer, TrackerComponent tracker)
        {
            _servicesContainer = servicesContainer;
            _storage = servicesContainer.Storage;
            _tracker = tracker;
        }

        public async Task InitializeAsync()
        {
            if (_initialized)
            {
                return;
            }

            // Set before the first await, so a second call made while permission is being
            // requested returns at once, before initialisation has finished.
            _initialized = true;

            await CheckPermissionAsync();

            _servicesContainer.Cart.Changed += OnCartChanged;
            _servicesContainer.Cart.ItemChanged += OnCartChanged;
            _servicesContainer.AppLifecycle.ResumedChanged += RefreshReminder;
            _servicesContainer.Notifications.NotificationReactionsChanged += RefreshReminder;
            
            Log.Info($"InitializeAsync() | NotificationDate: {NotificationDate} | DateTimeOffset.Now: {DateTimeOffset.Now}");
            
            // A stored reminder time in the past means that reminder is already due, so the
            // reminder stays off until the cart changes.
            if (NotificationDate < DateTimeOffset.Now)
            {
                EnableForCurrentCart = false;
            }
            
            Log.Info($"InitializeAsync() | EnableForCurrentCart: {EnableForCurrentCart}");
            
            _initializeCompletion.TrySetResult();
        }

        private void OnCartChanged()
        {
            EnableForCurrentCart = true;
            RefreshReminder();
        }

        /// <summary>
        /// Returns true at once if permission is already held. Otherwise it requests permission
        /// only when asking is possible and tracks the outcome, and it returns false without
        /// tracking when it cannot ask.
        /// </summary>
        private async Task<bool> CheckPermissionAsync()
        {
            var notifications = _servicesContainer.Notifications;
            if (await notifications.HasPermissionAsync())
            {
                return true;
            }

            if (await notifications.CanRequestPermissionAsync())
            {
                await notifications.RequestPermissionAsync();
                if (await notifications.HasPermissionAsync())
                {
                    _tracker.TrackEvent("push_notification_permission_Granted");
                    return true;
                }

                _tracker.TrackEvent("push_notification_permission_Denied");
            }

            return false;
        }

        private void RefreshReminder()
        {
            var notifications = _servicesContainer.Notifications;
            Log.Info($"RefreshReminder()");
            Log.Info($"RefreshReminder | NotificationReactions:{notifications.NotificationReactions.Count}");
            foreach (var reaction in notifications.NotificationReactions)
            {
                // Only reactions carrying the payload that ScheduleReminder attaches are handled;
                // all others are skipped here.
                if (reaction.GetPayload("reminder_action") != "cart_abandoned")
                {
                    continue;
                }

                // Add returns false for a reaction seen before, so each reminder reaction is
                // consumed and tracked only once.
                if (!_consumed.Add(reaction))
                {
                    continue;
                }
                
                notifications.Consume(reaction);
                
                EnableForCurrentCart = false;

                switch (reaction.Reaction)
                {
                    case ReactionEnum.Delivered:
                        _tracker.TrackEvent("cart_abandoned_notification_Displayed");
                        break;
                    case ReactionEnum.Opened:
                        _tracker.TrackEvent("cart_abandoned_notification_Click");
                        break;
                }
            }

            Log.Info($"RefreshReminder | EnableForCurrentCart: {EnableForCurrentCart}");
            
            if (!EnableForCurrentCart)
            {
                CancelReminder();
                return;
            }

            var cartCount = _servicesContainer.Cart.Items.Count;
            
            Log.Info($"RefreshReminder | Cart.Count: {cartCount}");
            
            // An empty cart cancels the reminder even while the flag is on.
            if (cartCount == 0)
            {
                CancelReminder();
                return;
            }
            
            ScheduleReminder();
        }

        private void CancelReminder()
        {
            var notifications = _servicesContainer.Notifications;
            // Matches are copied to a list before Cancel runs, so cancelling does not change the
            // sequence being walked.
            var scheduled = notifications.ScheduledLocalNotifications
                .Where(it => it.Id == reminder_notification_id).ToList();
            
            foreach (var reminder in scheduled)
            {
                Log.Info($"CancelReminder() | {reminder}");
                notifications.Cancel(reminder);
            }
        }

        private async void ScheduleReminder()
        {
            Log.Info($"ScheduleReminder()");
            
            await _initializeCompletion.Task;
            
            var notifications = _servicesContainer.Notifications;
            if (!await notifications.HasPermissionAsync())
            {
                Log.Info($"ScheduleReminder() - NO PERMISSION");
                return;
            }
            
            var minShowPeriod = TimeSpan.FromHours(24);
            var triggerHoursStart = TimeSpan.FromHours(9);
            var triggerHoursEnd = TimeSpan.FromHours(23);
            
            // The target is 24 hours from now, then moved into the 9:00 to 23:00 window. For
            // example, a call at 14:00 is due at 14:00 the next day, which is inside the window,
            // so it is left unchanged; exactly 23:00 is also kept, because only later times are
            // moved.
            var nextNotificationAtDateTime = DateTimeOffset.Now.Add(minShowPeriod);
            // Subtracting the date leaves the time of day of the due moment.
            var nextNotificationAtTime = nextNotificationAtDateTime - nextNotificationAtDateTime.Date;
            
            Log.Info($"ScheduleReminder() | timeOfDay: {nextNotificationAtTime}");
            
            // Time of day modulo 24 hours, keeping the reminder between 9:00 and 23:00. Example:
            // due at 03:00 gives +6h to 09:00; due at 23:30 gives +0.5h + 9h, landing at 09:00.
            var timeOfDay = TimeSpan.FromMinutes(nextNotificationAtTime.TotalMinutes % minShowPeriod.TotalMinutes);
            
            if (timeOfDay < triggerHoursStart)
            {
                nextNotificationAtDateTime = nextNotificationAtDateTime.Add(triggerHoursStart - timeOfDay);
            }
            else if (timeOfDay > triggerHoursEnd)
            {
                nextNotificationAtDateTime = nextNotificationAtDateTime.Add(minShowPeriod - timeOfDay + triggerHoursStart);
            }

            // The id is what CancelReminder matches on, and the payload pair is what
            // RefreshReminder filters reactions by.
            var reminder = new LocalNotificationRequest(
                reminder_notification_id,
                "Turn books into cash!", 
                "Complete your buyback order now and get paid.", 
                nextNotificationAtDateTime, 
                ("reminder_action", "cart_abandoned")
            );

            _servicesContainer.Notifications.Schedule(reminder);
            
            _tracker.TrackEvent("cart_abandoned_notification_Scheduled");

            // Saved so the next InitializeAsync can tell whether this reminder's time has passed.
            NotificationDate = nextNotificationAtDateTime;  
            
            Log.Info($"ScheduleReminder() | NotificationDate: {NotificationDate}");
        }
    }
}
