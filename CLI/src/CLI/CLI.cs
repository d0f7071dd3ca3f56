/*
 * Wraps a pointer to a native mic controller in a disposable managed object. ControllerHandle owns
 * the pointer: releasing it calls the native destroy routine, frees the memory and clears the
 * field, so a repeated Dispose or a later finalizer does nothing more. mic_controller adds stop,
 * which passes that same pointer to native code, and routes its Dispose overrides back to the base
 * release.
 */
using System;
using System.Runtime.InteropServices;

namespace CLI
{
/// <summary>
/// C++/CLI Native Class Wrapper
/// (Owns a native exa::mic_controller instance)
/// </summary>
    public unsafe class ControllerHandle
        : System.IDisposable
    {
#pragma warning disable 1591
        protected unsafe exa.mic_controller* m_instance;
        public unsafe ControllerHandle(exa.mic_controller * instance)
        {
            m_instance = instance;
        }

        private void Destruct()
        {
            this.AutoDispose();
        }

        private void AutoDispose()
        {
            // The null check is what makes release run at most once, because a released handle has
            // its field set to null.
            exa.mic_controller* instance = m_instance; if (instance != null)
            {
                // Destroy runs while the object's memory is still allocated, and delete frees it
                // afterward, so this order must stay.
                Module1.exa_mic_controller_destroy(instance);
                Module1.delete(instance);
                m_instance = null;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Both the explicit path and the finalizer path free the native instance.
            if (disposing)
            {
                this.AutoDispose();
            }
            else
            {
                this.AutoDispose();
            }
        }

        ~ControllerHandle()
        {
            this.Dispose(false);
        }
#pragma warning restore 1591
        /// <summary>
        /// Releases the native instance and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // The instance is already released by this point, so the finalizer is suppressed and
            // does not repeat the work.
            GC.SuppressFinalize(this);
        }

    } // CLI.ControllerHandle

    /// <summary>
    /// C++/CLI Native Class Wrapper
    /// (Mangled native C++ type name: class exa::mic_controller)
    /// </summary>
    public unsafe class mic_controller // Native: exa::mic_controller
        : ControllerHandle
    {
#pragma warning disable 1591
        public unsafe mic_controller(exa.mic_controller* instance)
            : base(instance)
        {
        }

        private void AutoDispose()
        {
        }

        public unsafe void stop()
        {
            // After Dispose, m_instance is null, and that null is what gets passed to the native
            // stop call.
            Module1.exa_mic_controller_stop(m_instance);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }
#pragma warning restore 1591
    } // CLI.mic_controller

    public delegate void EventCallbackDelegate(string command);

} // namespace CLI
