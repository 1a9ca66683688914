using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services
{
    public interface INotificationService
    {
        IReadOnlyList<LocalNotificationRequest> ScheduledLocalNotifications { get; }
        string ProviderName { get; }
        /// <summary>
        /// The push token, or null while the provider has none.
        /// </summary>
        string Token { get; }

        event Action? NotificationReactionsChanged;
        IReadOnlyList<NotificationReaction> NotificationReactions { get; }

        Task<bool> HasPermissionAsync();
        Task<bool> CanRequestPermissionAsync();
        Task RequestPermissionAsync();

        /// <summary>
        /// A request with the same Id replaces the one scheduled before.
        /// </summary>
        void Schedule(LocalNotificationRequest request);
        void Cancel(LocalNotificationRequest request);
        /// <summary>
        /// A consumed reaction is not handed out again after a restart.
        /// </summary>
        void Consume(NotificationReaction reaction);
        void CancelAllDisplayedNotifications();
    }
}
