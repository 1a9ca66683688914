/*
 * Bridges notifications between Android and the cross-platform layer. Local requests are persisted
 * in StaticNotificationStorage and scheduled as alarms, while reactions are gathered in memory and
 * mirrored to storage. Reactions arrive three ways: a reaction_json extra on the launch intent of
 * a tapped local notification, the extras of a remote message that opened the app, and storage
 * writes made elsewhere, such as by the alarm receiver. Consumed reactions stay in memory but are
 * left out of every storage write. Token, provider name and the permission calls pass straight
 * through to the injected services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Services
{
    public class NotificationService : INotificationService
    {
        private static readonly Logger Log = ServicesLoggerBuilder.Get();
        /// <summary>
        /// An intent counts as a remote message only if it carries every one of these keys. These
        /// keys and the optional ones are kept out of the payload.
        /// </summary>
        private static HashSet<string> RequiredGoogleMessageKeys = new HashSet<string>{"google.message_id", "collapse_key", "from", "title", "body"};
        private static HashSet<string> OptionalGoogleMessageKeys = new HashSet<string>{"google.product_id", "gcm.n.analytics_data"};

        private readonly AndroidAppLifecycleService _appLifecycleService;
        private readonly PermissionService _permissionService;
        private readonly INotificationService _remote;

        public IReadOnlyList<LocalNotificationRequest> ScheduledLocalNotifications => StaticNotificationStorage.GetRequests();

        public string ProviderName => _remote.ProviderName;

        public string Token => _remote.Token;

        public event Action? NotificationReactionsChanged;

        private readonly List<NotificationReaction> _notificationReactions = new List<NotificationReaction>();
        /// <summary>
        /// Returns a copy, so callers can't change the list the service appends to.
        /// </summary>
        public IReadOnlyList<NotificationReaction> NotificationReactions => _notificationReactions.ToList();

        /// <summary>
        /// Reactions handed to Consume; they are filtered out of each storage write.
        /// </summary>
        private readonly HashSet<NotificationReaction> _consumedNotificationReactions = new HashSet<NotificationReaction>();

        public NotificationService(AndroidAppLifecycleService appLifecycleService,
            PermissionService permissionService,
            INotificationService remote)
        {
            _appLifecycleService = appLifecycleService;
            _permissionService = permissionService;
            _remote = remote;

            // Replaces the empty initial list with what storage holds, then subscribes so that
            // later storage writes are merged in.
            _notificationReactions = StaticNotificationStorage.GetNotifReactions();
            StaticNotificationStorage.Changed += LocalNotificationStorage_Changed;

            appLifecycleService.OnCreateEvent += AppLifecycleService_OnCreateEvent;
            appLifecycleService.OnNewIntentEvent += AppLifecycleService_OnNewIntentEvent;
            // The activity may already exist when the service is built, so its launch intent is
            // handled right away instead of waiting for the next OnCreate.
            AppLifecycleService_OnCreateEvent(null, null); // Process intent of 'active open'
        }

        private void LocalNotificationStorage_Changed()
        {
            // Only reactions not already in memory (compared by equality) are added. The service's
            // own writes therefore don't raise the event a second time, because those reactions
            // are already in the list before storage is written.
            var reactionsFromStorage = StaticNotificationStorage.GetNotifReactions().Except(_notificationReactions).ToList();
            if (reactionsFromStorage.Count > 0)
            {
                _notificationReactions.AddRange(reactionsFromStorage);
                NotificationReactionsChanged?.Invoke();
            }
        }

        private void AppLifecycleService_OnNewIntentEvent(Android.App.Activity? activity, Intent? intent)
        {
            ProcessIntent(intent);
        }

        private void AppLifecycleService_OnCreateEvent(Android.App.Activity? activity, Bundle? savedInstanceState)
        {
            ProcessIntent(_appLifecycleService.IntentFromOnCreate);
        }

        private void ProcessIntent(Intent? intent)
        {
            if (intent is null)
            {
                return;
            }


            // Basic ScheduleLocalNotification
            Log.Debug($"ProcessIntent() | intent: {intent}");
            // Intents without reaction_json, such as a launch from a remote message, go to the
            // remote-message parser instead.
            var reactionJson = intent.GetStringExtra("reaction_json");
            if (reactionJson is null)
            {
                ProcessIntentForGoogleMessage(intent);
                return;
            }

            var reaction = NotificationDataMapper.Decode<NotificationReaction>(reactionJson);
            if (reaction == null)
            {
                return; // for sanity
            }

            // The reaction returned by ChangeTimestamp is the one that gets kept and stored.
            reaction = reaction.ChangeTimestamp();
            _notificationReactions.Add(reaction);
            StaticNotificationStorage.UpdateNotifReactions(_notificationReactions.Except(_consumedNotificationReactions).ToList());
            NotificationReactionsChanged?.Invoke();
        }

        private void ProcessIntentForGoogleMessage(Intent intent)
        {
            Bundle? extras = intent.Extras;
            if (extras is null)
            {
                return;
            }

            foreach (string requiredGoogleMessageKey in RequiredGoogleMessageKeys)
            {
                if (!extras.ContainsKey(requiredGoogleMessageKey))
                {
                    return;
                }
            }

            var title = extras.GetString("title");
            var body = extras.GetString("body");
            Dictionary<string, string> remotePayload = new Dictionary<string, string>();
            Log.Debug($"ProcessIntentForGoogleMessage() | extras:{extras}");
            List<string>? extrasKeys = extras.KeySet()?.ToList();
            if (extrasKeys is not null)
            {
                foreach (string extrasKey in extrasKeys)
                {
                    // Values that are missing or not strings become empty strings.
                    string? extrasValue = extras.GetString(extrasKey) ?? "";
                    Log.Debug($"ProcessIntentForGoogleMessage() | [{extrasKey}] = {extrasValue}");

                    // Example: extras holding the five required keys, one google.-prefixed key and
                    // link=x give a payload of just {link: x}. Title and body are required keys,
                    // so they never reach the payload.
                    if (!RequiredGoogleMessageKeys.Contains(extrasKey) &&
                        !OptionalGoogleMessageKeys.Contains(extrasKey) &&
                        !extrasKey.StartsWith("google."))
                    {
                        remotePayload[extrasKey] = extrasValue;
                        Log.Debug($"ProcessIntentForGoogleMessage() | payload | [{extrasKey}] = {extrasValue}");
                    }
                }
            }

            // Opening the app from a remote message is the first the service learns of that
            // message, so a Delivered and an Opened reaction are recorded together.
            var delivered = new NotificationReaction(NotificationSourceEnum.CustomerIO, ReactionEnum.Delivered, title, body, DateTimeOffset.Now, remotePayload);
            var opened = delivered.ChangeReaction(ReactionEnum.Opened);
            _notificationReactions.Add(delivered);
            _notificationReactions.Add(opened);
            StaticNotificationStorage.UpdateNotifReactions(_notificationReactions.Except(_consumedNotificationReactions).ToList());
            NotificationReactionsChanged?.Invoke();
        }

        public async Task<bool> HasPermissionAsync()
        {
            return await _permissionService.HasNotificationPermissionAsync();
        }

        public async Task<bool> CanRequestPermissionAsync()
        {
            return await _permissionService.CanRequestNotificationPermissionAsync();
        }

        public async Task RequestPermissionAsync()
        {
            await _permissionService.RequestNotificationPermissionAsync();
        }

        public void Schedule(LocalNotificationRequest request)
        {
            var requests = StaticNotificationStorage.GetRequests();
            // Scheduling an existing Id replaces its stored request. The new alarm replaces the
            // old one, because both resolve to the same PendingIntent.
            requests.RemoveAll(it => it.Id == request.Id);
            requests.Add(request);
            StaticNotificationStorage.UpdateRequests(requests);
            NotificationUtils.ScheduleAlarm(_appLifecycleService.ApplicationContext, request.Id, request.Time);
        }

        public void Cancel(LocalNotificationRequest request)
        {
            var requests = StaticNotificationStorage.GetRequests();
            requests.RemoveAll(it => it.Id == request.Id);
            StaticNotificationStorage.UpdateRequests(requests);
            NotificationUtils.CancelAlarm(_appLifecycleService.ApplicationContext, request.Id);
        }

        public void Consume(NotificationReaction reaction)
        {
            // A reaction that was already consumed is ignored. Otherwise storage is rewritten
            // without it and without all earlier consumed reactions.
            if (_consumedNotificationReactions.Add(reaction))
            {
                StaticNotificationStorage.UpdateNotifReactions(_notificationReactions.Except(_consumedNotificationReactions).ToList());
            }
        }

        public void CancelAllDisplayedNotifications()
        {
            throw new NotSupportedException();
        }
    }
}
