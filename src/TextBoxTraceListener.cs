using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Diagnostics;

namespace RawWaveHost
{
    /// <summary>
    /// A class to output TraceSource messages to a TextBox control.
    /// </summary>
    public class TextBoxTraceListener : TraceListener
    {
        private TextBox _targetTextBox;

        /// <summary>
        /// Set when the last message ended a line, so the next message starts on a new line.
        /// </summary>
        private bool _dirty;
        private int _maxChars = 4000;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="targetTextBox">The TextBox control to write messages to.</param>
        public TextBoxTraceListener(TextBox targetTextBox)
        {
            _targetTextBox = targetTextBox;
        }

        /// <summary>
        /// Write a trace message.
        /// </summary>
        /// <param name="message">The trace message to display.</param>
        public override void Write(string message)
        {
            // The line break owed by the previous WriteLine is added here, so the box never ends
            // with an empty trailing line.
            if (_dirty)
            {
                message = Environment.NewLine + message;
                _dirty = false;
            }
            _targetTextBox.BeginInvoke(
                new MethodInvoker(
                    delegate
                    {
                        // Keeps only the newest text so that, with the new message, the box holds
                        // about _maxChars characters. With 4000 max, a 100-char message and 4500
                        // chars shown, the first 600 are dropped; a message longer than _maxChars
                        // leaves the old text whole.
                        _targetTextBox.Text = _targetTextBox.Text.Substring(
                            Math.Max(0, Math.Min(_targetTextBox.Text.Length, _targetTextBox.Text.Length - (_maxChars - message.Length))));
                        _targetTextBox.AppendText(message);
                    }));
        }
        /// <summary>
        /// Write a trace message.
        /// </summary>
        /// <param name="message">The trace message to display.</param>
        public override void WriteLine(string message)
        {
            Write(message);
            // The break is deferred to the next Write rather than appended now.
            _dirty = true;
            
        }
    }
}
