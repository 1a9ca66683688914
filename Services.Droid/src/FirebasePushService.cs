/*
 * Reports the device's Firebase Cloud Messaging token under the provider name FCM, and otherwise
 * acts as an empty notification provider. The constructor starts the token fetch without awaiting
 * it, so Token reads null until the fetch finishes and stays null if the fetch fails. The local
 * notification list and the reaction list are always empty, and the scheduling, cancelling and
 * consuming methods throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Gms.Extensions;
using Firebase.Messaging;

namespace Services
{
    /// <summary>
    /// The push provider NotificationService wraps: Firebase Cloud Messaging gives the device's
    /// token. Local notifications and reactions are NotificationService's own.
    /// </summary>
    public class FirebasePushService : INotificationService
    {
        private static readonly Logger Log = ServicesLoggerBuilder.Get();

        public string ProviderName => "FCM";

        public string Token { get; private set; }

        public IReadOnlyList<LocalNotificationRequest> ScheduledLocalNotifications => Array.Empty<LocalNotificationRequest>();

        public event Action? NotificationReactionsChanged;

        public IReadOnlyList<NotificationReaction> NotificationReactions => Array.Empty<NotificationReaction>();

        public FirebasePushService()
        {
            FetchTokenAsync();
        }

        /// <summary>
        /// This is async void because the constructor cannot await it; any exception from the fetch
        /// is caught and logged as a warning, so it does not escape.
        /// </summary>
        private async void FetchTokenAsync()
        {
            try
            {
                Token = (await FirebaseMessaging.Instance.GetToken())?.ToString();
            }
            catch (Exception e)
            {
                Log.Warn(e);
            }
        }

        /// <summary>
        /// Permission is reported as already held and never requestable, so callers have nothing to
        /// ask for through this provider.
        /// </summary>
        public Task<bool> HasPermissionAsync() => Task.FromResult(true);
        public Task<bool> CanRequestPermissionAsync() => Task.FromResult(false);
        public Task RequestPermissionAsync() => Task.CompletedTask;

        public void Schedule(LocalNotificationRequest request) => throw new NotSupportedException();
        public void Cancel(LocalNotificationRequest request) => throw new NotSupportedException();
        public void Consume(NotificationReaction reaction) => throw new NotSupportedException();
        public void CancelAllDisplayedNotifications() => throw new NotSupportedException();
    }
}
