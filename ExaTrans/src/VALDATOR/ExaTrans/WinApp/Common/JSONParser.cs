using System;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// Reads the server's JSON replies into typed objects.
    /// </summary>
    public static class JSONParser
    {
        /// <summary>
        /// Null for empty or malformed input (an HTML login page, for example), never an exception.
        /// </summary>
        public static T JsonToObj<T>(string json) where T : class
        {
            if (string.IsNullOrWhiteSpace(json))
                return null;
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception ex)
            {
                Program.Logger.LogWarning(ex, "Unable to parse JSON as {Type}", typeof(T).Name);
                return null;
            }
        }
    }
}
