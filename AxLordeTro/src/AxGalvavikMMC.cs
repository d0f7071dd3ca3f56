/*
 * Hosts an ActiveX control in a Windows Forms AxHost and passes calls and events between the form
 * and the control. The base class creates the control from the class id given to the constructor.
 * AttachInterfaces then keeps the control's dispatch interface in ocx, and CreateSink uses ocx to
 * advise a multicaster on the control's event interface, so the two must run in that order. Each
 * public method checks ocx, then forwards its arguments and result unchanged. Events go the other
 * way: control, multicaster, an internal RaiseOn method, then the handlers. DetachSink ends that
 * link through the saved cookie.
 */
namespace AxLordeTro
{
    /// <summary>
    /// Windows Forms host of the GalvavikMMC control. Its methods go to the control's dispatch
    /// interface once the control is created; its events are raised by AxGalvavikMMCEventMulticaster,
    /// the sink advised on the control's event connection point.
    /// </summary>
    [System.Windows.Forms.AxHost.ClsidAttribute("{bdacf50f-50d7-4f62-b4af-0e5b0b212e2e}")]
    [System.ComponentModel.DesignTimeVisibleAttribute(true)]
    public class AxGalvavikMMC : System.Windows.Forms.AxHost
    {
        /// <summary>
        /// Null until AttachInterfaces casts GetOcx's result. It stays null if that cast fails,
        /// because the failure is swallowed.
        /// </summary>
        private LordeTro._DGalvavikMMC ocx;

        /// <summary>
        /// The sink handed to the connection point. It holds this host so it can call the RaiseOn
        /// methods below.
        /// </summary>
        private AxGalvavikMMCEventMulticaster eventMulticaster;

        /// <summary>
        /// Advise cookie from CreateSink, which DetachSink needs to disconnect the sink. It is null
        /// if advising failed.
        /// </summary>
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;

        /// <summary>
        /// Passes the control's class id to AxHost, which uses it to create the control.
        /// </summary>
        public AxGalvavikMMC() :
                base("bdacf50f-50d7-4f62-b4af-0e5b0b212e2e")
        {
        }

        /// <summary>
        /// Events with no data of their own. Each is raised only through its RaiseOnOn method, and
        /// raising one with no handlers attached does nothing.
        /// </summary>
        public event System.EventHandler OnPlay;
        public event System.EventHandler OnStop;
        public event System.EventHandler OnRecord;
        public event System.EventHandler OnPause;
        public event System.EventHandler OnForward;
        public event System.EventHandler OnReverse;
        public event System.EventHandler OnAccelerate;
        public event System.EventHandler OnDecelerate;
        public event System.EventHandler OnPlayPauseStop;
        public event System.EventHandler OnShutdown;
        public event System.EventHandler OnUpload;

        /// <summary>
        /// Named LoadEvent because Load is already the control's method.
        /// </summary>
        public event _DGalvavikMMCEvents_LoadEventHandler LoadEvent;

        /// <summary>
        /// Handlers receive the event's own argument object rather than EventArgs.
        /// </summary>
        public event _DGalvavikMMCEvents_OnUploadLooseEventHandler OnUploadLoose;

        /// <summary>
        /// Like every method below, this throws InvalidActiveXStateException naming the method
        /// while ocx is null. A call made before the control exists therefore fails with a clear
        /// state error rather than a null dereference.
        /// </summary>
        public virtual void AboutBox()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AboutBox", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AboutBox();
        }

