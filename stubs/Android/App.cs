// Stand-in for Android.App: the application and activity the host creates and drives, dialogs the
// host answers, notifications it can list and tap, pending intents kept as Android keeps them
// (by kind, request code and intent, not extras), and alarms that fire when their time has come.
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1
    }

    public class Application : ContextWrapper
    {
        public Application() : base(null)
        {
        }

        /// <summary>
        /// The running application; the host creates it first.
        /// </summary>
        public static Context Context { get; private set; } = new Application();

        public Application(IntPtr handle, Runtime.JniHandleOwnership transfer) : this()
        {
        }

        public virtual void OnCreate() => Context = this;

        public override Context ApplicationContext => this;
    }

    public class Activity : ContextWrapper
    {
        public Activity() : base(Application.Context)
        {
        }

        /// <summary>
        /// Activities the app asked to start, for the host to show.
        /// </summary>
        public static readonly List<Intent> Started = new();

        public Intent Intent { get; set; } = new(Content.Intent.ActionMain);
        public View? ContentView { get; private set; }
        public bool IsFinishing { get; private set; }
        public Window Window { get; } = new();

        public virtual void OnCreate(Bundle? savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroy() { }
        public virtual void OnNewIntent(Intent? intent) { }
        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent? data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();

        public void SetContentView(View view) => ContentView = view;

        public View? FindViewById(int id) => ContentView?.FindViewById(id);

        /// <summary>
        /// A sign-in screen answers at once with the account in the settings; other activities
        /// are left for the host.
        /// </summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            if (Accounts.ResultFor(intent) is { } result)
                RunOnUiThread(() => OnActivityResult(requestCode, result, intent));
            else
                Started.Add(intent);
        }

        /// <summary>
        /// The host shows the request; its answer comes back through OnRequestPermissionsResult.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) => PermissionRequests.Add((this, permissions, requestCode));

        public static readonly List<(Activity Activity, string[] Permissions, int RequestCode)> PermissionRequests = new();

        /// <summary>
        /// True after one refusal: Android explains before it asks again.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => Permissions.Check(permission) != Content.PM.Permission.Granted && Permissions.Refusals(permission) == 1;

        /// <summary>
        /// This stub always posts the action to the main looper, unlike Android, which runs it at
        /// once when called on the UI thread.
        /// </summary>
        public void RunOnUiThread(Action action) => new Handler(Looper.MainLooper).Post(action);

        public void Finish() => IsFinishing = true;

        /// <summary>
        /// This stub only marks this activity as finishing, unlike Android, which also finishes the
        /// activities below it in the task that share its affinity.
        /// </summary>
        public void FinishAffinity() => IsFinishing = true;
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        /// <summary>
        /// Dialogs on the screen, last on top.
        /// </summary>
        public static readonly List<AlertDialog> Showing = new();

        /// <summary>
        /// A plain Dialog shows and dismisses nothing in this stub, unlike Android, which puts its
        /// window on screen and takes it away; only AlertDialog tracks Showing.
        /// </summary>
        public virtual void Show()
        {
        }

        public virtual void Dismiss()
        {
        }
    }

    public class AlertDialog : Dialog
    {
        private readonly Builder _builder;
        private readonly View _content = new(null);

        private AlertDialog(Builder builder)
        {
            _builder = builder;
            _content.AddChild(new Widget.TextView(null) { Id = Resource.Id.Title, Text = builder.Title });
            _content.AddChild(new Widget.TextView(null) { Id = Resource.Id.Message, Text = builder.Message });
        }

        public string? Title => _builder.Title;
        public string? Message => _builder.Message;
        public string? PositiveButton => _builder.Positive?.Text;
        public string? NegativeButton => _builder.Negative?.Text;

        public View? FindViewById(int id) => _content.FindViewById(id);

        /// <summary>
        /// A dialog already on the screen stays there once.
        /// </summary>
        public override void Show()
        {
            if (!Showing.Contains(this))
                Showing.Add(this);
        }

        public override void Dismiss() => Showing.Remove(this);

        /// <summary>
        /// What a tap on the button that shows the text does: its listener runs and the dialog
        /// goes. A button the dialog lacks can't be tapped: false, and the dialog stays.
        /// </summary>
        public bool Press(string text)
        {
            var positive = string.Equals(PositiveButton, text, StringComparison.OrdinalIgnoreCase);
            var button = positive ? _builder.Positive : string.Equals(NegativeButton, text, StringComparison.OrdinalIgnoreCase) ? _builder.Negative : null;
            if (button == null)
                return false;
            Dismiss();
            button.Value.Handler(this, new DialogClickEventArgs(positive ? -1 : -2));
            return true;
        }

        /// <summary>
        /// Back or a tap outside, when the dialog allows it.
        /// </summary>
        public void Cancel()
        {
            if (!_builder.Cancelable)
                return;
            Dismiss();
            _builder.CancelListener?.OnCancel(this);
        }

        public class Builder(Context context) : Java.Lang.Object
        {
            internal string? Title, Message;
            internal bool Cancelable = true;
            internal IDialogInterfaceOnCancelListener? CancelListener;
            internal (string Text, EventHandler<DialogClickEventArgs> Handler)? Positive, Negative;

            public Builder SetTitle(string? title) { Title = title; return this; }
            public Builder SetMessage(string? message) { Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { Cancelable = cancelable; return this; }
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { CancelListener = listener; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { Positive = (text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { Negative = (text, handler); return this; }

            public AlertDialog Create() => new(this);

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 1073741824,
        CancelCurrent = 268435456,
        UpdateCurrent = 134217728,
        Immutable = 67108864
    }

    public class PendingIntent : Java.Lang.Object
    {
        private static readonly List<PendingIntent> Existing = new();

        private readonly bool _broadcast;
        private readonly int _requestCode;
        private readonly PendingIntentFlags _flags;
        private readonly Context _context;

        public Intent Intent { get; private set; }

        private PendingIntent(Context context, bool broadcast, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            (_context, _broadcast, _requestCode, Intent, _flags) = (context, broadcast, requestCode, intent, flags);
        }

        public static PendingIntent? GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(context, false, requestCode, intent, flags);

        public static PendingIntent? GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(context, true, requestCode, intent, flags);

        /// <summary>
        /// One with the same kind, request code, action and target is handed out again, with its
        /// old extras unless UpdateCurrent.
        /// </summary>
        private static PendingIntent Get(Context context, bool broadcast, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (Existing)
            {
                // Only action and component are compared here, unlike Android, whose match also
                // takes in the intent's data, type, package and categories.
                var same = Existing.FirstOrDefault(it => it._broadcast == broadcast && it._requestCode == requestCode
                    && it.Intent.Action == intent.Action && it.Intent.Component == intent.Component);
                if (same != null && flags.HasFlag(PendingIntentFlags.CancelCurrent))
                {
                    Existing.Remove(same);
                    same = null;
                }
                if (same != null)
                {
                    if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                        same.Intent = intent.Clone();
                    return same;
                }
                var made = new PendingIntent(context, broadcast, requestCode, intent.Clone(), flags);
                Existing.Add(made);
                return made;
            }
        }

        public void Send()
        {
            // A one-shot intent is only dropped from the list here and can still be sent again,
            // unlike Android, where a second send throws CanceledException.
            if (_flags.HasFlag(PendingIntentFlags.OneShot))
                lock (Existing)
                    Existing.Remove(this);
            if (_broadcast)
                _context.SendBroadcast(Intent);
            else
                _context.StartActivity(Intent);
        }
    }

    public enum AlarmType
    {
        RtcWakeup = 0,
        Rtc = 1
    }

    public class AlarmManager : Java.Lang.Object
    {
        internal static readonly AlarmManager Instance = new();

        private readonly List<(long Time, PendingIntent Operation)> _alarms = new();

        /// <summary>
        /// Always true in this stub, unlike Android, where exact alarms can need a permission the
        /// user may refuse.
        /// </summary>
        public bool CanScheduleExactAlarms() => true;

        /// <summary>
        /// Set is exact here, unlike Android, which may defer an alarm set this way. Both methods
        /// ignore the type, and each alarm fires only when FireDue runs.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent? operation) => SetExact(type, triggerAtMillis, operation);

        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent? operation)
        {
            lock (_alarms)
            {
                _alarms.RemoveAll(it => it.Operation == operation);
                _alarms.Add((triggerAtMillis, operation!));
            }
        }

        public void Cancel(PendingIntent? operation)
        {
            lock (_alarms)
                _alarms.RemoveAll(it => it.Operation == operation);
        }

        /// <summary>
        /// Sends the alarms whose time has come on the device's clock.
        /// </summary>
        public static void FireDue()
        {
            List<PendingIntent> due;
            lock (Instance._alarms)
            {
                var now = Java.Lang.JavaSystem.CurrentTimeMillis();
                due = Instance._alarms.Where(it => it.Time <= now).Select(it => it.Operation).ToList();
                Instance._alarms.RemoveAll(it => it.Time <= now);
            }
            foreach (var operation in due)
                operation.Send();
        }
    }

    public enum NotificationImportance
    {
        Default = 3,
        High = 4
    }

    public class NotificationChannel(string? id, string? name, NotificationImportance importance) : Java.Lang.Object
    {
        public string? Id => id;
        public string? Name => name;
        public string? Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public string? Title { get; private init; }
        public string? Text { get; private init; }
        public PendingIntent? ContentIntent { get; private init; }
        public bool AutoCancel { get; private init; }

        public class Style : Java.Lang.Object
        {
        }

        public class DecoratedCustomViewStyle : Style
        {
        }

        public class Builder(Context context, string? channelId) : Java.Lang.Object
        {
            private string? _title, _text;
            private PendingIntent? _contentIntent;
            private bool _autoCancel;

            public Builder SetContentTitle(string? title) { _title = title; return this; }
            public Builder SetContentText(string? text) { _text = text; return this; }
            public Builder SetContentIntent(PendingIntent? intent) { _contentIntent = intent; return this; }
            public Builder SetColor(int color) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetOngoing(bool ongoing) => this;
            public Builder SetAutoCancel(bool autoCancel) { _autoCancel = autoCancel; return this; }
            public Builder SetLargeIcon(Graphics.Bitmap? icon) => this;
            public Builder SetStyle(Style? style) => this;
            public Builder SetCustomContentView(Widget.RemoteViews? view) => this;
            public Builder SetCustomBigContentView(Widget.RemoteViews? view) => this;

            public Notification Build() => new() { Title = _title, Text = _text, ContentIntent = _contentIntent, AutoCancel = _autoCancel };
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new();

        /// <summary>
        /// Notifications in the shade, by tag and id.
        /// </summary>
        public readonly List<(string? Tag, int Id, Notification Notification)> Shown = new();

        public static NotificationManager? FromContext(Context context) => Instance;

        public static NotificationManager Current => Instance;

        /// <summary>
        /// Channels are not kept in this stub, unlike Android, which registers the channel with the
        /// system.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }

        /// <summary>
        /// Any notification is kept here, unlike Android, which rejects one built without a small
        /// icon; this stub's builder ignores SetSmallIcon.
        /// </summary>
        public void Notify(string? tag, int id, Notification notification)
        {
            lock (Shown)
            {
                Shown.RemoveAll(it => it.Tag == tag && it.Id == id);
                Shown.Add((tag, id, notification));
            }
        }

        public void CancelAll()
        {
            lock (Shown)
                Shown.Clear();
        }

        /// <summary>
        /// What a tap on a shown notification does: its content intent is sent.
        /// </summary>
        public void Tap(Notification notification)
        {
            lock (Shown)
            {
                if (notification.AutoCancel)
                    Shown.RemoveAll(it => it.Notification == notification);
            }
            notification.ContentIntent?.Send();
        }
    }
}

namespace Android
{
    public partial class Resource
    {
        public static class Style
        {
            public const int ThemeHoloLight = 16973934;
        }

        public static class Id
        {
            public const int Message = 16908299;
            public const int Title = 16908310;
        }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public partial class Resource
    {
    }
}
