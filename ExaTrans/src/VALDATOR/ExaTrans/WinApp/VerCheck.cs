/*
 * Compares version strings and downloads update files, logging through the shared Program.Logger.
 * Both methods catch every exception and only log it, so callers see neither parse nor download
 * failures.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Net;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp
{
    public class VerCheck
    {
        private readonly ILogger logger = Program.Logger;
        

        /// <summary>
        /// Returns the sign of CompareTo, which is negative when currentVer is older. Parts compare
        /// as numbers, so "1.2" against "1.10" gives a negative result, and "1.2" counts as older
        /// than "1.2.0". Null or unparsable input returns 0, the same as equal.
        /// </summary>
        public int Compare(string currentVer, string versionOnServer)
        {
            
            try
            {
                Version runningVer = new Version(currentVer);
                Version webVer = new Version(versionOnServer);
               
                return runningVer.CompareTo(webVer);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Version check invalid");
            }
            return 0;
                       
            
        }

        public void GetUpdate(string fileName,string fileName1)
        {
        }

        public void DownloadHttp(string url, string filePath)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    logger.LogInformation("in new client Download");
                    logger.LogDebug("url: {Url} filepath: {FilePath}", url, filePath);
                    client.DownloadFile(url, filePath);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to download update");
            }



        }

       
    }
}
