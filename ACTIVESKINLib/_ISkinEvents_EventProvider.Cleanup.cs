namespace ACTIVESKINLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The other part of the event provider: the finalizer and the cleanup it shares with
    /// Dispose (C# does not let Dispose call Finalize directly).
    /// </summary>
    internal sealed partial class _ISkinEvents_EventProvider
    {
        ~_ISkinEvents_EventProvider()
        {
            Cleanup();
        }

        /// <summary>
        /// Unadvises every sink still in the list and releases the connection point. Errors are
        /// swallowed, because this also runs on the finalizer thread.
        /// </summary>
        private void Cleanup()
        {
            lock (this)
            {
                try
                {
                    if (m_ConnectionPoint != null)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < cnt; i++)
                        {
                            _ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        }
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
