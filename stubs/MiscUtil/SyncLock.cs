// Stand-in for MiscUtil (not served on NuGet, not the original library): a lock taken with a
// time-out, written from its callers in handkeycontrol.exe.
using System;
using System.Threading;

namespace MiscUtil.Threading
{
    /// <summary>
    /// A lock that Lock() takes within the time-out given at construction; the token releases it
    /// when disposed (callers hold it in a using block). The same thread may take it again.
    /// </summary>
    public class SyncLock
    {
        readonly object monitor = new object();
        readonly int timeoutMs;

        public SyncLock(int defaultTimeoutMs)
        {
            timeoutMs = defaultTimeoutMs;
        }

        /// <summary>Throws TimeoutException when the lock is still held by another thread after the time-out.</summary>
        public LockToken Lock()
        {
            if (!Monitor.TryEnter(monitor, timeoutMs))
                throw new TimeoutException("Verrou non obtenu en " + timeoutMs + " ms");
            return new LockToken(monitor);
        }
    }

    /// <summary>Holds a taken SyncLock until disposed.</summary>
    public sealed class LockToken : IDisposable
    {
        object monitor;

        internal LockToken(object monitor)
        {
            this.monitor = monitor;
        }

        public void Dispose()
        {
            if (monitor != null)
            {
                Monitor.Exit(monitor);
                monitor = null;
            }
        }
    }
}
