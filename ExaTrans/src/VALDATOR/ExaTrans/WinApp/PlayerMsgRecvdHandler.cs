/*
 * Delegate type for WebSocket4Net message handlers, taking the sender and
 * MessageReceivedEventArgs.
 */
using WebSocket4Net;

namespace VALDATOR.ExaTrans.WinApp
{
    public delegate void PlayerMsgRecvdHandler(object sender, MessageReceivedEventArgs e);

    
}
