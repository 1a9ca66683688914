/*
 * Keeps notification state in an app-private SharedPreferences file that both the native receiver
 * and the cross-platform service can see. Style parameters sit under their own keys, while local
 * requests and reactions are each stored as one JSON list under a fixed key. The file is opened
 * lazily on the first call, which also registers a listener that raises Changed on any key change,
 * style keys included. Every write uses Commit, so it finishes before the method returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Application = Android.App.Application;

namespace Services
{
    // This storage allows notifications to be handled by both native android AND appearing in cross-platform layer
    public static class StaticNotificationStorage
    {
        private static readonly Logger Log = ServicesLoggerBuilder.Get();

        private const string LocalRequestsKey = "StaticNotificationStorage.LocalRequests";
        private const string ReactionsKey = "StaticNotificationStorage.Reactions";

        // Required by Google CloudMessaging
        public const string AcceptedKey = "accepted";
        public const string CancelledKey = "cancelled";

        public static event Action? Changed;

        private const string PreferencesId = "local_notification_service";
        private static ISharedPreferences? _prefs;
        /// <summary>
        /// SharedPreferences holds change listeners only weakly, so this static field is what keeps
        /// the listener, and with it the Changed event, alive.
        /// </summary>
        private static ChangeListener _listener;

        /// <summary>
        /// Only the first call's context is used; later calls return the same preferences whatever
        /// context they pass.
        /// </summary>
        private static ISharedPreferences InitPrefs(Context context)
        {
            if (_prefs == null)
            {
                _listener = new ChangeListener(key => Changed?.Invoke());
                _prefs = context.GetSharedPreferences(PreferencesId, FileCreationMode.Private);
                _prefs.RegisterOnSharedPreferenceChangeListener(_listener);
            }

            return _prefs;
        }

        private class ChangeListener : Java.Lang.Object, ISharedPreferencesOnSharedPreferenceChangeListener
        {
            private readonly Action<string> _action;

            public ChangeListener(Action<string> action)
            {
                _action = action;
            }

            public void OnSharedPreferenceChanged(ISharedPreferences? sharedPreferences, string? key)
            {
                _action(key);
            }
        }

        public static bool TryReadStyleIntParam(string key, out int result)
        {
            var preferences = InitPrefs(Application.Context);
            // Contains is checked first so that a stored 0 counts as present, and callers fall
            // back elsewhere only when the key is missing.
            if (preferences.Contains(key))
            {
                result = preferences.GetInt(key, 0);
                return true;
            }

            result = 0;
            return false;
        }

        public static bool ReadStyleBoolParam(string key, bool defaultValue)
        {
            var preferences = InitPrefs(Application.Context);
            return preferences.GetBoolean(key, defaultValue);
        }

        public static void RemoveStyleParam(string key)
        {
            var preferences = InitPrefs(Application.Context);
            preferences.Edit().Remove(key).Commit();
        }

        public static string? ReadStyleStrParam(string key)
        {
            var preferences = InitPrefs(Application.Context);
            return preferences.GetString(key, null);
        }

        /// <summary>
        /// A null value removes the key instead of storing anything, so a later read falls back to
        /// its default; the int and string writers below follow the same rule.
        /// </summary>
        public static void WriteStyleBoolParam(string key, bool? value)
        {
            if (!value.HasValue)
            {
                RemoveStyleParam(key);
                return;
            }

            var preferences = InitPrefs(Application.Context);
            preferences.Edit().PutBoolean(key, value.Value).Commit();
        }

        public static void WriteStyleIntParam(string key, int? value)
        {
            if (!value.HasValue)
            {
                RemoveStyleParam(key);
                return;
            }

            var preferences = InitPrefs(Application.Context);
            preferences.Edit().PutInt(key, value.Value).Commit();
        }

        public static void WriteStyleStrParam(string key, string? value)
        {
            if (value == null)
            {
                RemoveStyleParam(key);
                return;
            }

            var preferences = InitPrefs(Application.Context);
            preferences.Edit().PutString(key, value).Commit();
        }

        #region LocalNotificationRequests

        /// <summary>
        /// Returns whatever NotificationDataMapper decodes from the stored JSON; the stored string
        /// is null until the first UpdateRequests.
        /// </summary>
        internal static List<LocalNotificationRequest> GetRequests()
        {
            var prefs = InitPrefs(Application.Context);
            var json = prefs.GetString(LocalRequestsKey, null);
            return NotificationDataMapper.DecodeList<LocalNotificationRequest>(json);
        }

        internal static void UpdateRequests(List<LocalNotificationRequest> requests)
        {
            var json = NotificationDataMapper.Encode(requests);
            Log.Debug($"UpdateRequests() | {json}");
            var prefs = InitPrefs(Application.Context);
            prefs.Edit().PutString(LocalRequestsKey, json).Commit();
        }

        /// <summary>
        /// Removes the requests that are due and returns them oldest first. Example: stored
        /// requests at 09:00, 10:00 and 12:00 with now at 11:00 return 09:00 and 10:00 and leave
        /// only 12:00 stored. Storage is rewritten only when something is due.
        /// </summary>
        public static IReadOnlyList<LocalNotificationRequest> ExtractRequestsToDisplay()
        {
            var requests = GetRequests();
            var now = DateTimeOffset.Now;
            var requestsToDisplay = requests.Where(it => it.Time < now).OrderBy(it => it.Time).ToList();
            if (requestsToDisplay.Count > 0)
            {
                requests = requests.Except(requestsToDisplay).OrderBy(it => it.Time).ToList();
                UpdateRequests(requests);
            }

            return requestsToDisplay;
        }

        #endregion

        #region NotificationReaction

        public static List<NotificationReaction> GetNotifReactions()
        {
            var prefs = InitPrefs(Application.Context);
            var json = prefs.GetString(ReactionsKey, null);
            // A null decode result becomes an empty list, so callers can add to the result
            // directly.
            return NotificationDataMapper.DecodeList<NotificationReaction>(json) ?? new List<NotificationReaction>();
        }

        public static void UpdateNotifReactions(List<NotificationReaction> reactions)
        {
            var json = NotificationDataMapper.Encode(reactions);
            Log.Debug($"UpdateNotifReactions() | {json}");
            var prefs = InitPrefs(Application.Context);
            prefs.Edit().PutString(ReactionsKey, json).Commit();
        }

        /// <summary>
        /// Reads, changes and rewrites the whole list. The Commit raises Changed, which is how
        /// reactions from the alarm receiver reach NotificationService.
        /// </summary>
        public static void AddNotifReaction(NotificationReaction reaction)
        {
            var notifReactions = GetNotifReactions();
            notifReactions.Add(reaction);
            UpdateNotifReactions(notifReactions);
        }

        #endregion
    }
}
