/*
 * Runs an external tunnel executable from the application's base directory and publishes the
 * public URL it reports into a shared SystemStatus. Start sets the status to Normal, launches the
 * process with redirected streams and no window, hands it to ProcessJobGuard, and then begins
 * asynchronous line reads. Each standard-output line goes through OnOutputData, which matches it
 * against a URL pattern and an error pattern and then recomputes both status fields. Stop kills
 * the process, waits for it to exit and disposes it. TunnelOptions is a separate holder for a port
 * and a config file path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using App.Strings;
using Icon.Elements.Waves.RawWaveProcessingService;
using Newtonsoft.Json;

namespace Hosting
{
    internal class NgrokTunnelRunner
    {
        private int port;
        private SystemStatus status;
        private string authToken;
        private string tempConfigPath;
        private Process process;
        /// <summary>
        /// Group 1 of each pattern is read in OnOutputData: the URL pattern's group holds the
        /// tunnel URL, and the error pattern's group holds the text that gets logged.
        /// </summary>
        private Regex urlRegex = new Regex(StringTable.GetString46());
        private Regex errorRegex = new Regex(StringTable.GetString47());
        /// <summary>
        /// The status is High only while this flag is true and a URL has been captured.
        /// </summary>
        private bool connected = false;
        private string url;

        public NgrokTunnelRunner(int port, SystemStatus status, string authToken)
        {
            this.port = port;
            this.status = status;
            this.authToken = authToken;
        }

        public void Start()
        {
            // The status stays Normal until an output line yields a URL.
            this.status.InternetWebViewServerStatus = Priority.Normal;
            this.process = new Process();
            // Setup a process that captures the console output
            this.process.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringTable.GetString48());

            string args = StringTable.GetString49() + this.port.ToString() + StringTable.GetString50();
            if (this.authToken != null)
            {
                // The token part is appended only for a non-null token, so without one the process
                // starts with just the port arguments.
                args = args + StringTable.GetString51() + this.authToken;
            }
            this.process.StartInfo.Arguments = args;

            // Redirecting the streams requires UseShellExecute to be false.
            this.process.StartInfo.UseShellExecute = false;
            this.process.StartInfo.RedirectStandardInput = true;
            this.process.StartInfo.RedirectStandardError = true;
            this.process.StartInfo.RedirectStandardOutput = true;
            this.process.StartInfo.CreateNoWindow = true;
            this.process.OutputDataReceived += new DataReceivedEventHandler(this.OnOutputData);
            this.process.ErrorDataReceived += new DataReceivedEventHandler(this.OnErrorData);

            this.process.Start();
            ProcessJobGuard.AssignProcess(this.process);

            // Output events fire only after these calls, so the handlers must already be attached
            // above.
            this.process.BeginOutputReadLine();
            this.process.BeginErrorReadLine();
        }

        private void OnErrorData(object sender, DataReceivedEventArgs args)
        {
        }

        public void Stop()
        {
            // Calling Stop before Start does nothing.
            if (this.process == null)
            {
                return;
            }
            // An exception here, for example from Kill on a process that has already exited, is
            // swallowed so that Dispose below still runs.
            try
            {
                this.process.Kill();
                this.process.WaitForExit();

                if (File.Exists(this.tempConfigPath))
                {
                    File.Delete(this.tempConfigPath);
                }
            }
            catch
            {

            }
            this.process.Dispose();
        }

        private void OnOutputData(object sender, DataReceivedEventArgs args)
        {
            // A null line marks the end of the stream when the process exits.
            if (args.Data == null)
            {
                return;
            }

            Match m = this.urlRegex.Match(args.Data);
            if (m.Success)
            {
                this.url = m.Groups[1].Value;
                connected = true;
                this.LogTunnelUrl();
            }

            m = this.errorRegex.Match(args.Data);
            if (m.Success)
            {
                // An error line clears connected but keeps the old url, so the status falls back
                // to Normal with a null URL.
                connected = false;
                Trace.TraceInformation(StringTable.GetString52() + m.Groups[1].Value);
            }
            
            // Both fields are recomputed on every non-null line, even lines that match neither
            // pattern. For example, a URL line followed by an error line gives High with the URL,
            // then Normal with null.
            this.status.InternetWebViewServerStatus = this.connected && this.url != null ? Priority.High : Priority.Normal;
            this.status.InternetWebViewServerUrl = this.connected && this.url != null ? this.url : null;
        }

        private void LogTunnelUrl()
        {
            Trace.TraceInformation(StringTable.GetString53() + this.url);
        }
    }

    public class TunnelOptions
    {
        /// <summary>
        /// The port defaults to 32886 until SetPort is called.
        /// </summary>
        private int port = 32886;

        public string GetConfigFilePath()
        {
            return this.configFilePath;
        }

        public void SetConfigFilePath(string s)
        {
            this.configFilePath = s;
        }

        private string configFilePath;
        
        public int GetPort()
        {
            return this.port;
        }

        public void SetPort(int port)
        {
            this.port = port;
        }
    }
}
