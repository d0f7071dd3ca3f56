/*
 * Dispatch notification at id 1 carrying the identifier string of an updated user.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink {
    [Guid("6B9112BC-8289-4ef9-99BD-878FA688F871"),
     InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComVisible(true)]
    public interface ISsoServiceEvents {

        [DispId(1)]
        void UserUpdated(String UserID);
    }
}
