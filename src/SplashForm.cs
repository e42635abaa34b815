/*
 * Borderless, centred splash window that shows the assembly version over a background image from
 * the resources. Through a LabelTraceListener, its status label shows the latest traced lines. The
 * listener joins the global Trace listeners when the form is built and is removed when the form is
 * disposed.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using App.Text;

using Resources = Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources;

namespace RawWaveHost
{
    /// <summary>
    /// Splash screen shown while the service is starting; it shows the latest trace messages.
    /// </summary>
    public partial class SplashForm : Form
    {
        private LabelTraceListener _traceListener;
        private IContainer components = null;
        private Label statusLabel;
        private Label versionLabel;

        public SplashForm()
        {
            this.InitializeComponent();
            // If the assembly has no version, the null from ?. is joined to the string as empty
            // text.
            this.versionLabel.Text = StringTable.GetString28() + Assembly.GetExecutingAssembly().GetName().Version?.ToString();
            this.BackgroundImage = ImageFromBytes(Resources.SplashImage());

            // Show the traced messages on the splash screen.
            System.Diagnostics.Trace.Listeners.Add(_traceListener = new LabelTraceListener(statusLabel));
        }

        /// <summary>
        /// Turns image bytes from the resources into an Image; the cast fails if the converter
        /// returns another type.
        /// </summary>
        private static System.Drawing.Image ImageFromBytes(byte[] data)
        {
            return (System.Drawing.Image)new System.Drawing.ImageConverter().ConvertFrom(data);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Removed so traces stop reaching this form's label once the form is gone.
                Trace.Listeners.Remove(_traceListener);
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.versionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.statusLabel.BackColor = System.Drawing.Color.Transparent;
            this.statusLabel.ForeColor = System.Drawing.Color.White;
            this.statusLabel.Location = new System.Drawing.Point(12, 209);
            this.statusLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.statusLabel.Name = StringTable.GetString29();
            this.statusLabel.Size = new System.Drawing.Size(426, 71);
            this.statusLabel.TabIndex = 0;
            // 
            // versionLabel
            // 
            this.versionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.versionLabel.BackColor = System.Drawing.Color.Transparent;
            this.versionLabel.ForeColor = System.Drawing.Color.White;
            this.versionLabel.Location = new System.Drawing.Point(300, 280);
            this.versionLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.versionLabel.Name = StringTable.GetString30();
            this.versionLabel.Size = new System.Drawing.Size(138, 14);
            this.versionLabel.TabIndex = 1;
            this.versionLabel.Text = StringTable.GetString31();
            this.versionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // SplashForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(450, 300);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.statusLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = StringTable.GetString32();
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.GetString32();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
