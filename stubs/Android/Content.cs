// Stand-in for Android.Content, Android.App and Android.Content.PM: contexts, intents, broadcast
// receivers, shared preferences kept in files under a data folder, dialogs that wait for the
// host's answer, notifications the host can list and tap, alarms that fire when time has passed.
using System.Text.Json;
using Android.OS;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    public class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string CameraService = "camera";
        public const string InputMethodService = "input_method";

        /// <summary>
        /// Where the app's files live: the setting ANDROID_DATA_DIR, else a folder in /tmp.
        /// </summary>
        public static string DataDirectory { get; set; } = Environment.GetEnvironmentVariable("ANDROID_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "android-data");

        private static readonly Dictionary<string, SharedPreferences> Preferences = new();

        /// <summary>
        /// This is a fixed name, whatever app runs.
        /// </summary>
        public virtual string PackageName => "com.misalio.misalio";

        public virtual PM.PackageManager PackageManager { get; } = new();

        public virtual PM.ApplicationInfo ApplicationInfo { get; } = new();

        public virtual Res.Resources Resources { get; } = new();

        public Java.IO.File CacheDir
        {
            get
            {
                var path = Path.Combine(DataDirectory, "cache");
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }

        public virtual Context ApplicationContext => App.Application.Context;

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (Preferences)
            {
                if (!Preferences.TryGetValue(name, out var preferences))
                    Preferences[name] = preferences = new SharedPreferences(Path.Combine(DataDirectory, "shared_prefs", name + ".json"));
                return preferences;
            }
        }

        public virtual Java.Lang.Object? GetSystemService(string name) => name switch
        {
            AlarmService => App.AlarmManager.Instance,
            NotificationService => App.NotificationManager.Instance,
            PowerService => new PowerManager(),
            CameraService => new Hardware.Camera2.CameraManager(),
            InputMethodService => Views.InputMethods.InputMethodManager.Instance,
            _ => null
        };

        public virtual PM.Permission CheckSelfPermission(string permission) => Permissions.Check(permission);

        /// <summary>
        /// This delivers only an intent whose component is a receiver class. A new instance is
        /// called at once on the caller's thread, unlike Android, which also matches action filters
        /// and calls OnReceive on the main thread.
        /// </summary>
        public virtual void SendBroadcast(Intent intent) => BroadcastReceiver.Deliver(this, intent);

        /// <summary>
        /// Nothing starts: the intent is only recorded in Activity.Started.
        /// </summary>
        public virtual void StartActivity(Intent intent) => App.Activity.Started.Add(intent);
    }

    /// <summary>
    /// What the user granted, kept in the data folder as Android keeps it; the host answers
    /// requests, and a second refusal is for good.
    /// </summary>
    public static class Permissions
    {
        private static string File => Path.Combine(Context.DataDirectory, "permissions.json");
        private static readonly Dictionary<string, PM.Permission> Granted = Load().Granted;
        private static readonly Dictionary<string, int> RefusalCounts = Load().RefusalCounts;

        private static (Dictionary<string, PM.Permission> Granted, Dictionary<string, int> RefusalCounts) Load()
            => System.IO.File.Exists(File)
                ? JsonSerializer.Deserialize<(Dictionary<string, PM.Permission>, Dictionary<string, int>)>(System.IO.File.ReadAllText(File), new JsonSerializerOptions { IncludeFields = true })
                : (new(), new());

        public static PM.Permission Check(string permission)
        {
            lock (Granted)
                return Granted.GetValueOrDefault(permission, PM.Permission.Denied);
        }

        public static int Refusals(string permission)
        {
            lock (Granted)
                return RefusalCounts.GetValueOrDefault(permission);
        }

        public static void Answer(string permission, bool grant)
        {
            lock (Granted)
            {
                Granted[permission] = grant ? PM.Permission.Granted : PM.Permission.Denied;
                if (!grant)
                    RefusalCounts[permission] = RefusalCounts.GetValueOrDefault(permission) + 1;
                Directory.CreateDirectory(Context.DataDirectory);
                System.IO.File.WriteAllText(File, JsonSerializer.Serialize((Granted, RefusalCounts), new JsonSerializerOptions { IncludeFields = true }));
            }
        }
    }

    public class ContextWrapper(Context? baseContext) : Context
    {
        public Context? BaseContext => baseContext;
    }

    public class Intent : Java.Lang.Object
    {
        public Intent()
        {
        }

        public Intent(string? action) => Action = action;

        public Intent(string? action, Net.Uri? uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// The context is ignored; only the class is kept.
        /// </summary>
        public Intent(Context context, Type type) => Component = type;

        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";

        public string? Action { get; private set; }
        public Net.Uri? Data { get; set; }
        public Type? Component { get; private set; }
        public Bundle? Extras { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetAction(string? action)
        {
            Action = action;
            return this;
        }

        public Intent PutExtra(string name, string? value)
        {
            (Extras ??= new Bundle()).PutString(name, value);
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public string? GetStringExtra(string name) => Extras?.GetString(name);

        /// <summary>
        /// The copy shares the same Extras bundle, unlike Android, whose copy gets its own bundle,
        /// so PutExtra on either intent changes both.
        /// </summary>
        public Intent Clone() => new() { Action = Action, Data = Data, Component = Component, Extras = Extras, Flags = Flags };

        public override string ToString() => $"Intent {{ act={Action} dat={Data} cmp={Component?.Name} extras={Extras} }}";
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 268435456,
        ClearTop = 67108864,
        SingleTop = 536870912
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver()
        {
        }

        protected BroadcastReceiver(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public abstract void OnReceive(Context context, Intent intent);

        /// <summary>
        /// Hands the intent to a new receiver of the class it names.
        /// </summary>
        internal static void Deliver(Context context, Intent intent)
        {
            if (intent.Component is { } type && typeof(BroadcastReceiver).IsAssignableFrom(type))
                ((BroadcastReceiver)Activator.CreateInstance(type)!).OnReceive(context, intent);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string? Label { get; set; }
        public string? Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute(string[] actions) : Attribute
    {
        public string[] Actions => actions;
        public string[]? Categories { get; set; }
    }

    public interface IDialogInterface
    {
        void Dismiss();
    }

    public interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface? dialog);
    }

    public class DialogClickEventArgs(int which) : EventArgs
    {
        public int Which => which;
    }

    public interface ISharedPreferences
    {
        bool Contains(string key);
        string? GetString(string key, string? defValue);
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
        long GetLong(string key, long defValue);
        float GetFloat(string key, float defValue);
        ISharedPreferencesEditor Edit();
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string? value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
        void Apply();
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener
    {
        void OnSharedPreferenceChanged(ISharedPreferences? sharedPreferences, string? key);
    }

    /// <summary>
    /// Values kept in one JSON file, written on every commit, so the next start reads them.
    /// </summary>
    internal class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private readonly string _file;
        private readonly Dictionary<string, JsonElement> _values;
        private readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _listeners = new();

        public SharedPreferences(string file)
        {
            _file = file;
            _values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))! : new();
        }

        public bool Contains(string key)
        {
            lock (_values)
                return _values.ContainsKey(key);
        }

        private T Get<T>(string key, T defValue)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? value.Deserialize<T>()! : defValue;
        }

        public string? GetString(string key, string? defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        /// <summary>
        /// Listeners are held strongly here, unlike Android, which holds them weakly.
        /// </summary>
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) => _listeners.Add(listener);

        private class Editor(SharedPreferences preferences) : ISharedPreferencesEditor
        {
            private readonly Dictionary<string, JsonElement?> _changes = new();

            public ISharedPreferencesEditor PutString(string key, string? value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);

            public ISharedPreferencesEditor Remove(string key)
            {
                _changes[key] = null;
                return this;
            }

            private ISharedPreferencesEditor Put<T>(string key, T value)
            {
                _changes[key] = value == null ? null : JsonSerializer.SerializeToElement(value);
                return this;
            }

            public bool Commit()
            {
                lock (preferences._values)
                {
                    foreach (var (key, value) in _changes)
                    {
                        if (value is { } element)
                            preferences._values[key] = element;
                        else
                            preferences._values.Remove(key);
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(preferences._file)!);
                    File.WriteAllText(preferences._file, JsonSerializer.Serialize(preferences._values));
                }
                // Each key in the edit is reported, even when its value did not change. The
                // listeners run on the committing thread, unlike Android, which skips unchanged
                // values and calls listeners on the main thread.
                foreach (var key in _changes.Keys)
                foreach (var listener in preferences._listeners.ToList())
                    listener.OnSharedPreferenceChanged(preferences, key);
                return true;
            }

            /// <summary>
            /// This writes the file before returning, unlike Android, whose Apply writes in the
            /// background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MetaData = 128
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The app itself is installed, and the Facebook app when a Facebook account is set.
        /// </summary>
        public Intent? GetLaunchIntentForPackage(string packageName)
            => packageName == App.Application.Context.PackageName || packageName == "com.facebook.katana" && App.Accounts.Facebook != null
                ? new Intent(Intent.ActionMain)
                : null;

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags) => App.Application.Context.ApplicationInfo;
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public Bundle? MetaData { get; } = new();

        public Graphics.Drawables.Drawable? LoadIcon(PackageManager packageManager) => new Graphics.Drawables.BitmapDrawable(Graphics.Bitmap.CreateBitmap(48, 48, Graphics.Bitmap.Config.Argb8888!));
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public static Util.DisplayMetrics Screen { get; } = new();

        public Util.DisplayMetrics DisplayMetrics => Screen;

        // The app ships no colour resources: every id is not found, as a device answers for an id
        // that names none (0 among them).
        public Graphics.Color GetColor(int id) => throw new NotFoundException($"Resource ID #0x{id:x}");

        public class NotFoundException(string message) : Exception(message);
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text) => _text = text;

        /// <summary>
        /// The text is kept as given: nothing is parsed or checked.
        /// </summary>
        public static Uri Parse(string text) => new(text);

        public override string ToString() => _text;
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string Vibrate = "android.permission.VIBRATE";
        }
    }
}
