/*
 * Dual COM interface, callable early- or late-bound, to connect given an unsigned id, log on a
 * named user and log off.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [Guid("A8CB39B8-8957-4a74-B858-6D2DC7D6B503"),
    ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)] 
    public interface ISSOService {

        [DispId(1)]
        void Connect(uint pid);

        [DispId(2)]
        void Logon(string newUser);

        [DispId(3)]
        void Logoff();
    }
}
