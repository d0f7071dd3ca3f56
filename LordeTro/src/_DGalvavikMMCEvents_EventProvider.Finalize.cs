namespace LordeTro
{
    using System.Runtime.InteropServices;
    using System;

    internal sealed partial class _DGalvavikMMCEvents_EventProvider
    {
        /// <summary>
        /// Unadvises every sink helper still connected and releases the connection point. An
        /// ordinary method (Dispose calls it), so a later add finds the connection point again.
        /// </summary>
#pragma warning disable 0465
        public void Finalize()
        {
            lock(this)
            {
                try
                {
                    if (m_ConnectionPoint != null)
                    {
                        for (int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                        {
                            _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        }
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
        }
#pragma warning restore 0465
    }
}
