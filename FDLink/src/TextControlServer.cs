/*
 * Keeps a lock-guarded table of text controls keyed by session id. RegisterTextControl fills the
 * table and the lookup methods read it. On construction the object registers itself through the
 * Oleaut32 wrapper and keeps the returned cookie. A one-shot timer sweeps the table, dropping at
 * most one control idle over an hour, then re-arms itself, so sweeps never overlap. Dispose sets
 * the volatile stop flag, disposes the timer and then revokes the cookie.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using MModal.Common.WindowsApi;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("C060E09D-42BC-4CEF-B3F1-B8D32926C54F")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("FDLink.TextControlServer")]
    public class TextControlServer : ITextControlServer
    {
        /// <summary>
        /// Delay between sweeps, measured from the end of the previous sweep, because each sweep
        /// re-arms the timer with this value.
        /// </summary>
        private const int UnregisterTimerInterval_Milliseconds = 60000;
        private const int MaxInactiveTime_Minutes = 60;
        protected static log4net.ILog log = log4net.LogManager.GetLogger(typeof(TextControlServer));
        /// <summary>
        /// Cookie from registration; Dispose revokes only while it is above zero, and a successful
        /// revoke resets it to 0.
        /// </summary>
        private int _activeObjectId;
        /// <summary>
        /// Counter appended to session ids, seeded randomly from 0 to 9999 and incremented only
        /// under the table lock.
        /// </summary>
        private int _id;
        private Dictionary<string, TextControl> _textControls;
        private System.Threading.Timer _unregisterInactiveTextControlsTimer;
        private readonly object _textControlsLock = new object();
        private volatile bool _stopTimer;

        public TextControlServer()
        {
            _id = new Random().Next(10000);
            _textControls = new Dictionary<string, TextControl>();
            // Registers in the running object table once the session table exists, so an early
            // caller finds it; if this throws, the constructor fails and no timer is started.
            RegisterActiveObject();
            _unregisterInactiveTextControlsTimer = new System.Threading.Timer(UnregisterInactiveTextControls, null, UnregisterTimerInterval_Milliseconds, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// A second call does nothing once the first has succeeded: the timer is already null and
        /// the cookie is zero.
        /// </summary>
        public void Dispose()
        {
            if (_unregisterInactiveTextControlsTimer != null)
            {
                // Set before disposing, so that a callback already running skips its Change call
                // once it sees the flag.
                _stopTimer = true;
                _unregisterInactiveTextControlsTimer.Dispose();
                _unregisterInactiveTextControlsTimer = null;
            }

            // A cookie of zero means registration never produced a cookie or an earlier Dispose
            // revoked it, so there is nothing to revoke.
            if (_activeObjectId > 0)
            {
                RevokeActiveObject();
            }
        }

        /// <summary>
        /// Appends the incremented counter to name, so "Editor" with _id 4711 becomes "Editor4712",
        /// and a null name yields just the digits. The indexer replaces any entry already under
        /// that key instead of throwing.
        /// </summary>
        public ITextControl RegisterTextControl(string name)
        {
            lock (_textControlsLock)
            {
                _id++;
                string sessionId = name + _id;
                var textControl = new TextControl(sessionId);
                _textControls[sessionId] = textControl;
                writeLineToLog(string.Format("TextControlServer::RegisterTextControl name='{0}', id={1}", name, _id));

                return textControl;
            }
        }

        public bool IsTextControlRegistered(string sessionId)
        {
            lock (_textControlsLock)
            {
                return _textControls.ContainsKey(sessionId);
            }
        }

        /// <summary>
        /// Returns null for an unknown or swept session; the check and the read share one lock, so
        /// a sweep cannot remove the entry between them.
        /// </summary>
        public ITextControl GetTextControl(string sessionId)
        {
            lock (_textControlsLock)
            {
                return _textControls.ContainsKey(sessionId) ? _textControls[sessionId] : null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It returns at once if the stop flag is set, before the
        /// try, so the finally block never re-arms the timer.
        /// </summary>
        private void UnregisterInactiveTextControls(object data)
        {
            if (_stopTimer)
            {
                return;
            }

            try
            {
                lock (_textControlsLock)
                {
                    foreach (var pair in _textControls)
                    {
                        var textControl = pair.Value;
                        // Compares the span the control reports, in fractional minutes, with the
                        // limit: a control idle exactly 60.0 minutes is kept.
                        if(textControl.GetInactiveTimeSpan().TotalMinutes > MaxInactiveTime_Minutes)
                        {
                            _textControls.Remove(pair.Key);
                            writeLineToLog(string.Format("TextControlServer::UnregisterInactiveTextControls sessionId='{0}', inactive={1} mins",
                                textControl.GetSessionId(), textControl.GetInactiveTimeSpan().TotalMinutes));
                            // Removing an entry during foreach would make the next iteration
                            // throw, so the loop stops after one removal. Three stale controls
                            // therefore take three sweeps, about three minutes.
                            break;
                        }
                    }
               }
            }
            catch
            {
            }
            finally
            {
                // Re-arm only while the server is still live. This runs even after an exception in
                // the sweep. Dispose may run on another thread between the check and Change, so the
                // timer is read once and a timer disposed meanwhile is left alone.
                var timer = _unregisterInactiveTextControlsTimer;
                if (!_stopTimer && timer != null)
                {
                    try
                    {
                        timer.Change(UnregisterTimerInterval_Milliseconds, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Logs the failure with its stack trace and rethrows the original exception unchanged.
        /// </summary>
        private void RegisterActiveObject()
        {
            try
            {
                _activeObjectId = Oleaut32.RegisterActiveObject(this);
                writeLineToLog("TextControlServer::RegisterActiveObject id=" + _activeObjectId);
            }
            catch(Exception ex)
            {
                writeLineToLog("TextControlServer::RegisterActiveObject exception", ex);
                throw;
            }
        }

        private void RevokeActiveObject()
        {
            try
            {
                Oleaut32.RevokeActiveObject(_activeObjectId);
                writeLineToLog("TextControlServer::RevokeActiveObject id=" + _activeObjectId);
                // Cleared only after a successful revoke; if revocation throws, the cookie stays
                // and the exception reaches Dispose's caller.
                _activeObjectId = 0;
            }
            catch (Exception ex)
            {
                writeLineToLog("TextControlServer::RevokeActiveObject exception", ex);
                throw;
            }
        }

        private void writeLineToLog(string line, Exception ex)
        {
            // ex must not be null, since its message and stack trace are read before logging.
            writeLineToLog("EXCEPTION - " + line + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        private void writeLineToLog(string line)
        {
            // Logging errors are swallowed here, so a failing logger cannot abort registration or
            // the sweep.
            try
            {
                log.Info(line);
            }
            catch
            {
            }
        }
    }
}
