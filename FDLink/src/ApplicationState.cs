/*
 * Lists the three state values the server's state query returns to COM clients.
 */
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    public enum ApplicationState
    {
        Starting,
        Available,
        Exiting
    }
}
