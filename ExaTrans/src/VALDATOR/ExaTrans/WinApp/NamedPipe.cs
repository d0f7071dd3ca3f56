/*
 * Sends a string as ASCII bytes to a named pipe on the local machine, opening a new client
 * connection for each call and logging each step; any failure is logged and never thrown to the
 * caller.
 */
using System;
using System.IO.Pipes;
using System.Text;
using Microsoft.Extensions.Logging;
namespace VALDATOR.ExaTrans.WinApp;

public class NamedPipe
{

    private readonly ILogger logger = Program.Logger;

    private readonly string pipeName;

    public NamedPipe(string pipeName)
    {
        this.pipeName = pipeName;
    }

    public void SendMessage(string msg)
    {
        using (var pipeStream = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
        {
            try
            {
                logger.LogInformation("Connecting to... {PipeName}", pipeName);
                // Waits up to 2000 ms for a server; a timeout lands in the catch below.
                pipeStream.Connect(2000);
                // Characters outside ASCII are sent as '?'.
                var messageBytes = Encoding.ASCII.GetBytes(msg);

                logger.LogInformation("About to Send Message...");
                pipeStream.Write(messageBytes, 0, messageBytes.Length);
                logger.LogInformation("Message Sent");
            }
            catch (Exception e)
            {
                logger.LogError(e, "Unable to send viewer pipe message");
            }
        }
    }
}
