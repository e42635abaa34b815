using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using App.Text;

namespace RawWaveHost
{
    /// <summary>
    /// Window that shows the traced messages.
    /// </summary>
    public class TraceLogForm : Form
    {
        /// <summary>
        /// Listener removed in Dispose; it writes into this form's text box.
        /// </summary>
        private TextBoxTraceListener _traceListener;

        #region Windows Form Designer generated code


        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox Form_Debug_textBox_debugTextbox;


        #endregion

        #region Initialization/set-up

        /// <summary>
        /// Constructor method which initializes the window and adds it to the global Trace listener group.
        /// </summary>
        public TraceLogForm()
        {
            // The text box must exist before the listener that writes into it is created.
            this.InitializeComponent();
            
            // Add this window's TextBox output to the list for traced messages to be flushed to.
            System.Diagnostics.Trace.Listeners.Add(_traceListener = new TextBoxTraceListener(Form_Debug_textBox_debugTextbox));
            
        }
        #endregion

        /// <summary>
        /// Called when the window is closing but before the form is destroyed.
        /// Just hide the window so it can be re-used again later if needed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DebugForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled and the form hidden, so its handle and listener stay alive and
            // the context menu can show it again.
            e.Cancel = true;
            this.Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Removing the listener stops later trace writes from calling BeginInvoke on a
                // disposed text box.
                Trace.Listeners.Remove(_traceListener);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Form_Debug_textBox_debugTextbox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // Form_Debug_textBox_debugTextbox
            // 
            this.Form_Debug_textBox_debugTextbox.BackColor = System.Drawing.Color.Black;
            this.Form_Debug_textBox_debugTextbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Form_Debug_textBox_debugTextbox.Font = new System.Drawing.Font(StringTable.GetString7(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Form_Debug_textBox_debugTextbox.ForeColor = System.Drawing.Color.White;
            this.Form_Debug_textBox_debugTextbox.Location = new System.Drawing.Point(0, 0);
            this.Form_Debug_textBox_debugTextbox.Multiline = true;
            this.Form_Debug_textBox_debugTextbox.Name = StringTable.GetString8();
            this.Form_Debug_textBox_debugTextbox.ReadOnly = true;
            this.Form_Debug_textBox_debugTextbox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.Form_Debug_textBox_debugTextbox.Size = new System.Drawing.Size(745, 371);
            this.Form_Debug_textBox_debugTextbox.TabIndex = 1;
            // 
            // TraceLogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(745, 371);
            this.Controls.Add(this.Form_Debug_textBox_debugTextbox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetString9();
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = StringTable.GetString10();
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DebugForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
