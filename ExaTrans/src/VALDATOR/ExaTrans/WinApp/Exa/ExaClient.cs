using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.Models;

namespace VALDATOR.ExaTrans.WinApp.Exa
{
    /// <summary>
    /// Calls of the Exa server made with the editor's session (ping, voice settings). Every request
    /// carries the CSRF header and cookie and the session as "sessionID".
    /// </summary>
    public class ExaClient
    {
        private static readonly object certificateLock = new object();
        private static bool? certificateAccepted;

        private readonly string baseUrl;
        private readonly string sessionId;
        private readonly string csrfToken;
        private readonly string csrfCookie;

        public ExaClient(string baseUrl, string sessionId, string csrfToken, string csrfCookie)
        {
            this.baseUrl = baseUrl;
            this.sessionId = sessionId;
            this.csrfToken = csrfToken;
            this.csrfCookie = csrfCookie;
        }

        /// <summary>
        /// Decides whether a server certificate that failed validation is used anyway, by
        /// Options.TlsValidation: "Accept"/"None" accept, "Alert" asks the user once and keeps the
        /// answer for the rest of the run, any other value ("Reject", "Strict", empty) refuses.
        /// </summary>
        public static bool ConfirmCertificate()
        {
            switch (Options.TlsValidation?.Trim().ToLower())
            {
                case "accept":
                case "none":
                    return true;
                case "alert":
                    // Callbacks can come from several connections at once; the lock makes them wait
                    // for the one answer. The box is shown on the calling thread, which may be the
                    // UI thread blocked in a synchronous request.
                    lock (certificateLock)
                    {
                        if (certificateAccepted == null)
                        {
                            certificateAccepted = MessageBox.Show("The certificate of the Exa server could not be verified.\n\nDo you want to connect anyway?",
                                "Certificate Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
                            Program.Logger.LogWarning("Server certificate not valid; user accepted: {Accepted}", certificateAccepted);
                        }
                        return certificateAccepted.Value;
                    }
                default:
                    Program.Logger.LogWarning("Server certificate not valid; refused (TlsValidation {TlsValidation})", Options.TlsValidation);
                    return false;
            }
        }

        /// <summary>
        /// True when the server answers and still knows the session; an expired session gets the
        /// login page (a body with "DoLogin()").
        /// </summary>
        public bool Ping(ILogger logger)
        {
            try
            {
                IRestResponse response = new RestClient(baseUrl).Execute(CreateRequest("exa/ping", Method.GET));
                logger.LogDebug("Ping response: {StatusCode} {Content}", response.StatusCode, response.Content);
                if (response.StatusCode != HttpStatusCode.OK || response.Content.Contains("DoLogin()"))
                {
                    logger.LogWarning("Ping failed: {StatusCode} {Error}", response.StatusCode, response.ErrorMessage);
                    return false;
                }
                return (string)JObject.Parse(response.Content)["result"] == "ok";
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to ping the Exa server");
                return false;
            }
        }

        /// <summary>
        /// The user's voice settings stored on the server, or null when there are none or the call
        /// fails.
        /// </summary>
        public async Task<VoiceSettings> GetUserSettingsAsync(long userId)
        {
            try
            {
                RestRequest request = CreateRequest("exa/user_settings", Method.GET);
                request.AddQueryParameter("user_id", userId.ToString());
                IRestResponse response = await new RestClient(baseUrl).ExecuteAsync(request);
                Program.Logger.LogTrace("GetUserSettings Response: {Content}", response.Content);
                if (response.StatusCode != HttpStatusCode.OK || response.Content.Contains("DoLogin()"))
                {
                    Program.Logger.LogWarning("GetUserSettings failed: {StatusCode} {Error}", response.StatusCode, response.ErrorMessage);
                    return null;
                }
                JToken result = JObject.Parse(response.Content)["result"];
                return result == null || result.Type == JTokenType.Null ? null : result.ToObject<VoiceSettings>();
            }
            catch (Exception ex)
            {
                Program.Logger.LogError(ex, "Unable to get the user settings from the server");
                return null;
            }
        }

        /// <summary>
        /// Stores the user's voice settings on the server; false when the server did not confirm.
        /// </summary>
        public async Task<bool> SaveUserSettingsAsync(long userId, VoiceSettings settings)
        {
            try
            {
                RestRequest request = CreateRequest("exa/user_settings", Method.POST);
                request.AddQueryParameter("user_id", userId.ToString());
                request.AddParameter("application/json", JsonConvert.SerializeObject(settings), ParameterType.RequestBody);
                IRestResponse response = await new RestClient(baseUrl).ExecuteAsync(request);
                Program.Logger.LogTrace("SaveUserSettings Response: {Content}", response.Content);
                if (response.StatusCode != HttpStatusCode.OK || response.Content.Contains("DoLogin()"))
                {
                    Program.Logger.LogWarning("SaveUserSettings failed: {StatusCode} {Error}", response.StatusCode, response.ErrorMessage);
                    return false;
                }
                return (string)JObject.Parse(response.Content)["result"] == "ok";
            }
            catch (Exception ex)
            {
                Program.Logger.LogError(ex, "Unable to save the user settings on the server");
                return false;
            }
        }

        private RestRequest CreateRequest(string resource, Method method)
        {
            var request = new RestRequest(resource, method);
            request.AddHeader("CSRF-TOKEN", csrfToken);
            request.AddCookie("_csrf", csrfCookie);
            request.AddQueryParameter("sessionID", sessionId);
            return request;
        }
    }
}
