// Part of the stand-in for the Android host: the main thread's message loop as MAUI and async
// code see it. Everything posted runs on the host's main thread through the main looper.
using Android.OS;
using Microsoft.Maui.Dispatching;

namespace AndroidHost;

/// <summary>
/// Queues work on the main looper: the synchronization context, the MAUI dispatcher and each timer
/// tick post through Looper.MainLooper handlers, while Send runs the callback at once on the
/// calling thread.
/// </summary>
internal class LooperSynchronizationContext : SynchronizationContext
{
    private readonly Handler _handler = new(Looper.MainLooper);

    public override void Post(SendOrPostCallback d, object state) => _handler.Post(() => d(state));

    public override void Send(SendOrPostCallback d, object state) => d(state);

    public override SynchronizationContext CreateCopy() => this;
}

internal class LooperDispatcherProvider : IDispatcherProvider
{
    private readonly LooperDispatcher _dispatcher = new();

    public IDispatcher GetForCurrentThread() => _dispatcher;
}

internal class LooperDispatcher : IDispatcher
{
    private static readonly Handler Handler = new(Looper.MainLooper);
    internal static int MainThreadId;

    public bool IsDispatchRequired => Environment.CurrentManagedThreadId != MainThreadId;

    public bool Dispatch(Action action) => Handler.Post(action);

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Handler.Post(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer();

    private class Timer : IDispatcherTimer
    {
        private System.Threading.Timer _timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            _timer = new System.Threading.Timer(_ => Handler.Post(() =>
            {
                Tick?.Invoke(this, EventArgs.Empty);
                if (!IsRepeating)
                    Stop();
            }), null, Interval, IsRepeating ? Interval : System.Threading.Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
