// Stand-in for Firebase Cloud Messaging: a token of the device's own, and push messages that the
// host hands to the app's messaging service as Firebase would.
using Android.App;

namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new();

        public static readonly string DeviceToken = "fcm-" + Guid.NewGuid().ToString("N");

        public Android.Gms.Tasks.Task GetToken() => new(() => DeviceToken);

        /// <summary>
        /// Delivers a message to each messaging service class of the app.
        /// </summary>
        public static void Deliver(RemoteMessage message, System.Reflection.Assembly app)
        {
            foreach (var type in app.GetTypes().Where(it => typeof(FirebaseMessagingService).IsAssignableFrom(it) && !it.IsAbstract))
                ((FirebaseMessagingService)Activator.CreateInstance(type)!).OnMessageReceived(message);
        }
    }

    public abstract class FirebaseMessagingService : Android.Content.ContextWrapper
    {
        protected FirebaseMessagingService() : base(Application.Context)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }

    public class RemoteMessage(string messageId, string? title, string? body, IDictionary<string, string> data) : Java.Lang.Object
    {
        public string MessageId => messageId;
        public IDictionary<string, string> Data => data;

        /// <summary>
        /// Unlike Firebase, which gives null for a message with no notification payload, this stub
        /// always returns a Notification, even when the title and body are both null.
        /// </summary>
        public Notification? GetNotification() => new(title, body);

        public class Notification(string? title, string? body) : Java.Lang.Object
        {
            public string? Title => title;
            public string? Body => body;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string? Label { get; set; }
        public string? Theme { get; set; }
        public Content.PM.LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute
    {
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2
    }
}
