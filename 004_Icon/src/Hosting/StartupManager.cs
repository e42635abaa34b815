using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using App.Strings;
using Icon.Elements.Common;
using Icon.Elements.Licensing.LicenseFile;
using Icon.Elements.Waves.Licensing;
using Icon.Elements.Waves.RawWaveProcessingService;
using Icon.Elements.Waves.RawWaveProcessingService.Conf;

namespace Hosting
{
    /// <summary>
    /// This owns the setup UI server and the current ProcessingHost. Stop, Reload and trial expiry
    /// all run under sourceLock, so a restart never overlaps a stop.
    /// </summary>
    public class StartupManager
    {
        private TunnelOptions _settings;
        private Icon.Elements.Waves.RawWaveProcessingService.SetupUi.Server _server;
        private ProcessingHost _processingHost;
        private SystemStatus _systemStatus;
        private bool _stopped = false;
        private IconLicense<LicenseRequest, LicenseGrants> _iconLicense;
        private ConfWaveProcessingService _lastKnownGoodSetup;

        private DateTimeOffset _firstStartTime;
        private CancellationTokenSource _cancellationTokenSource;
        private Task _trialTask;
        private object sourceLock = new object();

        internal TunnelOptions GetSettings()
        {
            return _settings;
        }

        private void SetSettings(TunnelOptions settings)
        {
            _settings = settings;
        }

        public SystemStatus GetSystemStatus()
        {
            return _systemStatus;
        }

        private void SetSystemStatus(SystemStatus status)
        {
            _systemStatus = status;
        }

        public StartupManager(TunnelOptions settings)
        {
            SetSettings(settings);
        }

        public void Start()
        {
            // Port 0 means no setup UI server is started.
            if (GetSettings().GetPort() != 0)
            {
                _server = new Icon.Elements.Waves.RawWaveProcessingService.SetupUi.Server(this);
                _server.Start();
            }
            else
            {
                _server = null;
            }

            StartProcessing();
        }

        public void Stop()
        {
            lock (sourceLock)
            {
                // The flag is set under the lock, so a later Reload sees it and does not restart
                // processing.
                _stopped = true;
                StopProcessing();
                _server?.Stop();
                _server = null;
            }
        }

        /// <summary>
        /// await is false when trial expiry calls this from inside the trial task itself. Waiting
        /// there would block on the running task.
        /// </summary>
        private void StopProcessing(bool await = true)
        {
            if (_trialTask != null)
            {
                _cancellationTokenSource.Cancel();
                if (await)
                {
                    _trialTask.Wait();
                }
                _trialTask = null;
            }
            if (_processingHost != null)
            {
                _processingHost.Stop();
                _processingHost = null;
            }
        }

        private async Task PollIfTrial(SystemStatus status)
        {
            // For run-time-limited licences, time is measured from this start, so each restart or
            // reload begins a new run-time window.
            _firstStartTime = DateTimeOffset.Now;
            _cancellationTokenSource = new CancellationTokenSource();

            while (true)
            {
                if(!UpdateTrialWarning(status))
                    break;

                try
                {
                    // Cancellation from StopProcessing ends the loop at once instead of after the
                    // current minute.
                    await Task.Delay(TimeSpan.FromMinutes(1), _cancellationTokenSource.Token).ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                    break;
                }
            }
        }

        private bool UpdateTrialWarning(SystemStatus status)
        {
            // A fixed expiry date takes priority. Otherwise the remaining time is the granted
            // minutes minus the time since start. For example, with 60 minutes granted and 45
            // elapsed, 15 minutes remain.
            var remaining =
                _iconLicense.Grants.RequireExpiryDate != null
                    ? DateTimeOffset.Parse(_iconLicense.Grants.RequireExpiryDate.ExpiryDate, CultureInfo.InvariantCulture) - DateTimeOffset.Now
                    : TimeSpan.FromMinutes(_iconLicense.Grants.RequireMaximumRunTime.MaximumRunTime_Minutes) -
                      (DateTimeOffset.Now - _firstStartTime);

            // When time is up, processing stops and the warning stays on the violation message.
            // Returning false ends polling.
            if (remaining.TotalMinutes < 0)
            {
                lock (sourceLock)
                {
                    StopProcessing(false);
                    status.TrialWarningGetter = () => $"License violation: {Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources.GetTitle()}";
                    Trace.TraceError(status.TrialWarningGetter?.Invoke() + StringTable.GetString1() + Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources.GetTitle() + StringTable.GetString2());
                    return false;
                }
            }
            else
            {
                status.TrialWarningGetter = () =>
                    $"{remaining.Ticks.PrintTimeSpan()} {Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources.GetTitle()}";
                Trace.TraceWarning(status.TrialWarningGetter?.Invoke() + StringTable.GetString1() + Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources.GetTitle() + StringTable.GetString2());
                return true;
            }
        }

        /// <summary>
        /// If the auth-token setting is set, it is used as the setup file path. Otherwise Setup.xml
        /// next to the assembly is used.
        /// </summary>
        private string SetupFile => GetSettings().GetAuthToken() ??
                                    Path.Combine(Path.GetDirectoryName(typeof(StartupManager).Assembly.Location),
                                        "Setup.xml");

        private ConfWaveProcessingService TryParseConfig(SystemStatus status)
        {
            try
            {
                status.ConfFileXml = File.ReadAllText(SetupFile);
            }
            catch
            {
                // Each failure sets a different ConfFileStatus: a read failure and a parse failure
                // can be told apart, and both are rethrown.
                status.ConfFileStatus = Stage.Created;
                throw;
            }
            try
            {
                var xmlSerializer = new XmlSerializer(typeof(ConfWaveProcessingService));
                using (var sr = new StringReader(status.ConfFileXml))
                {
                    var result = (ConfWaveProcessingService)xmlSerializer.Deserialize(sr);
                    status.ConfFileStatus = Stage.Finished;
                    return result;
                }
            }
            catch
            {
                status.ConfFileStatus = Stage.Started;
                throw;
            }
        }

        /// <summary>
        /// This logs the error and returns null instead of throwing, so the caller decides how to
        /// handle a missing or bad config.
        /// </summary>
        private ConfWaveProcessingService LoadConfiguration(SystemStatus status)
        {
            try
            {
                return TryParseConfig(status);
            }
            catch (Exception e)
            {
                Trace.TraceError("Configuration: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// This returns null only when the file is missing. Other IO errors still throw.
        /// </summary>
        public string ReadConfigText()
        {
            try
            {
                return File.ReadAllText(SetupFile);
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }

        public void WriteConfigText(string xml)
        {
            // Passing null deletes the setup file, which ReadConfigText then reports as null.
            if (xml == null)
            {
                File.Delete(SetupFile);
            }
            else
            {
                File.WriteAllText(SetupFile, xml);
            }
        }

        /// <summary>
        /// A reload after Stop does nothing, so a late reload request cannot restart a stopped
        /// service.
        /// </summary>
        public void Reload()
        {
            lock (sourceLock)
            {
                if (_stopped)
                    return;
                StopProcessing();
                StartProcessing();
            }
        }
    }
}
