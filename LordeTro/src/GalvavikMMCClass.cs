/*
 * Binds an ActiveX dictation control to managed code. Every method is an extern stub with no body,
 * so the runtime forwards each call to the COM object and hands back its result. The class holds
 * no fields, so any state between calls lives inside the COM object. Callers reach the control by
 * dispatch id through _DGalvavikMMC, whose ids these stubs copy. Events come back through the
 * source interface named in the class attributes.
 */
namespace LordeTro
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport makes new GalvavikMMCClass() create the COM object whose CLSID is this Guid,
    /// instead of allocating a plain managed object. FCanCreate marks the class as creatable and
    /// FControl marks it as an ActiveX control. ClassInterfaceType.None means no class interface is
    /// generated, so callers go through the declared interfaces. The ComSourceInterfaces string is
    /// a null-separated list that names _DGalvavikMMCEvents as the event source.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), Guid("BDACF50F-50D7-4F62-B4AF-0E5B0B212E2E"), ComSourceInterfaces("LordeTro._DGalvavikMMCEvents\0\0"), ClassInterface(ClassInterfaceType.None)]
    public class GalvavikMMCClass : _DGalvavikMMC, GalvavikMMC, _DGalvavikMMCEvents_Event
    {
        /// <summary>
        /// -552 is the standard dispatch id for an ActiveX control's about box, so a host can call
        /// it without knowing this control.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-552)]
        public virtual extern void AboutBox();
        /// <summary>
        /// A bool result crosses IDispatch as a VARIANT_BOOL, and any nonzero value reads as true.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        public virtual extern bool UploadDictation();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        public virtual extern short PlayPauseStop();
        /// <summary>
        /// Each DispId here must equal the one on _DGalvavikMMC; calls go by dispatch id, not by method
        /// order.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        public virtual extern void SetServerInfo(ref sbyte pServerAddress, ref sbyte pPage, bool bSecure, short nPort);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        public virtual extern short DownloadDictation();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        public virtual extern short RecorderOperations(short actions);
        /// <summary>
        /// 0x10 is 16, the id ServerOrLocalFile has in _DGalvavikMMC; a hex spelling here and a
        /// decimal one there must stay equal in value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10)]
        public virtual extern short ServerOrLocalFile(short sl);
        /// <summary>
        /// FileName and ServerAddress each pass one signed byte by reference; the signature itself
        /// carries no length.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(13)]
        public virtual extern void Load(ref sbyte FileName, ref sbyte ServerAddress, short RecordEnabled);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(15)]
        public virtual extern void SetRecordMode(short mode);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x11)]
        public virtual extern short Rewind();
        /// <summary>
        /// 0x28 is 40, the same id IsRecorderDead has on the interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x28)]
        public virtual extern bool IsRecorderDead();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x12)]
        public virtual extern short FastForward();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1e)]
        public virtual extern void DisableSpeedSlider(bool dis);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x20)]
        public virtual extern void SetDictationList(ref sbyte list);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x24)]
        public virtual extern bool CleanDictation();
        /// <summary>
        /// 0x13 is 19, which the interface writes as DispId(19).
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x13)]
        public virtual extern void SetAudioQuality(short quality);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x27)]
        public virtual extern bool WillUpload();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x18)]
        public virtual extern void SetRecordHold(short bHold);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1d)]
        public virtual extern bool DisableDictation(bool dis);
    }
}
