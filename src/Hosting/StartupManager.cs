/*
 * Runs the program's lifecycle around one processing host at a time. Start opens the setup UI
 * server when a port is set, then loads the licence and configuration into a fresh status and
 * starts a ProcessingHost. Reload stops the host and rebuilds it, and Stop ends everything for
 * good. Stop, Reload and the trial expiry stop all take sourceLock, so these three never
 * interleave. The setup and licence files are read only when processing starts, so text written
 * through WriteConfigText or WriteLicenseText takes effect on the next Reload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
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
    public class StartupManager
    {
        private TunnelOptions _settings;
        private Icon.Elements.Waves.RawWaveProcessingService.SetupUi.Server _server;
        private ProcessingHost _processingHost;
        private SystemStatus _systemStatus;
        /// <summary>
        /// Set once by Stop; afterwards Reload does nothing.
        /// </summary>
        private bool _stopped = false;
        private IconLicense<LicenseRequest, LicenseGrants> _iconLicense;
        /// <summary>
        /// The last configuration that loaded, used when the file later fails to load.
        /// </summary>
        private ConfWaveProcessingService _lastKnownGoodSetup;

        /// <summary>
        /// Start of the run-time count for a trial limited in minutes.
        /// </summary>
        private DateTimeOffset _firstStartTime;
        private CancellationTokenSource _cancellationTokenSource;
        private Task _trialTask;
        /// <summary>
        /// Guards Stop, Reload and the trial expiry stop.
        /// </summary>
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
            // With port 0 no setup UI server runs, and the status gets no setup UI address.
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
                // Set before stopping, so a Reload waiting on the lock returns without restarting.
                _stopped = true;
                StopProcessing();
                _server?.Stop();
                _server = null;
            }
        }

        /// <summary>
        /// Processing starts only with a licence for this system and a configuration (the new one,
        /// or else the last one that loaded). Otherwise the status says what is missing.
        /// </summary>
        private void StartProcessing()
        {
            // A new status on each start, so nothing from an earlier run carries over. SystemKey
            // is the first device's VendorId, or null when there is no device.
            var status = new SystemStatus
            {
                SetupUiUrl = _server?.SetupUiUrl,
                ProgramDir = Path.GetDirectoryName(typeof(StartupManager).Assembly.Location),
                SerialPortNames = SerialPort.GetPortNames().ToList(),
                SystemKey = App.Signing.DeviceInfo.EnumerateDevices().FirstOrDefault()?.VendorId,
                AllowConfLicenseWrite = true,
                ProcessingModules = new List<ProcessingModuleStatus>()
            };
            SetSystemStatus(status);

            // Both files are loaded even if one fails, so the status reports on both.
            _iconLicense = LoadLicense(status);
            // A missing or broken file falls back to the last good configuration. On the first
            // start there is none, so processing stays off.
            var config = LoadConfiguration(status) ?? _lastKnownGoodSetup;
            if (_iconLicense == null || config == null)
            {
                return;
            }
            _lastKnownGoodSetup = config;

            _processingHost = new ProcessingHost(config, status, _iconLicense);
            try
            {
                _processingHost.Start();
            }
            catch (Exception e)
            {
                // For example a licence violation (too many sensors): the setup UI keeps running.
                Trace.TraceError("Processing: " + e.Message);
                _processingHost = null;
                return;
            }

            // TrialLicense comes from LoadLicense and is set when the licence has an expiry date
            // or a run-time limit.
            if (status.TrialLicense)
            {
                _trialTask = PollIfTrial(status);
            }
        }

        /// <summary>
        /// The trial task passes false when it stops processing itself, because waiting on its own
        /// task would never finish.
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

        /// <summary>
        /// Runs synchronously up to its first delay, so the first check is done before the caller
        /// stores the task.
        /// </summary>
        private async Task PollIfTrial(SystemStatus status)
        {
            _firstStartTime = DateTimeOffset.Now;
            _cancellationTokenSource = new CancellationTokenSource();

            while (true)
            {
                if(!UpdateTrialWarning(status))
                    break;

                try
                {
                    // Cancelled by StopProcessing, which ends the loop through the catch below.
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
            // An expiry date wins; otherwise the remaining time is the run-time limit less the
            // time since polling began. With 60 minutes allowed and 45 gone, 15 are left, shown as
            // "15 min".
            var remaining =
                _iconLicense.Grants.RequireExpiryDate != null
                    ? DateTimeOffset.Parse(_iconLicense.Grants.RequireExpiryDate.ExpiryDate, CultureInfo.InvariantCulture) - DateTimeOffset.Now
                    : TimeSpan.FromMinutes(_iconLicense.Grants.RequireMaximumRunTime.MaximumRunTime_Minutes) -
                      (DateTimeOffset.Now - _firstStartTime);

            // Below zero, processing stops under the lock, and returning false ends the polling
            // loop.
            if (remaining.TotalMinutes < 0)
            {
                lock (sourceLock)
                {
                    // Passes false because this runs inside the trial task itself.
                    StopProcessing(false);
                    status.TrialWarningGetter = () => $"License violation: {Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources.GetTitle()}";
                    Trace.TraceError(status.TrialWarningGetter?.Invoke() + StringTable.GetString1() + Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources.GetTitle() + StringTable.GetString2());
                    return false;
                }
            }
            else
            {
                // The text stays fixed at this check's remaining time until the next check a
                // minute later.
                status.TrialWarningGetter = () =>
                    $"{remaining.Ticks.PrintTimeSpan()} {Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources.GetTitle()}";
                Trace.TraceWarning(status.TrialWarningGetter?.Invoke() + StringTable.GetString1() + Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources.GetTitle() + StringTable.GetString2());
                return true;
            }
        }

        /// <summary>
        /// If a configuration file path is set, it is used as the setup file. Otherwise Setup.xml
        /// next to the assembly is used.
        /// </summary>
        private string SetupFile => GetSettings().GetConfigFilePath() ??
                                    Path.Combine(Path.GetDirectoryName(typeof(StartupManager).Assembly.Location),
                                        "Setup.xml");

        /// <summary>
        /// ConfFileXml keeps the raw text even when parsing fails. ConfFileStatus ends as Created
        /// when the file can't be read, Started when it can't be parsed, and Finished on success.
        /// </summary>
        private ConfWaveProcessingService TryParseConfig(SystemStatus status)
        {
            try
            {
                status.ConfFileXml = File.ReadAllText(SetupFile);
            }
            catch
            {
                status.ConfFileStatus = Stage.Created;
                // Rethrown so that LoadConfiguration logs it.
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

        private ConfWaveProcessingService LoadConfiguration(SystemStatus status)
        {
            try
            {
                return TryParseConfig(status);
            }
            catch (Exception e)
            {
                // Any failure is logged and null is returned, which makes StartProcessing fall
                // back to the last good configuration.
                Trace.TraceError("Configuration: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// The licence file sits beside the setup file.
        /// </summary>
        private string LicenseFile => Path.Combine(Path.GetDirectoryName(SetupFile), "License.lic");

        /// <summary>
        /// Returns null when there is no licence (Negative) or it is unreadable or for another
        /// system key (Neutral); Positive means processing may start.
        /// </summary>
        private IconLicense<LicenseRequest, LicenseGrants> LoadLicense(SystemStatus status)
        {
            try
            {
                var license = (IconLicense<LicenseRequest, LicenseGrants>)new XmlSerializer(typeof(IconLicense<LicenseRequest, LicenseGrants>))
                    .Deserialize(new StringReader(File.ReadAllText(LicenseFile)));
                // A missing system key or a different key lands in the general catch below and
                // gives Neutral.
                if (status.SystemKey == null || license.Request?.SystemKey != status.SystemKey)
                {
                    throw new Exception("the licence is for system key " + license.Request?.SystemKey + ", not " + status.SystemKey);
                }
                status.LicenseFileStatus = Polarity.Positive;
                // Either limit makes this a trial, which starts the minute poll.
                status.TrialLicense = license.Grants.RequireExpiryDate != null || license.Grants.RequireMaximumRunTime != null;
                return license;
            }
            catch (Exception e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
            {
                status.LicenseFileStatus = Polarity.Negative;
                Trace.TraceError("License: no licence file " + LicenseFile + " for system key " + status.SystemKey);
                return null;
            }
            catch (Exception e)
            {
                status.LicenseFileStatus = Polarity.Neutral;
                Trace.TraceError("License: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Only a missing file gives null; other read errors propagate.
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
            // Null deletes the file, so the next Reload falls back to the last good configuration.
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
        /// The licence file's counterpart of WriteConfigText.
        /// </summary>
        public void WriteLicenseText(string licenseXml)
        {
            // Overwrites the licence beside the setup file; it is read again only on the next
            // start or Reload.
            File.WriteAllText(LicenseFile, licenseXml);
        }

        public void Reload()
        {
            lock (sourceLock)
            {
                // After Stop, processing is never restarted.
                if (_stopped)
                    return;
                StopProcessing();
                StartProcessing();
            }
        }
    }

    public static class TimeSpanText
    {
        /// <summary>
        /// Ticks as days, hours and minutes, largest unit first: "2 d 3 h", "3 h 5 min", "5 min".
        /// </summary>
        public static string PrintTimeSpan(this long ticks)
        {
            // Days hide minutes: 1 day 2 h 30 min prints "1 d 2 h", and 90 minutes prints "1 h 30
            // min".
            var t = TimeSpan.FromTicks(ticks);
            return t.Days > 0 ? $"{t.Days} d {t.Hours} h" : t.Hours > 0 ? $"{t.Hours} h {t.Minutes} min" : $"{t.Minutes} min";
        }
    }
}
