using System.Collections.Generic;
using Newtonsoft.Json;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// The server's list reply: {"response": [ ... ]}.
    /// </summary>
    public class JSONResponse<T>
    {
        [JsonProperty("response")]
        public List<T> Response { get; set; }
    }
}
