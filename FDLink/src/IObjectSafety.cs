/*
 * Defines option bits as flags that can be OR-ed together, for example 0x1 with 0x2 gives 3. It
 * also imports an existing IUnknown-based COM interface for getting and setting those options for
 * a given interface id. PreserveSig makes both methods return the status code instead of throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true), Serializable]
    enum ObjectSafetyOptions
    {
        INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001,
        INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002,
        INTERFACE_USES_DISPEX = 0x00000004,
        INTERFACE_USES_SECURITY_MANAGER = 0x00000008
    };

    [Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IObjectSafety
    {
        [PreserveSig] long GetInterfaceSafetyOptions(ref Guid iid, out Int32 pdwSupportedOptions, out Int32 pdwEnabledOptions);
        [PreserveSig] long SetInterfaceSafetyOptions(ref Guid iid, Int32 dwOptionSetMask, Int32 dwEnabledOptions);
    }
}
