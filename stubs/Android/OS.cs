// Stand-in for Android.OS and Android.Util: the main looper runs what is posted to it when the
// host lets it (RunPending); handler threads run their own; the clock is the host's
// (SystemClock), so time can be let pass.
using System.Collections.Concurrent;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        M = 23,
        N = 24,
        O = 26,
        S = 31,
        Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    /// <summary>
    /// The device's clock: the real time plus what the host let pass.
    /// </summary>
    public static class SystemClock
    {
        public static TimeSpan Passed { get; private set; }

        public static DateTimeOffset Now => DateTimeOffset.Now + Passed;

        public static event Action? TimePassed;

        public static void LetPass(TimeSpan time)
        {
            Passed += time;
            TimePassed?.Invoke();
        }
    }

    public class Looper
    {
        private readonly BlockingCollection<Action> _queue = new();

        public static Looper MainLooper { get; } = new();

        internal void Post(Action action)
        {
            if (!_queue.IsAddingCompleted)
                _queue.Add(action);
        }

        /// <summary>
        /// Runs what was posted, until nothing is left; how many ran.
        /// </summary>
        public int RunPending()
        {
            var count = 0;
            for (; _queue.TryTake(out var action); count++)
                action();
            return count;
        }

        internal void Loop()
        {
            foreach (var action in _queue.GetConsumingEnumerable())
                action();
        }

        internal void Quit() => _queue.CompleteAdding();
    }

    public class Handler(Looper looper) : Java.Lang.Object
    {
        /// <summary>
        /// As a Java callback does, an exception the action throws goes to
        /// AndroidEnvironment's handlers, and ends the process only when none handles it.
        /// </summary>
        public bool Post(Action action)
        {
            looper.Post(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e) when (Android.Runtime.AndroidEnvironment.Raise(e))
                {
                }
            });
            return true;
        }
    }

    public class HandlerThread(string name) : Java.Lang.Object
    {
        public Looper? Looper { get; } = new();

        public void Start() => new Thread(Looper!.Loop) { Name = name, IsBackground = true }.Start();

        public bool QuitSafely()
        {
            Looper!.Quit();
            return true;
        }
    }

    /// <summary>
    /// Values by key, as Android passes them between parts of an app.
    /// </summary>
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object?> _values = new();

        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public void PutString(string key, string? value) => _values[key] = value;
        public void PutInt(string key, int value) => _values[key] = value;
        public string? GetString(string key) => _values.TryGetValue(key, out var value) ? value?.ToString() : null;
        public int GetInt(string key) => _values.TryGetValue(key, out var value) && value is int i ? i : 0;
        public ICollection<string>? KeySet() => _values.Keys.ToList();

        public override string ToString() => "Bundle[{" + string.Join(", ", _values.Select(it => $"{it.Key}={it.Value}")) + "}]";
    }

    /// <summary>
    /// Vibrates nothing: it counts how often it was asked to.
    /// </summary>
    public class Vibrator : Java.Lang.Object
    {
        public static Vibrator Default { get; } = new();

        public int Vibrations { get; private set; }

        public void Vibrate(TimeSpan duration) => Vibrations++;
    }

    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1,
        Full = 26,
        AcquireCausesWakeup = 268435456,
        OnAfterRelease = 536870912
    }

    public class PowerManager : Java.Lang.Object
    {
        public bool IsInteractive => true;

        public WakeLock NewWakeLock(WakeLockFlags flags, string tag) => new();

        public class WakeLock : Java.Lang.Object
        {
            public void Acquire(long timeout)
            {
            }
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Info(string tag, string message) => Write("I", tag, message);
        public static int Warn(string tag, string message) => Write("W", tag, message);
        public static int Debug(string tag, string message) => Write("D", tag, message);
        public static int Error(string tag, string message) => Write("E", tag, message);

        private static int Write(string level, string tag, string message)
        {
            Console.WriteLine($"{level}/{tag}: {message}");
            return 0;
        }
    }

    /// <summary>
    /// The screen's size in pixels and its density; the host sets them for the phone it plays.
    /// </summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 390;
        public int HeightPixels { get; set; } = 844;
        public float Density { get; set; } = 1;
    }

    public class Size(int width, int height) : Java.Lang.Object
    {
        public int Width => width;
        public int Height => height;
    }
}
