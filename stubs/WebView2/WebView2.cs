// Stand-in for Microsoft Edge WebView2 (a browser engine; it cannot run under Mono). It holds
// only the members BrowserForm uses. It renders nothing and runs no script: it shows the address
// it is sent to and the text of the page it fetched there, raises NavigationStarting (honouring
// Cancel) and, once a script was injected, hands on for a right or left click the message that
// BrowserForm's injected script posts for the 'contextmenu' or 'click' event.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        private readonly Label page = new Label { Dock = DockStyle.Fill, AutoSize = false };
        private readonly TaskCompletionSource<bool> created = new TaskCompletionSource<bool>();

        public WebView2()
        {
            Controls.Add(page);
            page.MouseUp += Page_MouseUp;
        }

        public CoreWebView2 CoreWebView2 { get; private set; }

        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;

        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;

        /// <summary>
        /// Completes once the control's window exists, as the real control's start-up does.
        /// </summary>
        public Task EnsureCoreWebView2Async(object environment)
        {
            return created.Task;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            CoreWebView2 = new CoreWebView2(this);
            created.TrySetResult(true);
        }

        internal void Navigate(string uri)
        {
            var args = new CoreWebView2NavigationStartingEventArgs(uri);
            NavigationStarting?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }
            page.Text = uri;
            new WebClient().DownloadStringTaskAsync(uri).ContinueWith(t =>
                BeginInvoke(new MethodInvoker(() =>
                    page.Text = uri + Environment.NewLine + Environment.NewLine
                        + (t.IsFaulted ? t.Exception.GetBaseException().Message : t.Result))));
        }

        private void Page_MouseUp(object sender, MouseEventArgs e)
        {
            if (CoreWebView2 == null || CoreWebView2.Scripts.Count == 0)
            {
                return;
            }
            string type = e.Button == MouseButtons.Right ? "contextmenu" : "click";
            Point screen = page.PointToScreen(e.Location);
            string json = string.Format(CultureInfo.InvariantCulture,
                "{{\"Key\":\"{0}\",\"Value\":{{\"X\":{1},\"Y\":{2}}}}}", type, screen.X, screen.Y);
            WebMessageReceived?.Invoke(this, new CoreWebView2WebMessageReceivedEventArgs(json));
        }
    }
}

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        private readonly WinForms.WebView2 view;

        internal CoreWebView2(WinForms.WebView2 view)
        {
            this.view = view;
        }

        internal List<string> Scripts { get; } = new List<string>();

        public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();

        public Task<string> AddScriptToExecuteOnDocumentCreatedAsync(string javaScript)
        {
            Scripts.Add(javaScript);
            return Task.FromResult(Scripts.Count.ToString(CultureInfo.InvariantCulture));
        }

        public void Navigate(string uri)
        {
            view.Navigate(uri);
        }

        /// <summary>
        /// There are no developer tools: nothing opens.
        /// </summary>
        public void OpenDevToolsWindow()
        {
        }
    }

    public class CoreWebView2Settings
    {
        public bool AreDefaultContextMenusEnabled { get; set; } = true;
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        internal CoreWebView2NavigationStartingEventArgs(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }

        public bool Cancel { get; set; }
    }

    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        internal CoreWebView2WebMessageReceivedEventArgs(string webMessageAsJson)
        {
            WebMessageAsJson = webMessageAsJson;
        }

        public string WebMessageAsJson { get; }
    }
}
