/*
 * Sends HTTP requests to the server and returns the response body as a string. Init sets
 * process-wide TLS versions and a certificate check that defers to ExaClient.ConfirmCertificate on
 * any SSL policy error. It must run before the first request for those settings to apply, and each
 * call adds another callback. Send and SendAsync build the same kind of request: GET data goes
 * into the query string, POST data becomes a JSON body, and a CSRF header and cookie are attached.
 * Every failure is logged and turned into an empty string rather than thrown.
 */
using VALDATOR.ExaTrans.WinApp.Exa;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp
{
    public static class RemoteCall
    {
        private static readonly ILogger Logger = Program.Logger;

        public static void Init()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls13 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) =>
            {
                if (sslPolicyErrors != SslPolicyErrors.None)
                {
                    return ExaClient.ConfirmCertificate();
                }

                return true;
            };
        }

        public static string Send(string url, string data, string method, string csrfToken, string csrfCookie)
        {
            string respData = string.Empty;

            try
            {
                if ((method == "GET") && (data != string.Empty))
                {
                    url += "&" + data;
                }
                Logger.LogDebug("request url- {Url}", url);
                Logger.LogDebug(data);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = method;
                request.Accept = "*/*";
                request.UserAgent = $"{Application.ProductName}/{Application.ProductVersion}";
                request.Headers.Add("CSRF-TOKEN", csrfToken);
                request.Headers["Cookie"] = "_csrf=" + csrfCookie;
                // Each call opens a fresh connection, and the 30-second timeout bounds the wait
                // for the server.
                request.KeepAlive = false;
                request.Timeout = 30000;

                DateTime sendBegin = DateTime.Now;
                Logger.LogInformation("Send() Begin {SendBegin}", sendBegin);

                if ((method == "POST") && (data != string.Empty))
                {
                    request.ContentType = "application/json";

                    // The writer is disposed at the end of this block, which closes the request
                    // stream; the body must be complete before GetResponse is called.
                    using var sw = new StreamWriter(request.GetRequestStream());
                    sw.Write(data);
                }

                try
                {
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    using (Stream stream = response.GetResponseStream())
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        respData = sr.ReadToEnd();
                    }
                    DateTime sendEnd = DateTime.Now;
                    Logger.LogInformation("Send() End: {SendEnd}", sendEnd);
                    Logger.LogInformation("Send() Elapsed: {SendElapsed}", sendEnd - sendBegin);
                }
                catch (WebException e)
                {
                    // GetResponse throws WebException for error status codes as well as network
                    // failures, so a 4xx or 5xx reply also ends as an empty string.
                    Logger.LogError(e, "Unable to read RemoteCall response");
                }
            }
            catch (Exception e)
            {
                // Reached for failures before the response, such as a malformed url or an error
                // writing the body.
                Logger.LogError(e, "Unable to send RemoteCall");
            }

            Logger.LogDebug("response- {Data}", respData);
            return respData;
        }

        public static async Task<string> SendAsync(string url, string data, string method, string csrfToken, string csrfCookie)
        {
            string respData = string.Empty;

            try
            {
                if ((method == "GET") && (data != string.Empty))
                {
                    url += "&" + data;
                }
                // Unlike Send, this method appends the screen name for every method, so a POST url
                // also needs an existing query string.
                url += "&screen_name=exa_trans";
                Logger.LogDebug("request url- {Url}", url);
                Logger.LogDebug(data);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = method;
                request.Accept = "*/*";
                request.UserAgent = $"{Application.ProductName}/{Application.ProductVersion}";
                request.Headers.Add("CSRF-TOKEN", csrfToken);
                request.Headers["Cookie"] = "_csrf=" + csrfCookie;
                request.KeepAlive = false;
                request.Timeout = 30000;

                DateTime sendBegin = DateTime.Now;
                Logger.LogInformation("Send() Begin {SendBegin}", sendBegin);

                if ((method == "POST") && (data != string.Empty))
                {
                    request.ContentType = "application/json";

                    using var sw = new StreamWriter(request.GetRequestStream());
                    await sw.WriteAsync(data);
                }

                try
                {
                    // GetResponse is synchronous, so the caller's thread blocks until the server
                    // answers; only writing the body and reading the reply are awaited.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    using (Stream stream = response.GetResponseStream())
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        respData = await sr.ReadToEndAsync();
                    }
                    DateTime sendEnd = DateTime.Now;
                    Logger.LogInformation("Send() End {SendEnd}", sendEnd);
                    Logger.LogInformation("Send() Elapsed {SendElapsed}", sendEnd - sendBegin);
                }
                catch (WebException e)
                {
                    Logger.LogError(e, "Unable to read RemoteCall response");
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Unable to send RemoteCall");
            }

            Logger.LogDebug("response- {Data}", respData);
            return respData;
        }
    }
}
