using System;
using System.Text;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// Turns the password the server's GET_PWD command returns into plain text for the Fluency
    /// Direct login. The server's own scheme is not known here; this reads the base64 form the
    /// Exa stand-in sends and nothing more.
    /// </summary>
    public class Obfuscator
    {
        /// <summary>
        /// Throws FormatException when the reply is not base64; the caller's catch reports it.
        /// </summary>
        public string Decrypt(string cipher)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String((cipher ?? string.Empty).Trim()));
        }
    }
}
