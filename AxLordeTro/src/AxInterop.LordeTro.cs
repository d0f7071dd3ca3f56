/*
 * Forwards COM events from the LordeTro _DGalvavikMMCEvents source interface to .NET events on an
 * AxGalvavikMMC wrapper. The multicaster keeps the parent wrapper and, for each event method,
 * calls the parent's matching Raise method with the parent as sender. Two events carry data, so
 * they get their own argument classes and delegate types. Load also returns a short and passes two
 * values back through ref parameters.
 */
namespace AxLordeTro
{
    /// <summary>
    /// Argument object for Load. Its fields are public and writable so handlers can change the two
    /// sbyte values, which Load then copies back to the COM caller.
    /// </summary>
    public class _DGalvavikMMCEvents_LoadEvent
    {
        public bool bRecord;
        public sbyte cServerAddress;
        public sbyte cFileName;
        public _DGalvavikMMCEvents_LoadEvent(bool bRecord, sbyte cServerAddress, sbyte cFileName)
        {
            this.bRecord = bRecord;
            this.cServerAddress = cServerAddress;
            this.cFileName = cFileName;
        }
    }

    public class _DGalvavikMMCEvents_OnUploadLooseEvent
    {
        public short bNewDictation;
        public _DGalvavikMMCEvents_OnUploadLooseEvent(short bNewDictation)
        {
            this.bNewDictation = bNewDictation;
        }
    }

    /// <summary>
    /// No class interface is generated, so COM clients reach this sink only through the
    /// _DGalvavikMMCEvents interface it implements.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxGalvavikMMCEventMulticaster : LordeTro._DGalvavikMMCEvents
    {
        /// <summary>
        /// Wrapper whose Raise methods receive every forwarded event; it is set once, in the
        /// constructor.
        /// </summary>
        private AxGalvavikMMC parent;

        public AxGalvavikMMCEventMulticaster(AxGalvavikMMC parent)
        {
            this.parent = parent;
        }

        public virtual void OnPlay()
        {
            parent.RaiseOnOnPlay(parent, new System.EventArgs());
        }

        public virtual void OnStop()
        {
            parent.RaiseOnOnStop(parent, new System.EventArgs());
        }

        public virtual void OnRecord()
        {
            parent.RaiseOnOnRecord(parent, new System.EventArgs());
        }

        public virtual void OnPause()
        {
            parent.RaiseOnOnPause(parent, new System.EventArgs());
        }

        public virtual void OnForward()
        {
            parent.RaiseOnOnForward(parent, new System.EventArgs());
        }

        public virtual void OnReverse()
        {
            parent.RaiseOnOnReverse(parent, new System.EventArgs());
        }

        public virtual void OnAccelerate()
        {
            parent.RaiseOnOnAccelerate(parent, new System.EventArgs());
        }

        public virtual void OnDecelerate()
        {
            parent.RaiseOnOnDecelerate(parent, new System.EventArgs());
        }

        public virtual void OnPlayPauseStop()
        {
            parent.RaiseOnOnPlayPauseStop(parent, new System.EventArgs());
        }

        public virtual short Load(bool bRecord, ref sbyte cServerAddress, ref sbyte cFileName)
        {
            // The ref values are copied into e, and after the handlers run they are written back.
            // For example, a handler that sets e.cFileName to 5 makes the COM caller see 5 in
            // cFileName.
            _DGalvavikMMCEvents_LoadEvent e = new _DGalvavikMMCEvents_LoadEvent(bRecord, cServerAddress, cFileName);
            // The short returned by the handler becomes the result the COM source receives.
            short retVal = parent.RaiseOnLoadEvent(parent, e);
            cServerAddress = e.cServerAddress;
            cFileName = e.cFileName;
            return retVal;
        }

        public virtual void OnShutdown()
        {
            parent.RaiseOnOnShutdown(parent, new System.EventArgs());
        }

        public virtual void OnUpload()
        {
            parent.RaiseOnOnUpload(parent, new System.EventArgs());
        }

        public virtual void OnUploadLoose(short bNewDictation)
        {
            // bNewDictation arrives as a short and is passed on unchanged, not turned into a bool.
            parent.RaiseOnOnUploadLoose(parent, new _DGalvavikMMCEvents_OnUploadLooseEvent(bNewDictation));
        }
    }

    /// <summary>
    /// Returns short so that Load can hand a handler's result back to the COM source.
    /// </summary>
    public delegate short _DGalvavikMMCEvents_LoadEventHandler(object sender, _DGalvavikMMCEvents_LoadEvent e);

    public delegate void _DGalvavikMMCEvents_OnUploadLooseEventHandler(object sender, _DGalvavikMMCEvents_OnUploadLooseEvent e);
}
