/*
 * Receives calls made through the _DGalvavikMMCEvents interface and forwards each one to the
 * public delegate field with the matching event name, so handlers are attached by assigning those
 * fields. Each callback checks only its own field and does nothing when that field is null. Load
 * is the one callback that returns a value. The internal constructor sets every delegate to null
 * and the cookie to 0, so a new sink forwards nothing until code in this assembly fills its
 * fields.
 */
using System.Runtime.InteropServices;
namespace LordeTro
{
    /// <summary>
    /// ClassInterfaceType.None stops interop from generating a class interface, so COM sees this
    /// object only through the interfaces it implements.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FHidden)]
    public sealed class _DGalvavikMMCEvents_SinkHelper : LordeTro._DGalvavikMMCEvents
    {
        /// <summary>
        /// Set to 0 by the constructor; nothing in this class reads or changes it afterwards.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Each delegate field serves only the callback with the same event name. Because the
        /// fields are public, any code holding the sink can replace or clear a handler at any time,
        /// and a null field turns that callback into a no-op.
        /// </summary>
        public LordeTro._DGalvavikMMCEvents_OnPlayEventHandler m_OnPlayDelegate;
        public LordeTro._DGalvavikMMCEvents_OnStopEventHandler m_OnStopDelegate;
        public LordeTro._DGalvavikMMCEvents_OnRecordEventHandler m_OnRecordDelegate;
        public LordeTro._DGalvavikMMCEvents_OnPauseEventHandler m_OnPauseDelegate;
        public LordeTro._DGalvavikMMCEvents_OnForwardEventHandler m_OnForwardDelegate;
        public LordeTro._DGalvavikMMCEvents_OnReverseEventHandler m_OnReverseDelegate;
        public LordeTro._DGalvavikMMCEvents_OnAccelerateEventHandler m_OnAccelerateDelegate;
        public LordeTro._DGalvavikMMCEvents_OnDecelerateEventHandler m_OnDecelerateDelegate;
        public LordeTro._DGalvavikMMCEvents_OnPlayPauseStopEventHandler m_OnPlayPauseStopDelegate;
        public LordeTro._DGalvavikMMCEvents_LoadEventHandler m_LoadDelegate;
        public LordeTro._DGalvavikMMCEvents_OnShutdownEventHandler m_OnShutdownDelegate;
        public LordeTro._DGalvavikMMCEvents_OnUploadEventHandler m_OnUploadDelegate;
        public LordeTro._DGalvavikMMCEvents_OnUploadLooseEventHandler m_OnUploadLooseDelegate;
        public void OnPlay()
        {
            // If several handlers have been combined into this delegate, all of them run in order;
            // an exception from one goes back to the COM caller and the remaining handlers are
            // skipped.
            if ((this.m_OnPlayDelegate != null))
            {
                this.m_OnPlayDelegate();
                return;
            }
        }
        public void OnStop()
        {
            if ((this.m_OnStopDelegate != null))
            {
                this.m_OnStopDelegate();
                return;
            }
        }
        public void OnRecord()
        {
            if ((this.m_OnRecordDelegate != null))
            {
                this.m_OnRecordDelegate();
                return;
            }
        }
        public void OnPause()
        {
            if ((this.m_OnPauseDelegate != null))
            {
                this.m_OnPauseDelegate();
                return;
            }
        }
        public void OnForward()
        {
            if ((this.m_OnForwardDelegate != null))
            {
                this.m_OnForwardDelegate();
                return;
            }
        }
        public void OnReverse()
        {
            if ((this.m_OnReverseDelegate != null))
            {
                this.m_OnReverseDelegate();
                return;
            }
        }
        public void OnAccelerate()
        {
            if ((this.m_OnAccelerateDelegate != null))
            {
                this.m_OnAccelerateDelegate();
                return;
            }
        }
        public void OnDecelerate()
        {
            if ((this.m_OnDecelerateDelegate != null))
            {
                this.m_OnDecelerateDelegate();
                return;
            }
        }
        /// <summary>
        /// OnPlayPauseStop has its own field and does not call the OnPlay, OnPause or OnStop
        /// delegates.
        /// </summary>
        public void OnPlayPauseStop()
        {
            if ((this.m_OnPlayPauseStopDelegate != null))
            {
                this.m_OnPlayPauseStopDelegate();
                return;
            }
        }
        /// <summary>
        /// The only callback that returns a value. With no handler set it returns 0, and
        /// cServerAddress and cFileName go back to the caller unchanged.
        /// </summary>
        public short Load(bool bRecord, ref sbyte cServerAddress, ref sbyte cFileName)
        {
            if ((this.m_LoadDelegate != null))
            {
                // cServerAddress and cFileName are passed by ref, so any changes the handler makes
                // reach the COM caller.
                return this.m_LoadDelegate(bRecord, ref cServerAddress, ref cFileName);
            }
            return 0;
        }
        public void OnShutdown()
        {
            if ((this.m_OnShutdownDelegate != null))
            {
                this.m_OnShutdownDelegate();
                return;
            }
        }
        /// <summary>
        /// Unlike OnUploadLoose, this callback carries no argument, so its handler learns only that
        /// the event happened.
        /// </summary>
        public void OnUpload()
        {
            if ((this.m_OnUploadDelegate != null))
            {
                this.m_OnUploadDelegate();
                return;
            }
        }
        /// <summary>
        /// The handler receives bNewDictation unchanged. With no handler set, the value is ignored.
        /// </summary>
        public void OnUploadLoose(short bNewDictation)
        {
            if ((this.m_OnUploadLooseDelegate != null))
            {
                this.m_OnUploadLooseDelegate(bNewDictation);
                return;
            }
        }
        /// <summary>
        /// Being internal, the sink can only be created by code in this assembly. These assignments
        /// equal the fields' default values, so a fresh sink ignores every event until its
        /// delegates are set.
        /// </summary>
        internal _DGalvavikMMCEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnPlayDelegate = null;
            this.m_OnStopDelegate = null;
            this.m_OnRecordDelegate = null;
            this.m_OnPauseDelegate = null;
            this.m_OnForwardDelegate = null;
            this.m_OnReverseDelegate = null;
            this.m_OnAccelerateDelegate = null;
            this.m_OnDecelerateDelegate = null;
            this.m_OnPlayPauseStopDelegate = null;
            this.m_LoadDelegate = null;
            this.m_OnShutdownDelegate = null;
            this.m_OnUploadDelegate = null;
            this.m_OnUploadLooseDelegate = null;
        }
    }
}
