/*
 * Keeps one process-wide online flag, which starts as true and is replayed to each new subscriber,
 * and runs async calls under it. Run retries a call without limit on HTTP or web exceptions,
 * marking the flag offline and waiting longer before each retry. A successful call marks the flag
 * online. If the flag went offline while the call ran, the result is dropped and the call is
 * repeated. Any other exception reaches the caller.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Services;

namespace Misalio.Misalio.Model.Requests;

internal class InternetStatusMonitor
{
    // Log --------------------------------------
    private static readonly Logger Log = CalroVioLoggerBuilder.Get();

    // Fields -----------------------------------
    private static readonly BehaviorSubject<bool> _online = new(true);

    // Properties -------------------------------
    public static IObservable<bool> Online => _online;

    // Methods ----------------------------------
    public static void MakeOnline()
    {
        _online.OnNext(true);
    }

    public static void MakeOffline()
    {
        _online.OnNext(false);
    }


    public static async Task<T> Run<T>(Func<Task<T>> func)
    {
        var delay = 100;

        while (true)
        {
            try
            {
                bool? online = null;
                // One subscription per attempt, disposed when the attempt ends. It resets the local,
                // so only changes during the call are seen.
                using var _ = _online.Subscribe(it => online = it);
                // Subscribe replays the current value at once, so this clears that replayed value.
                online = null;
                var result = await func();

                // The result is accepted when the flag did not change during the call, or changed
                // back to true.
                if (!online.HasValue || online.Value)
                {
                    MakeOnline();
                    return result;
                }

                Console.WriteLine("offline");
            }
            catch (System.Net.Http.HttpRequestException e)
            {
                MakeOffline();
                Log.Error(e);
            }
            catch (System.Net.WebException e)
            {
                MakeOffline();
                Log.Error(e);
            }

            await Task.Delay(delay);

            // Successive waits are 100, 200, 300 ms and so on, up to 5000 ms, which then repeats.
            delay = Math.Min(delay + 100, 5000);
        }
    }
}
