using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;

namespace VALDATOR.ExaTrans.WinApp.Extensions
{
    public static class CoreWebView2Extensions
    {
        /// <summary>
        /// Deletes every cookie the browser would send to the URI, so the next page load starts a
        /// fresh server session.
        /// </summary>
        public static async Task DeleteCookiesByUri(this CoreWebView2 core, string uri)
        {
            var cookies = await core.CookieManager.GetCookiesAsync(uri);
            foreach (var cookie in cookies)
            {
                core.CookieManager.DeleteCookie(cookie);
            }
        }
    }
}
