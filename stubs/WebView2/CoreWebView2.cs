// Stand-in for Microsoft's WebView2 browser core (Microsoft.Web.WebView2.Core): navigation, cookies and certificate errors, without rendering.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.Core
{
    /// <summary>
    /// Exposes only name, value, domain and path, while the WebView2 cookie also carries expiry,
    /// HttpOnly, Secure, SameSite and session flags.
    /// </summary>
    public sealed class CoreWebView2Environment
    {
        private CoreWebView2Environment()
        {
        }
    }

    public sealed class CoreWebView2ControllerOptions
    {
        private CoreWebView2ControllerOptions()
        {
        }
    }

    public class CoreWebView2InitializationCompletedEventArgs : EventArgs
    {
        internal CoreWebView2InitializationCompletedEventArgs(Exception exception)
        {
            InitializationException = exception;
        }

        public bool IsSuccess
        {
            get { return InitializationException == null; }
        }

        public Exception InitializationException { get; }
    }

    public enum CoreWebView2ServerCertificateErrorAction
    {
        AlwaysAllow,
        Cancel,
        Default
    }

    public class CoreWebView2ServerCertificateErrorDetectedEventArgs : EventArgs
    {
        internal CoreWebView2ServerCertificateErrorDetectedEventArgs(string requestUri)
        {
            RequestUri = requestUri;
        }

        public string RequestUri { get; }

        public CoreWebView2ServerCertificateErrorAction Action { get; set; } = CoreWebView2ServerCertificateErrorAction.Default;
    }

    public class CoreWebView2Cookie
    {
        internal CoreWebView2Cookie(Cookie cookie)
        {
            Stored = cookie;
        }

        internal Cookie Stored { get; }

        public string Name
        {
            get { return Stored.Name; }
        }

        public string Value
        {
            get { return Stored.Value; }
        }

        public string Domain
        {
            get { return Stored.Domain; }
        }

        public string Path
        {
            get { return Stored.Path; }
        }
    }

    // The cookie store all browser controls of the process share, filled by the pages they load.
    public class CoreWebView2CookieManager
    {
        private static readonly List<Cookie> store = new List<Cookie>();

        internal CoreWebView2CookieManager()
        {
        }

        // The cookies a request to uri would send.
        public Task<List<CoreWebView2Cookie>> GetCookiesAsync(string uri)
        {
            List<CoreWebView2Cookie> result = new List<CoreWebView2Cookie>();
            // A null or empty uri throws here, whereas WebView2 returns every cookie of the
            // profile for it.
            Uri address = new Uri(uri);
            CookieContainer container = Container();
            foreach (Cookie sent in container.GetCookies(address))
            {
                lock (store)
                {
                    Cookie stored = store.Find(c => Same(c, sent));
                    if (stored != null)
                        result.Add(new CoreWebView2Cookie(stored));
                }
            }
            return Task.FromResult(result);
        }

        public void DeleteCookie(CoreWebView2Cookie cookie)
        {
            if (cookie == null)
                throw new ArgumentNullException(nameof(cookie));
            lock (store) store.RemoveAll(c => Same(c, cookie.Stored));
        }

        // A container holding the stored cookies, for one request.
        internal static CookieContainer Container()
        {
            CookieContainer container = new CookieContainer();
            lock (store)
            {
                store.RemoveAll(c => c.Expired);
                foreach (Cookie cookie in store)
                    container.Add(cookie);
            }
            return container;
        }

        // Keeps the cookies a response set, replacing older ones of the same name, domain and path.
        internal static void Keep(CookieCollection cookies)
        {
            lock (store)
            {
                foreach (Cookie cookie in cookies)
                {
                    store.RemoveAll(c => Same(c, cookie));
                    if (!cookie.Expired)
                        store.Add(cookie);
                }
            }
        }

        private static bool Same(Cookie a, Cookie b)
        {
            return a.Name == b.Name
                && string.Equals(a.Domain.TrimStart('.'), b.Domain.TrimStart('.'), StringComparison.OrdinalIgnoreCase)
                && a.Path == b.Path;
        }
    }

    // The browser behind a WebView2 control. Navigate loads the address in the background (so
    // cookies the server sets are kept and certificate errors are reported) and the control
    // shows the address and the outcome; pages are not rendered.
    public class CoreWebView2
    {
        private static readonly HashSet<string> allowedHosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly WinForms.WebView2 view;
        private int navigation;

        internal CoreWebView2(WinForms.WebView2 view)
        {
            this.view = view;
            CookieManager = new CoreWebView2CookieManager();
        }

        public event EventHandler<CoreWebView2ServerCertificateErrorDetectedEventArgs> ServerCertificateErrorDetected;

        public CoreWebView2CookieManager CookieManager { get; }

        public string Source { get; private set; }

        public void Navigate(string uri)
        {
            Uri address = new Uri(uri);
            Source = address.AbsoluteUri;
            int current = ++navigation;
            view.ShowPage(Source, "Loading...");
            // Only http and https addresses are fetched; any other scheme, file included, just
            // shows its address with no status, whereas WebView2 navigates to it.
            if (address.Scheme != Uri.UriSchemeHttp && address.Scheme != Uri.UriSchemeHttps)
            {
                view.ShowPage(Source, null);
                return;
            }
            Task.Run(() =>
            {
                string status = Load(address);
                Action show = () =>
                {
                    if (current == navigation && !view.IsDisposed)
                        view.ShowPage(Source, status);
                };
                if (view.IsHandleCreated && !view.IsDisposed)
                    view.BeginInvoke(show);
                else
                    show();
            });
        }

        // Runs off the UI thread; returns the status line to show.
        private string Load(Uri address)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
            request.CookieContainer = CoreWebView2CookieManager.Container();
            request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => Accept(address, errors);
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    CoreWebView2CookieManager.Keep(response.Cookies);
                    return (int)response.StatusCode + " " + response.StatusDescription;
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse response)
            {
                using (response)
                {
                    CoreWebView2CookieManager.Keep(response.Cookies);
                    return (int)response.StatusCode + " " + response.StatusDescription;
                }
            }
            catch (Exception e)
            {
                return "Navigation failed: " + e.Message;
            }
        }

        // A certificate with errors is accepted only when a handler of ServerCertificateErrorDetected
        // (run on the UI thread) allows it; AlwaysAllow is remembered for the host.
        private bool Accept(Uri address, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None)
                return true;
            lock (allowedHosts)
            {
                if (allowedHosts.Contains(address.Host))
                    return true;
            }
            CoreWebView2ServerCertificateErrorDetectedEventArgs args = new CoreWebView2ServerCertificateErrorDetectedEventArgs(address.AbsoluteUri);
            if (view.IsHandleCreated && !view.IsDisposed)
                view.Invoke((MethodInvoker)(() => ServerCertificateErrorDetected?.Invoke(this, args)));
            if (args.Action != CoreWebView2ServerCertificateErrorAction.AlwaysAllow)
                return false;
            lock (allowedHosts) allowedHosts.Add(address.Host);
            return true;
        }
    }
}
