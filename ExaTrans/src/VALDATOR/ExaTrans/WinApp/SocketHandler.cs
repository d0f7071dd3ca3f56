/*
 * Wraps one WebSocket4Net connection to a single uri. The constructor wires the open, error, close
 * and message events and then starts connecting, so handlers exist before any event can fire;
 * WSIsOpen becomes true only once ws_Opened runs. To send, a caller sets msg and then calls Send.
 * Incoming messages are passed on through pMsgRecvd, and failures in sending, closing or
 * subscriber code are logged rather than thrown.
 */
using Microsoft.Extensions.Logging;
using System;
using WebSocket4Net;
using SuperSocket.ClientEngine;

namespace VALDATOR.ExaTrans.WinApp
{
    public class SocketHandler
    {
        private readonly ILogger logger = Program.Logger;
        public WebSocket ws;
        public string msg = String.Empty;
        public bool WSIsOpen = false;
        public event PlayerMsgRecvdHandler pMsgRecvd;

        public SocketHandler(string uri)
        {
            ws = new WebSocket(uri, subProtocol: string.Empty);
            ws.Opened += new EventHandler(ws_Opened);
            ws.Error += new EventHandler<ErrorEventArgs>(ws_Error);
            ws.Closed += new EventHandler(ws_Closed);
            ws.MessageReceived += new EventHandler<MessageReceivedEventArgs>(ws_MessageReceived);
            ws.Open();
        }

        private void ws_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                // Exceptions thrown by subscribers are caught here so they are logged instead of
                // escaping into the socket's event handling.
                pMsgRecvd?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to receive websocket message");
            }
        }

        public void Send()
        {
            try
            {
                logger.LogDebug("Sending websocket data: {Message}", msg);
                // Sends whatever msg holds at the moment of the call, including an empty string if
                // nothing was set.
                ws.Send(msg);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Unable to send data");
            }
        }
    
        private void ws_Closed(object sender, EventArgs e)
        {
            logger.LogInformation("WebSocket Closed");
        }

        public void Close()
        {
            try
            {
                ws.Close();
            }
            catch (Exception e)
            {
                logger.LogError(e, "Unable to close socket");
            }
        }

        private void ws_Error(object sender, ErrorEventArgs e)
        {
            try
            {
                logger.LogWarning(e.Exception, "Error with websocket");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to log websocket error");
            }
        }

        private void ws_Opened(object sender, EventArgs e)
        {
            // Only this handler writes WSIsOpen; ws_Closed just logs.
            WSIsOpen = true;
            logger.LogInformation("Websocket Opened");
        }
    }
    
}
