namespace LordeTro
{
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System;
    using System.Collections;

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed partial class _DGalvavikMMCEvents_EventProvider : _DGalvavikMMCEvents_Event, IDisposable
    {
        /// <summary>
        /// Shared state for every event kind: one container, one connection point used by all
        /// subscriptions, and one list of advised sink helpers. The connection point and the list
        /// are either both null (nothing subscribed yet, or the last subscription was removed) or
        /// both set.
        /// </summary>
        IConnectionPointContainer m_ConnectionPointContainer;
        ArrayList m_aEventSinkHelpers;
        IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point lazily. This runs on the first subscription and again
        /// after the last one was removed. It creates an empty helper list at the same time, so the
        /// connection point and the list are always set together.
        /// </summary>
        private void Init()
        {
            IConnectionPoint pCP = null;
            // These 16 bytes are the interface ID of the event interface the connection point is
            // looked up by. Guid(byte[]) throws unless the array holds exactly 16 entries.
            Guid eventsInterfaceId = new Guid(new byte[] {
                                                0x85, 0xa5, 0x00, 0xdf, 0x3d, 0x3c, 0x49, 0x4f, 
                                                0x89, 0x84, 0xde, 0x58, 0xe6, 0x9a, 0xfd, 0x80 
                                            });
            // FindConnectionPoint is declared without PreserveSig, so a failing HRESULT surfaces
            // as an exception. Both fields then stay null, and the next add tries again.
            m_ConnectionPointContainer.FindConnectionPoint(ref eventsInterfaceId, out pCP);
            m_ConnectionPoint = pCP;
            m_aEventSinkHelpers = new ArrayList();
        }

        public void add_OnPlay(_DGalvavikMMCEvents_OnPlayEventHandler handler)
        {
            // One lock on this instance covers every add and remove, because all event kinds share
            // one connection point and one list. Without it, two threads could both run Init or
            // change the list at the same time.
            lock(this)
            {
                // Null here means no live subscription of any kind, so the connection point is
                // found again from the container.
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                // Each handler gets its own helper and its own Advise, so there is one connection
                // per subscribed delegate. If Advise throws, the helper never reaches the list, so
                // the list holds only advised helpers.
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_OnPlayDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Undoes one add_OnPlay for an equal delegate. A handler that was never added, or a call
        /// when nothing is subscribed, does nothing.
        /// </summary>
        public void remove_OnPlay(_DGalvavikMMCEvents_OnPlayEventHandler handler)
        {
            lock(this)
            {
                // Null when nothing was ever added or the last subscription was removed. In both
                // cases there is nothing to unadvise.
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        // Helpers for other event kinds have a null OnPlay delegate and are
                        // skipped by the check below. Delegate Equals compares target and method,
                        // so a new delegate made from the same method still matches.
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_OnPlayDelegate != null && helper.m_OnPlayDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            // The cookie returned by Advise is the key the connection point uses
                            // to identify this connection.
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // n is the count taken before RemoveAt, so n == 1 means the list is
                            // now empty. Example: with one OnPlay handler, n = 1, the count drops
                            // to 0 and the connection point is released. With one OnPlay and one
                            // OnStop handler, n = 2 and it is kept.
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            // Needed after RemoveAt: later items have moved down one index and n
                            // is out of date, so going on would skip an item or read past the end.
                            // It also means a delegate added twice needs two removals.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnPlay, storing the handler in the helper's OnStop slot. Each call
        /// adds one more connection, including repeats of the same delegate.
        /// </summary>
        public void add_OnStop(_DGalvavikMMCEvents_OnStopEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_OnStopDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes only the first helper whose OnStop delegate equals the handler. The count and
        /// break rules are those of remove_OnPlay.
        /// </summary>
        public void remove_OnStop(_DGalvavikMMCEvents_OnStopEventHandler handler)
        {
            lock(this)
            {
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_OnStopDelegate != null && helper.m_OnStopDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // n == 1 means the last subscription of any kind, not only OnStop,
                            // because all kinds share one list.
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnPlay, storing the handler in the OnRecord slot. Init runs here if no
        /// other event is currently subscribed.
        /// </summary>
        public void add_OnRecord(_DGalvavikMMCEvents_OnRecordEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_OnRecordDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first matching OnRecord subscription. The connection point is released only
        /// when no subscription of any kind remains.
        /// </summary>
        public void remove_OnRecord(_DGalvavikMMCEvents_OnRecordEventHandler handler)
        {
            lock(this)
            {
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_OnRecordDelegate != null && helper.m_OnRecordDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnPlay, storing the handler in the OnPause slot.
        /// </summary>
        public void add_OnPause(_DGalvavikMMCEvents_OnPauseEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_OnPauseDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first matching OnPause subscription. The loop must stop right after
        /// RemoveAt, as in remove_OnPlay.
        /// </summary>
        public void remove_OnPause(_DGalvavikMMCEvents_OnPauseEventHandler handler)
        {
            lock(this)
            {
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_OnPauseDelegate != null && helper.m_OnPauseDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnPlay, storing the handler in the OnForward slot.
        /// </summary>
        public void add_OnForward(_DGalvavikMMCEvents_OnForwardEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_OnForwardDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first matching OnForward subscription. A null or unknown handler matches
        /// nothing and leaves the list unchanged.
        /// </summary>
        public void remove_OnForward(_DGalvavikMMCEvents_OnForwardEventHandler handler)
        {
            lock(this)
            {
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_OnForwardDelegate != null && helper.m_OnForwardDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnPlay, storing the handler in the OnReverse slot.
        /// </summary>
        public void add_OnReverse(_DGalvavikMMCEvents_OnReverseEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_OnReverseDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first matching OnReverse subscription, unadvising it with its own cookie.
        /// </summary>
        public void remove_OnReverse(_DGalvavikMMCEvents_OnReverseEventHandler handler)
        {
            lock(this)
            {
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_OnReverseDelegate != null && helper.m_OnReverseDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnPlay, storing the handler in the OnAccelerate slot.
        /// </summary>
        public void add_OnAccelerate(_DGalvavikMMCEvents_OnAccelerateEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_OnAccelerateDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first matching OnAccelerate subscription. The rules are those of
        /// remove_OnPlay.
        /// </summary>
        public void remove_OnAccelerate(_DGalvavikMMCEvents_OnAccelerateEventHandler handler)
        {
            lock(this)
            {
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_OnAccelerateDelegate != null && helper.m_OnAccelerateDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnPlay, storing the handler in the OnDecelerate slot.
        /// </summary>
        public void add_OnDecelerate(_DGalvavikMMCEvents_OnDecelerateEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_OnDecelerateDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first matching OnDecelerate subscription. The rules are those of
        /// remove_OnPlay.
        /// </summary>
        public void remove_OnDecelerate(_DGalvavikMMCEvents_OnDecelerateEventHandler handler)
        {
            lock(this)
            {
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_OnDecelerateDelegate != null && helper.m_OnDecelerateDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnPlay, storing the handler in the OnPlayPauseStop slot. This is a
        /// separate subscription from OnPlay, OnPause and OnStop.
        /// </summary>
        public void add_OnPlayPauseStop(_DGalvavikMMCEvents_OnPlayPauseStopEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_OnPlayPauseStopDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first matching OnPlayPauseStop subscription. The rules are those of
        /// remove_OnPlay.
        /// </summary>
        public void remove_OnPlayPauseStop(_DGalvavikMMCEvents_OnPlayPauseStopEventHandler handler)
        {
            lock(this)
            {
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_OnPlayPauseStopDelegate != null && helper.m_OnPlayPauseStopDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnPlay, storing the handler in the Load slot.
        /// </summary>
        public void add_Load(_DGalvavikMMCEvents_LoadEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_LoadDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first matching Load subscription. The rules are those of remove_OnPlay.
        /// </summary>
        public void remove_Load(_DGalvavikMMCEvents_LoadEventHandler handler)
        {
            lock(this)
            {
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_LoadDelegate != null && helper.m_LoadDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnPlay, storing the handler in the OnShutdown slot.
        /// </summary>
        public void add_OnShutdown(_DGalvavikMMCEvents_OnShutdownEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_OnShutdownDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first matching OnShutdown subscription. If it was the last subscription, the
        /// connection point is released here.
        /// </summary>
        public void remove_OnShutdown(_DGalvavikMMCEvents_OnShutdownEventHandler handler)
        {
            lock(this)
            {
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_OnShutdownDelegate != null && helper.m_OnShutdownDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnPlay, storing the handler in the OnUpload slot.
        /// </summary>
        public void add_OnUpload(_DGalvavikMMCEvents_OnUploadEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_OnUploadDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first matching OnUpload subscription. Helpers registered for OnUploadLoose
        /// are not matched here.
        /// </summary>
        public void remove_OnUpload(_DGalvavikMMCEvents_OnUploadEventHandler handler)
        {
            lock(this)
            {
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_OnUploadDelegate != null && helper.m_OnUploadDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnPlay, storing the handler in the OnUploadLoose slot.
        /// </summary>
        public void add_OnUploadLoose(_DGalvavikMMCEvents_OnUploadLooseEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();
                //Create an EventSinkHelper object
                _DGalvavikMMCEvents_SinkHelper helper = new _DGalvavikMMCEvents_SinkHelper();
                //Advise the connection point on the helper object
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                //Save the cookie
                helper.m_dwCookie = cookie;
                //Save the handler that will need to be called
                helper.m_OnUploadLooseDelegate = handler;
                //Add the helper to a list so we can later Unadvise on it
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first matching OnUploadLoose subscription. The rules are those of
        /// remove_OnPlay.
        /// </summary>
        public void remove_OnUploadLoose(_DGalvavikMMCEvents_OnUploadLooseEventHandler handler)
        {
            lock(this)
            {
                if(m_aEventSinkHelpers != null)
                {
                    //Loop through every advised helper object
                    for(int i = 0, n = m_aEventSinkHelpers.Count; i < n; i++)
                    {
                        _DGalvavikMMCEvents_SinkHelper helper = (_DGalvavikMMCEvents_SinkHelper)m_aEventSinkHelpers[i];
                        //Find the one with the delegate passed as parameter
                        if(helper.m_OnUploadLooseDelegate != null && helper.m_OnUploadLooseDelegate.Equals(handler))
                        {
                            //First remove it from the list, and Unadvise
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (n == 1)
                            {
                                //We need to release the ConnectionPoint object, or we'll have a leak
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                //Clear the connection point
                                m_ConnectionPoint = null;
                                //And the list of helper objects
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// app must implement IConnectionPointContainer, or the cast throws InvalidCastException.
        /// No connection point is looked up until the first handler is added.
        /// </summary>
        public _DGalvavikMMCEvents_EventProvider(object app)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)app;
        }

        /// <summary>
        /// Calls Finalize (an ordinary method here, not a finalizer), which unadvises every sink
        /// and releases the connection point.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
