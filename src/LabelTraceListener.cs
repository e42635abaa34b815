using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;

namespace RawWaveHost
{
    /// <summary>
    /// A class to output TraceSource messages to A Label control.
    /// </summary>
    public class LabelTraceListener : TraceListener
    {
        private Label _targetLabel;

        /// <summary>
        /// Max number of lines to show.
        /// </summary>
        private int _maxLines = 2;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="targetLabel">The Label control to write messages to.</param>
        public LabelTraceListener(Label targetLabel)
        {
            _targetLabel = targetLabel;
        }

        /// <summary>
        /// Write a trace message.
        /// Because a Label control only shows a single line of text, the write 
        /// function will remember the last N (_maxLines) and only show those.
        /// </summary>
        /// <param name="message">The trace message to display.</param>
        public override void Write(string message)
        {
            // BeginInvoke queues the update on the label's UI thread, so trace calls from any
            // thread return at once without blocking on the UI.
            _targetLabel.BeginInvoke(
                new MethodInvoker(
                    delegate
                    {
                        _targetLabel.Text += message;
                        int lastNewLine = _targetLabel.Text.Length;
                        // A trailing line break is skipped so the search starts before it and does
                        // not count it as one of the kept lines.
                        if (message.EndsWith(Environment.NewLine))
                        {
                            lastNewLine -= Environment.NewLine.Length;
                        }
                        // Each pass steps back to the previous line break; after _maxLines passes
                        // the text before that break is dropped. With _maxLines 2 and "a\nb\nc\n",
                        // only "b\nc\n" stays.
                        for (int i = 0; lastNewLine != -1 && i < _maxLines; i++)
                        {
                            // The search ends just before lastNewLine: with a one-character line
                            // break (Mono on Linux) a search from lastNewLine itself would find the
                            // same break again.
                            lastNewLine = _targetLabel.Text.LastIndexOf(Environment.NewLine, Math.Max(0, lastNewLine + Environment.NewLine.Length - 2));
                        }
                        // If fewer than _maxLines breaks exist, the search ends at -1 and the text
                        // is left whole.
                        if (lastNewLine != -1)
                        {
                            _targetLabel.Text = _targetLabel.Text.Substring(lastNewLine + Environment.NewLine.Length);
                        }
                    }));
        }
        /// <summary>
        /// Write a trace message.
        /// </summary>
        /// <param name="message">The trace message to display.</param>
        public override void WriteLine(string message)
        {
            Write(message + Environment.NewLine);
        }
    }
}
