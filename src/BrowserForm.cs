/*
 * Hosts the service's web GUI in a WebView2 control that fills the window. The constructor sets
 * the title, icon, context menu and web view. Web view setup then finishes asynchronously on the
 * UI thread and navigates to the URL given to SetStartUrl. Web messages from the page carry a Key
 * that shows or hides the form's own context menu. That menu opens the trace window or the
 * DevTools window.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using App.Text;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

using Resources = Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources;

namespace RawWaveHost
{
    /// <summary>
    /// Window that shows the web GUI of the service.
    /// </summary>
    public class BrowserForm : Form
    {
        /// <summary>
        /// Set by the creator; when it is null, the trace window menu item does nothing.
        /// </summary>
        public TraceLogForm TraceWindow;
        private WebView2 m_WebView;
        private ContextMenuStrip m_ContextMenu;
        private Uri m_StartUrl;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Converts raw icon bytes from the resources; the cast throws if the converter yields
        /// another type.
        /// </summary>
        private static System.Drawing.Icon IconFromBytes(byte[] data)
        {
            return (System.Drawing.Icon)new IconConverter().ConvertFrom(data);
        }

        public BrowserForm()
        {
            this.InitializeComponent();
            this.Text = Resources.AppTitle() + StringTable.GetString0() + Resources.AppTitleSuffix();
            this.Icon = IconFromBytes(Resources.AppIcon());
            this.CreateContextMenu();
            this.CreateWebView();
        }

        public Uri GetStartUrl()
        {
            return m_StartUrl;
        }

        /// <summary>
        /// GetStartUrl is read only after the awaits in InitializeWebViewAsync resume, so a call
        /// made right after construction on the same thread is in place by then; a null URL makes
        /// navigation throw.
        /// </summary>
        public void SetStartUrl(Uri uri)
        {
            m_StartUrl = uri;
        }

        private void CreateWebView()
        {
            m_WebView = new WebView2();
            // Not awaited: the constructor returns while setup continues, so the control is sized
            // and added before CoreWebView2 exists.
            this.InitializeWebViewAsync();
            m_WebView.Size = ClientSize - new Size(m_WebView.Location);
            Controls.Add(m_WebView);
        }

        private async void InitializeWebViewAsync()
        {
            await m_WebView.EnsureCoreWebView2Async(null);
            // Built-in menus are off, so only the form's own ContextMenuStrip appears, driven by
            // web messages.
            m_WebView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
            string script = StringTable.GetString33();
            // Registered before navigation so the script runs in the first document and every
            // later one.
            await m_WebView.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync(script);
            m_WebView.NavigationStarting += WebView_NavigationStarting;
            m_WebView.WebMessageReceived += WebView_WebMessageReceived;
            m_WebView.CoreWebView2.Navigate(GetStartUrl().AbsoluteUri);
        }

        private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // Navigations to URIs beginning with this prefix are cancelled; all others proceed.
            if (e.Uri.StartsWith(StringTable.GetString1()))
            {
                e.Cancel = true;
            }
        }

        private void WebView_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // Value is truncated, so 12.7, 30.2 becomes point 12, 30, which Show takes as a screen
            // position; keys matching neither string are ignored.
            JsonObject message = JsonConvert.DeserializeObject<JsonObject>(e.WebMessageAsJson);
            string key = message.Key;
            if (key == StringTable.GetString2())
            {
                m_ContextMenu.Show(Point.Truncate(message.Value));
            }
            else if (key == StringTable.GetString3())
            {
                m_ContextMenu.Hide();
            }
        }

        #region Code that needs to be run from the UI thread.
        /// <summary>
        /// Show the trace window from its own UI thread.
        /// </summary>
        private void ShowTraceWindow()
        {
            if (TraceWindow != null)
            {
                // Invoke runs ShowTraceWindowInFront on the thread that owns the trace window's
                // handle and waits for it.
                TraceWindow.Invoke(new MethodInvoker(ShowTraceWindowInFront));
            }
        }

        /// <summary>
        /// Show the trace window and bring it to the front.
        /// </summary>
        private void ShowTraceWindowInFront()
        {
            TraceWindow.Show();
            TraceWindow.BringToFront();
        }
        #endregion

        private void BrowserForm_Resize(object sender, EventArgs e)
        {
            // Keeps the web view filling the client area below and right of its location. Mono's
            // auto-scaling resizes the form inside InitializeComponent, before the web view exists.
            if (m_WebView != null)
            {
                m_WebView.Size = ClientSize - new Size(m_WebView.Location);
            }
        }

        private void CreateContextMenu()
        {
            m_ContextMenu = new ContextMenuStrip();
            m_ContextMenu.Items.Add(StringTable.GetString4(), null, new EventHandler(ShowDebugWindowMenu_Click));
            m_ContextMenu.Items.Add(StringTable.GetString5(), null, new EventHandler(openDevTools_Click));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BrowserForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1032, 690);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = StringTable.GetString6();
            this.Text = StringTable.GetString6();
            this.Resize += new System.EventHandler(this.BrowserForm_Resize);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Show the trace window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowDebugWindowMenu_Click(object sender, EventArgs e)
        {
            ShowTraceWindow();
        }

        private void openDevTools_Click(object sender, EventArgs e)
        {
            m_WebView.CoreWebView2.OpenDevToolsWindow();
        }

        [Obfuscation(Exclude = true)]
        private struct JsonObject
        {
            /// <summary>
            /// These names must match the JSON property names, or deserialization leaves the fields
            /// empty.
            /// </summary>
            public string Key;
            public PointF Value;
        }
    }
}
