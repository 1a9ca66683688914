/*
 * Replaces the CancellationTokenSource held in a field: the new source is swapped in atomically,
 * and the previous one, if any, is cancelled and then disposed. DeleteCts does the same but leaves
 * the field null.
 */
using System.Threading;

namespace Utils
{
    public static class Cts
    {
        public static CancellationTokenSource NewCts(ref CancellationTokenSource cts, CancellationTokenSource parent)
        {
            // A null parent gives an already-cancelled token, so the new source starts out
            // cancelled.
            CancellationToken parentToken = parent != null ? parent.Token : new CancellationToken(true);
            return NewCts(ref cts, parentToken);
        }

        public static CancellationTokenSource NewCts(ref CancellationTokenSource cts,
            params CancellationToken[] tokens)
        {
            // With no tokens the new source is independent; otherwise it is cancelled as soon as
            // any of the given tokens is.
            CancellationTokenSource newSource = tokens.Length == 0
                ? new CancellationTokenSource()
                : CancellationTokenSource.CreateLinkedTokenSource(tokens);
            
            CancellationTokenSource oldSource = Interlocked.Exchange(ref cts, newSource);
            if (oldSource != null)
            {
                oldSource.Cancel();
                oldSource.Dispose();
            }

            return newSource;
        }

        public static void DeleteCts(ref CancellationTokenSource cts)
        {
            CancellationTokenSource oldSource = Interlocked.Exchange(ref cts, null);
            if (oldSource != null)
            {
                oldSource.Cancel();
                oldSource.Dispose();
            }
        }
    }
}
