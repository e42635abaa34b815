using Icon.Elements.Licensing.LicensingServiceClient;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace App.Signing
{
    /// <summary>
    /// Drives the licence utility as a child process, one command per prompt. Each command waits
    /// for a fresh prompt after the previous one, so commands are always sent in order.
    /// </summary>
    public class ShellSession : IDisposable
    {
        public ShellSession(Action<string> echo) { this.echo = echo; }

        /// <summary>
        /// Start Process and attach features (stdout, etc).
        /// </summary>
        public void Start()
        {
            // Only stdout and stdin are redirected. Stderr is left attached, so it is never read
            // and never checked by WaitForMatch.
            sm = new System.Diagnostics.Process();
            sm.StartInfo.UseShellExecute = false; //allow redirect
            sm.StartInfo.RedirectStandardOutput = true; //redirect stdout
            sm.StartInfo.FileName = AppStrings.ToolPath();
            sm.StartInfo.RedirectStandardInput = true; //redirect stdin
            sm.StartInfo.CreateNoWindow = true; //don't create a window
            sm.Start();
            // The reader must start before any Run call, because Run blocks until the reader's
            // buffered text contains a prompt.
            _stdout = new OutputReader(sm.StandardOutput, echo);
            _stdout.Start();
        }

        /// <summary>
        /// Run commands that derive output from ManagementObject wmi records.
        /// </summary>
        /// <param name="mo">The ManagementObject containing the wmi data.</param>
        public void VerifyInstance(System.Management.ManagementObject mo)
        {
            // A missing property yields null, which concatenates as nothing, so the bare prefix is
            // sent.
            Run(AppStrings.SelectCommandPrefix() + mo[AppStrings.InstanceKeyProperty()]?.ToString());
            Run(AppStrings.QueryCommand());

            // Searches from index 0 of everything read so far, so a match left over from earlier
            // output also counts. Group 1 must exist in MatchPattern.
            if (_stdout.WaitForMatch(_padRegex, 0).Groups[1].Value != AppStrings.ExpectedMatchValue())
                throw new Exception(AppStrings.VerificationFailedMessage());
        }
        public void SendExit()
        {
            Run(AppStrings.ExitCommand());
        }
        public void SendConfirmation()
        {
            Run(AppStrings.ConfirmationCommand());
        }
        public void SendCancel()
        {
            Run(AppStrings.CancelCommand());
        }
        public void SendTerminate()
        {
            Run(AppStrings.TerminateCommand());
        }
        public void SendIndexed(int quantity)
        {
            Run(string.Format(AppStrings.IndexedCommandFormat(), quantity));
        }
        public void SendPause()
        {
            Run(AppStrings.PauseCommand());
        }
        public void SendWithArgument(string reqPath = "")
        {
            // When reqPath equals DefaultText, DefaultText is appended instead of the separator
            // plus the path.
            Run(AppStrings.ArgumentCommand() + (reqPath != AppStrings.DefaultText() ? AppStrings.ArgumentSeparator() + reqPath : AppStrings.DefaultText()));
        }
        public void SendFormattedText(string licPath)
        {
            Run(string.Format(AppStrings.FormattedTextCommand(), licPath));
        }
        public void Dispose()
        {
            // A session that was never started has nothing to quit.
            if (sm == null) return;
            Run(AppStrings.QuitCommand());
            // This blocks until the utility closes stdout. If the quit command does not end it,
            // Dispose never returns.
            _stdout.WaitForCompletion();
            sm.Dispose();
        }
        /// <summary>
        /// Each prompt is consumed once. The next search starts where this match ended, so a prompt
        /// already answered cannot satisfy a later wait.
        /// </summary>
        void Match()
        {
            Match match = _stdout.WaitForMatch(_activePromptRegex, _promptEndIndex);
            _promptEndIndex = match.Index + match.Length;
        }

        void Run(string input)
        {
            Match();
            // Echo the command as well, so the echoed stream reads like a console transcript.
            echo(input + Environment.NewLine);
            sm.StandardInput.WriteLine(input);
        }

        Action<string> echo;
        System.Diagnostics.Process sm;
        OutputReader _stdout;
        int _promptEndIndex;

        static Regex _padRegex = new Regex(AppStrings.MatchPattern(), RegexOptions.Multiline);
        static Regex _activePromptRegex = new Regex(AppStrings.PromptPattern(), RegexOptions.Multiline);

    }

    /// <summary>
    /// Reads the stream one character at a time on a background thread and keeps all text in one
    /// growing string. Waiters are woken per character.
    /// </summary>
    public class OutputReader
    {
        public OutputReader(StreamReader sr, Action<string> echo)
        {
            _sr = sr;
            this.echo = echo;
        }

        public void Start()
        {
            _thread = new Thread(Read);
            _thread.Start();
        }

        void Read()
        {
            for (; ; )
            {
                int nextChar = _sr.Read();
                if (nextChar == -1) break;
                // Each UTF-16 code unit is handled separately. A surrogate pair arrives as two
                // separate appends.
                string nextString = ((char)nextChar).ToString();

                // Echo runs outside the lock, so a slow callback delays reading but does not block
                // waiters.
                echo(nextString);
                Monitor.Enter(_lockObject);
                try
                {
                    // The string is rebuilt on every character, so cost grows with total output.
                    // The buffer is never trimmed, which keeps earlier indices valid.
                    allText += nextString;
                    Monitor.Pulse(_lockObject);
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }

            //set an indicator that the stream has finished and pulse to allow
            //the current active thread (such as WaitForMatch, if waiting) to do
            //easy checking of the end condition
            Monitor.Enter(_lockObject);
            try
            {
                _complete = true;
                Monitor.Pulse(_lockObject);
            }
            finally { Monitor.Exit(_lockObject); }
        }
        public void WaitForCompletion()
        {
            _thread.Join();
        }
        /// <summary>
        /// Blocks until the regex matches at or after startIndex, or throws once the stream has
        /// ended with no match. There is no timeout.
        /// </summary>
        public Match WaitForMatch(Regex regex, int startIndex)
        {

            for (; ; )
            {
                Match match;

                Monitor.Enter(_lockObject);
                try
                {
                    //allow for match from startIndex if not at the end
                    match = regex.Match(allText, startIndex);

                    if (match.Success)
                    {
                        return match;
                    }

                    //if not complete, wait until new data is appended and retry
                    if (!_complete)
                    {
                        // Wait releases the lock and reacquires it after a Pulse. The loop then
                        // retries the match against the longer text.
                        Monitor.Wait(_lockObject);
                    }
                    else //exit if complete and still no match
                    {
                        throw new Exception(AppStrings.NoMatchMessage());
                    }
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }
        }
        StreamReader _sr;
        Action<string> echo;
        Thread _thread;
        bool _complete;
        object _lockObject = new object();
        string allText = AppStrings.DefaultText();
    }
}