        /// <summary>
        /// The result comes back exactly as the control returns it, here and in the other methods.
        /// The wrapper adds no check or conversion.
        /// </summary>
        public virtual bool UploadDictation()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UploadDictation", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.UploadDictation();
        }

        public virtual void SetAudioQuality(short quality)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetAudioQuality", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetAudioQuality(quality);
        }

        public virtual short PlayPauseStop()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("PlayPauseStop", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.PlayPauseStop();
        }

        public virtual short ServerOrLocalFile(short sl)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ServerOrLocalFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.ServerOrLocalFile(sl);
        }

        public virtual bool DisableDictation(bool dis)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisableDictation", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.DisableDictation(dis);
        }

        /// <summary>
        /// fileName and serverAddress are passed by reference, so any change the control makes to
        /// them is visible in the caller's variables after the call. recordEnabled is passed by
        /// value.
        /// </summary>
        public virtual void Load(ref sbyte fileName, ref sbyte serverAddress, short recordEnabled)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Load", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Load(ref fileName, ref serverAddress, recordEnabled);
        }

        public virtual short Rewind()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Rewind", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.Rewind();
        }

        public virtual void SetRecordMode(short mode)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetRecordMode", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetRecordMode(mode);
        }

        public virtual void DisableSpeedSlider(bool dis)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisableSpeedSlider", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DisableSpeedSlider(dis);
        }

        public virtual short DownloadDictation()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DownloadDictation", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.DownloadDictation();
        }

        public virtual short FastForward()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FastForward", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.FastForward();
        }

        public virtual bool IsRecorderDead()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsRecorderDead", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.IsRecorderDead();
        }

        /// <summary>
        /// list is passed by reference, like Load's first two arguments, so the control may change
        /// the caller's variable.
        /// </summary>
        public virtual void SetDictationList(ref sbyte list)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetDictationList", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetDictationList(ref list);
        }

        public virtual bool CleanDictation()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CleanDictation", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.CleanDictation();
        }

        public virtual bool WillUpload()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("WillUpload", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.WillUpload();
        }

        public virtual void SetRecordHold(short bHold)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetRecordHold", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetRecordHold(bHold);
        }

        /// <summary>
        /// Both sbyte arguments go by reference. bSecure and nPort go by value.
        /// </summary>
        public virtual void SetServerInfo(ref sbyte pServerAddress, ref sbyte pPage, bool bSecure, short nPort)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetServerInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetServerInfo(ref pServerAddress, ref pPage, bSecure, nPort);
        }

        public virtual short RecorderOperations(short actions)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RecorderOperations", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.RecorderOperations(actions);
        }

        /// <summary>
        /// Needs ocx already set by AttachInterfaces, because the cookie advises the sink on that
        /// object for _DGalvavikMMCEvents. Any failure is swallowed, which leaves all events silent
        /// and cookie possibly null.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                this.eventMulticaster = new AxGalvavikMMCEventMulticaster(this);
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(LordeTro._DGalvavikMMCEvents));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Undoes the advise made in CreateSink. If cookie is null, the resulting exception is
        /// swallowed like any other.
        /// </summary>
        protected override void DetachSink()
        {
            try
            {
                this.cookie.Disconnect();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The cast throws if the created object lacks _DGalvavikMMC. The exception is swallowed
        /// and ocx stays null, so every wrapper method then throws InvalidActiveXStateException.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                this.ocx = ((LordeTro._DGalvavikMMC)(this.GetOcx()));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Called by the multicaster when the control fires the event. sender and e reach the
        /// handlers unchanged.
        /// </summary>
        internal void RaiseOnOnPlay(object sender, System.EventArgs e)
        {
            if ((this.OnPlay != null))
            {
                this.OnPlay(sender, e);
            }
        }

        internal void RaiseOnOnStop(object sender, System.EventArgs e)
        {
            if ((this.OnStop != null))
            {
                this.OnStop(sender, e);
            }
        }

        internal void RaiseOnOnRecord(object sender, System.EventArgs e)
        {
            if ((this.OnRecord != null))
            {
                this.OnRecord(sender, e);
            }
        }

        internal void RaiseOnOnPause(object sender, System.EventArgs e)
        {
            if ((this.OnPause != null))
            {
                this.OnPause(sender, e);
            }
        }

        internal void RaiseOnOnForward(object sender, System.EventArgs e)
        {
            if ((this.OnForward != null))
            {
                this.OnForward(sender, e);
            }
        }

        internal void RaiseOnOnReverse(object sender, System.EventArgs e)
        {
            if ((this.OnReverse != null))
            {
                this.OnReverse(sender, e);
            }
        }

        internal void RaiseOnOnAccelerate(object sender, System.EventArgs e)
        {
            if ((this.OnAccelerate != null))
            {
                this.OnAccelerate(sender, e);
            }
        }

        internal void RaiseOnOnDecelerate(object sender, System.EventArgs e)
        {
            if ((this.OnDecelerate != null))
            {
                this.OnDecelerate(sender, e);
            }
        }

        internal void RaiseOnOnPlayPauseStop(object sender, System.EventArgs e)
        {
            if ((this.OnPlayPauseStop != null))
            {
                this.OnPlayPauseStop(sender, e);
            }
        }

        internal void RaiseOnOnShutdown(object sender, System.EventArgs e)
        {
            if ((this.OnShutdown != null))
            {
                this.OnShutdown(sender, e);
            }
        }

        internal void RaiseOnOnUpload(object sender, System.EventArgs e)
        {
            if ((this.OnUpload != null))
            {
                this.OnUpload(sender, e);
            }
        }

        /// <summary>
        /// With no handler the control gets 0; with several, the last handler's value.
        /// </summary>
        internal short RaiseOnLoadEvent(object sender, _DGalvavikMMCEvents_LoadEvent e)
        {
            if ((this.LoadEvent != null))
            {
                return this.LoadEvent(sender, e);
            }
            return 0;
        }

        /// <summary>
        /// e is built by the multicaster and passed to the handlers as it is.
        /// </summary>
        internal void RaiseOnOnUploadLoose(object sender, _DGalvavikMMCEvents_OnUploadLooseEvent e)
        {
            if ((this.OnUploadLoose != null))
            {
                this.OnUploadLoose(sender, e);
            }
        }
    }
}
