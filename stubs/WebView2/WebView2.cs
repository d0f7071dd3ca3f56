// Stand-in for Microsoft's WebView2 browser control (Microsoft.Web.WebView2.WinForms): a plain control that shows the address it was sent to.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control, ISupportInitialize
    {
        private readonly Label addressLabel;
        private Task initialization;

        public WebView2()
        {
            addressLabel = new Label();
            addressLabel.Dock = DockStyle.Fill;
            addressLabel.TextAlign = ContentAlignment.MiddleCenter;
            addressLabel.BackColor = Color.White;
            addressLabel.ForeColor = Color.Black;
            Controls.Add(addressLabel);
        }

        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;

        // Null until EnsureCoreWebView2Async has completed.
        [Browsable(false)]
        public CoreWebView2 CoreWebView2 { get; private set; }

        // The address last navigated to; setting it navigates (once the browser is ready).
        [Browsable(true)]
        [DefaultValue(null)]
        public Uri Source
        {
            get { return CoreWebView2?.Source != null ? new Uri(CoreWebView2.Source) : null; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                if (CoreWebView2 == null)
                    throw new InvalidOperationException("CoreWebView2 is not initialized yet.");
                CoreWebView2.Navigate(value.AbsoluteUri);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        // Starts the browser. The completion event is raised on the UI thread after this call
        // returns, and only once per control.
        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null, CoreWebView2ControllerOptions controllerOptions = null)
        {
            if (initialization == null)
                initialization = InitializeAsync();
            return initialization;
        }

        private async Task InitializeAsync()
        {
            await Task.Yield();
            CoreWebView2 = new CoreWebView2(this);
            CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs(null));
        }

        // Called by CoreWebView2 on the UI thread when the page changes.
        internal void ShowPage(string address, string status)
        {
            addressLabel.Text = status == null ? address : address + Environment.NewLine + status;
        }
    }
}
